/// <summary>
/// Holds the next level and season numbers plus two season flags.
/// </summary>
public class NextLevelData
{
    public int NextLevel;
    public int NextSeason;

    public bool IsNextSeasonLocked;
    public bool IsLastSeason;
}
