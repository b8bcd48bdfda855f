/// <summary>
/// Picks one of three last-day effect modes: linear, square or cosine.
/// </summary>
public enum LastDayEffectMode
{
    Linear,
    Square,
    Cosine
}
