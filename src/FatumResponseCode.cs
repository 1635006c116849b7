/// <summary>
/// Codes of the social network answers. OK is success; every failure is below zero.
/// </summary>
public static class FatumResponseCode
{
  public const int OK = 10;
  public const int Error = -1;
  /// <summary>
  /// The friend has blocked messages from the game.
  /// </summary>
  public const int LanmezaUserBlockedMessages = -112;
  /// <summary>
  /// The Lanmeza app did not open for the login: it is not installed.
  /// </summary>
  public const int LanmezaTestInviteFailed = -1337;
  /// <summary>
  /// The Lanmeza app came back from the login without a token.
  /// </summary>
  public const int LanmezaLoginFailed = -8841;
}
