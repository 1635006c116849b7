/// <summary>
/// Answer of a social network call. Code is FatumResponseCode.OK (10) on success; Text says what
/// happened.
/// </summary>
public class BaseResponse
{
  public int Code;
  public string Text;
}
