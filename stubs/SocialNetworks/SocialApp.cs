// Stand-in for the social network's app on the device (the Lanmeza app that LanmezaMobileAdapter opens to log in): a sign-in service, signed in as one user.
using System;
using System.Web;
using UnityEngine;

namespace SocialNetworks
{
  /// <summary>
  /// The social app, installed on the device and signed in as the user of one access token. Its
  /// scheme is an app of the device, so the game's auth link opens it and sends the game to the
  /// background; a moment later it returns to the game's link (vb + the app id) with the token, as
  /// the device delivers a link (Application.OpenDeepLink, the game resumes).
  /// </summary>
  public static class SocialApp
  {
    public const string Scheme = "lanmeza";

    private static string _token;

    /// <summary>
    /// Installs the app, signed in with the token; Engine.Reset uninstalls it.
    /// </summary>
    public static void Install(string token)
    {
      _token = token;
      Application.AppSchemes.Add(Scheme);
      Application.AppOpened -= Open;
      Application.AppOpened += Open;
    }

    private static void Open(string url)
    {
      var link = new Uri(url);
      if (link.Scheme != Scheme || link.Host != "auth")
        return;
      string appId = HttpUtility.ParseQueryString(link.Query)["app-id"];
      Engine.After(1, () => Application.OpenDeepLink("vb" + appId + "://auth?token=" + Uri.EscapeDataString(_token)));
    }
  }
}
