using System;
using UnityEngine;

/// <summary>
/// Shows the player's lives with the time until the next one, or the time left of unlimited
/// lives. It refreshes on every timer tick while enabled.
/// </summary>
public class LivesPanelController : MonoBehaviour
{
  private const int LIFE_RESTORE_SECONDS = 1800;
  private const int UNLIMITED_SECONDS = 24 * 60 * 60;

  public TextMeshController LivesText;
  public TextMeshController TimerText;

  private void OnEnable()
  {
    UserDataHolder.OnTimersChanged += Refresh;
    Refresh();
  }

  private void OnDisable()
  {
    UserDataHolder.OnTimersChanged -= Refresh;
  }

  /// <summary>
  /// With full lives and no unlimited mode the timer is empty.
  /// </summary>
  private void Refresh()
  {
    int lives = UserDataHolder.GetLives();
    string timer = string.Empty;
    if (UserDataHolder.GetUnlimitedState())
    {
      timer = TimerHelper.FormatTimerHours(TimeSpan.FromSeconds(Math.Max(0, UNLIMITED_SECONDS - UserDataHolder.GetUnlimitedTime())));
    }
    else if (lives < Constants.MAX_LIVES)
    {
      timer = TimerHelper.FormatTimerHours(TimeSpan.FromSeconds(Math.Max(0, LIFE_RESTORE_SECONDS - (int)UserDataHolder.GetTimer())));
    }

    LivesText.Text = lives.ToString();
    LivesText.Commit();
    TimerText.Text = timer;
    TimerText.Commit();
  }
}
