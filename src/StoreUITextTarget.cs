/// <summary>
/// Which of UITextManager's lists keeps its loaded dictionary.
/// </summary>
public enum StoreUITextTarget
{
    NONE,
    BASIC,
    SUB
}
