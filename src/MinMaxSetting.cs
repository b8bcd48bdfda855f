/// <summary>
/// Chooses between the settings named higher than one and lower than one.
/// </summary>
public enum MinMaxSetting
{
    HIGHER_THAN_ONE,
    LOWER_THAN_ONE
}
