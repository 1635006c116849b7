/*
 * Adds one default invite link per supported social network type to a map owned by the caller.
 */
using System.Collections.Generic;

public class InviteDataController
{
    /// <summary>
    /// Uses Add, so a map that already holds any of these keys throws ArgumentException.
    /// </summary>
    public static void AddDefaultLinks(Dictionary<SocialNetworkType, string> linkSet)
    {
        linkSet.Add(SocialNetworkType.Facebook,     "https://facebook.example/mermaidgame/");
        linkSet.Add(SocialNetworkType.VK,           "http://vk.example/appYOUR_VK_APP_ID");
        linkSet.Add(SocialNetworkType.OK,           "http://ok.example/game/mermaid");
    }
}
