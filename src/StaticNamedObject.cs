using UnityEngine;

/// <summary>
/// UI text key of an object tagged "STATIC NAMED", used instead of the object's name.
/// </summary>
public class StaticNamedObject : MonoBehaviour
{
    public string key;
}
