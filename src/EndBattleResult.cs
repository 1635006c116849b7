/// <summary>
/// Carries the flags and counts produced when a battle ends, along with the level's end data.
/// ToString reports only the new-level, new-season and Seashell flags.
/// </summary>
public class EndBattleResult
{
    public bool IsNewLevel;
    public bool IsNewSeason;
    public bool IsFirstWin;
    public bool Seashell;
    public int SeashellCount;
    public bool IsBonusLevel;
    public bool Treasure;
    public bool FriendSecured;
    public LevelEndData levelWinData;
    public bool IsChampion;
    public bool IsSpecialSeason;
    public bool IsPaywallReady;

    public override string ToString()
    {
        return string.Format("new level: {0}, new season: {1}, conch: {2}", this.IsNewLevel, this.IsNewSeason, this.Seashell);
    }
}
