using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs the player in to the platform's game service (Play Games on Android, Game Center on
/// iOS), which keeps the achievements. Sign-in is offered once; later starts sign in again only
/// for a player who signed in before.
/// </summary>
public class GameCenterInitailzer
{
  private GameCenterData _data = new GameCenterData();

  public static bool IsGameCenterAvaliabeOnPlatform()
  {
    return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
  }

  /// <summary>
  /// Reads the saved sign-in state and, on Android, makes Play Games the active social platform.
  /// </summary>
  public void Init()
  {
    _data = PlayerPrefsSaver.ReadGameCenterData();
    if (Application.platform == RuntimePlatform.Android)
    {
      PlayGamesPlatform.Activate();
    }
  }

  public void TryAuth()
  {
    if (!IsGameCenterAvaliabeOnPlatform() || Social.localUser.authenticated)
    {
      return;
    }
    if (_data.FirstAuthShowed && !_data.WasLoginedBefore)
    {
      return;
    }
    _data.FirstAuthShowed = true;
    PlayerPrefsSaver.WriteGameCenterData(_data);
    Social.localUser.Authenticate(OnAuthenticated);
  }

  private void OnAuthenticated(bool success)
  {
    if (success)
    {
      _data.WasLoginedBefore = true;
      PlayerPrefsSaver.WriteGameCenterData(_data);
    }
  }
}
