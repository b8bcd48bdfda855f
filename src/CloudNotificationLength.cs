/// <summary>
/// Names two lengths a cloud notification can take: normal or long.
/// </summary>
public enum CloudNotificationLength
{
    NORMAL,
    LONG
}
