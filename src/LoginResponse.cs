/// <summary>
/// Answer of a login: the network, the player's id and token there, and whether this is the
/// player's first login in the game.
/// </summary>
public class LoginResponse : BaseResponse
{
  /// <summary>
  /// Codes of a login answer. OK and Success are one code.
  /// </summary>
  public static class ResponseCode
  {
    public const int OK = FatumResponseCode.OK;
    public const int Success = OK;
  }

  public SocialNetworkType Type;
  public string UserId;
  public string AccessToken;
  public bool IsFirstAuth;
}
