// Stand-in for the sign-in SDKs of the social networks that the game offers but has no adapter for (Facebook, VK, OK): no such service is reachable, so signing in fails as not available.
using System;

namespace SocialNetworks
{
  /// <summary>
  /// A network's sign-in service as a device sees it when the service cannot be reached: it never
  /// signs in, and signing out always succeeds.
  /// </summary>
  public class SignInService
  {
    private readonly string network;

    public SignInService(string network)
    {
      this.network = network;
    }

    public bool IsSignedIn { get { return false; } }

    /// <summary>
    /// Answers whether the player is signed in, with a message.
    /// </summary>
    public void SignIn(Action<bool, string> callback)
    {
      callback(false, network + " sign-in is not available");
    }

    public void SignOut()
    {
    }
  }
}
