using System.Collections.Generic;

/// <summary>
/// An invite or request to the friends in UserIds: a text and a link, which LinkSet can replace
/// for a given network.
/// </summary>
public class InviteData
{
  public string Text;
  public string Link;
  public string[] UserIds = new string[0];
  public Dictionary<SocialNetworkType, string> LinkSet = new Dictionary<SocialNetworkType, string>();

  public InviteData(string text, string link)
  {
    Text = text;
    Link = link;
  }

  /// <summary>
  /// The text and the link (image) to send through the given network.
  /// </summary>
  public void GetData(SocialNetworkType type, out string text, out string image)
  {
    text = Text;
    if (!LinkSet.TryGetValue(type, out image))
    {
      image = Link;
    }
  }
}
