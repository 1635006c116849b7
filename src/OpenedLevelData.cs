/// <summary>
/// Holds the open season and level, 48 conch counts and a paywall flag; ToString shows the season
/// and level.
/// </summary>
public class OpenedLevelData
{
    public int[] Conches;
    public int OpenedSeason;
    public int OpenedLevel;
    public bool PaywallReady;

    public OpenedLevelData()
    {
        this.Conches = new int[48];
    }

    public override string ToString()
    {
        return string.Format("season: {0}, level: {1}", this.OpenedSeason, this.OpenedLevel);
    }
}
