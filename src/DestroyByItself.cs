/*
 * Lets other code remove this object: DestroySelf destroys the entire GameObject, not just this
 * component.
 */
using UnityEngine;

public class DestroyByItself : MonoBehaviour
{
    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
