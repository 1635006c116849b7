/// <summary>
/// Carries wall-post content plus a friend selection, a count and a wall-post flag. The base class
/// receives the message, link and picture.
/// </summary>
public class FriendWindowData : PostWallData
{
    public int Count;
    public SelectFriendData Data;
    public bool IsPostWall;

    public FriendWindowData(string message, string link, string picture) : base(message, link, picture)
    {
    }

    /// <summary>
    /// Fills only the message, link, picture and Data. Count and IsPostWall stay at their defaults.
    /// </summary>
    public static FriendWindowData GetDummy(SelectFriendData data)
    {
        string message = LangManager.GetText(LangElement.MiniTopInviteMessage1);
        string link = "http://ok.ru/game/mermaid";
        FriendWindowData friendWindowData = new FriendWindowData (message, link, "https://cdn.example/post/offer_share.png");
        friendWindowData.Data = data;
        return friendWindowData;
    }
}
