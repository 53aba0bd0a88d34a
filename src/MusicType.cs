/// <summary>
/// Four music kinds: a calm and fight pair for each area.
/// </summary>
public enum MusicType
{
    FOREST_CALM,
    FOREST_FIGHT,
    FINAL_CALM,
    FINAL_FIGHT
}
