/// <summary>
/// How a piece resizes. Item gives corner handles to OVERALL pieces and Pivot resizes through a
/// corner only for BOTH, so the two names are one value.
/// </summary>
public enum ItemScalingType
{
    OVERALL,
    VERTICAL,
    HORIZONTAL,
    BOTH = OVERALL
}
