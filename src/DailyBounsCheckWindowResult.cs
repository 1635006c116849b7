/// <summary>
/// How the daily bonus time check ended.
/// </summary>
public enum DailyBounsCheckWindowResult
{
  Success,
  Failed,
  Cancel
}
