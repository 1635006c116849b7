/// <summary>
/// The sea residents that the player saves: one on every tenth level, four to a season.
/// </summary>
public class ResidentType
{
  private const int RESIDENTS_IN_SEASON = 4;
  private const string SHARE_IMAGE_URL = "https://cdn.example/post/resident_{0}.png";

  /// <summary>
  /// The resident's number across the game, counted from 1: season 0, level 9 gives 1; season 1,
  /// level 19 gives 6.
  /// </summary>
  public static int GetResidentId(int season, int level)
  {
    return season * RESIDENTS_IN_SEASON + (level + 1) / 10;
  }

  /// <summary>
  /// The picture of the resident that a wall post shows.
  /// </summary>
  public static string GetResidentShareImageUrl(int residentId)
  {
    return string.Format(SHARE_IMAGE_URL, residentId);
  }
}
