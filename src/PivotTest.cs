/*
 * On Start, moves this object to a fixed world position.
 */
using UnityEngine;

public class PivotTest : MonoBehaviour {

	void Start () {
        transform.position = new Vector3(920f, 1340f, -9f);
	}

	void Update () {
	
	}
}
