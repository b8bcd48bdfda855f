/// <summary>
/// Names three kinds of cloud notification: positive, idle or negative.
/// </summary>
public enum CloudNotificationType
{
    POSITIVE,
    IDLE,
    NEGATIVE
}
