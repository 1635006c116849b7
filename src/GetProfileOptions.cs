/// <summary>
/// Options of a profile request. The player's own profile needs none, so it holds nothing.
/// </summary>
public class GetProfileOptions
{
}
