using UnityEngine.UI;

/// <summary>
/// A UI text listed for UITextManager; its key is the target's name or its StaticNamedObject key.
/// </summary>
[System.Serializable]
public class TextWrapper
{
    public Text target;
}
