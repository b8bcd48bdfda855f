/// <summary>
/// Stage state; StageStatus blocks LOCKED rows and shows score text for COMPLETED.
/// </summary>
public enum StageCompletionStatus
{
    LOCKED,
    UNLOCKED,
    COMPLETED
}
