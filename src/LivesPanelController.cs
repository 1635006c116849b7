using System;
using UnityEngine;

/// <summary>
/// Shows the player's lives with the time until the next one, or the time left of unlimited
/// lives. While enabled it counts the lives' timer down on every tick.
/// </summary>
public class LivesPanelController : MonoBehaviour
{
  public TextMeshController LivesText;
  public TextMeshController TimerText;

  private void OnEnable()
  {
    UserDataHolder.OnTimersChanged += OnTimerTick;
    Refresh();
  }

  private void OnDisable()
  {
    UserDataHolder.OnTimersChanged -= OnTimerTick;
  }

  /// <summary>
  /// Each second counts down; once a life's time is up, the lives are counted again.
  /// </summary>
  private void OnTimerTick()
  {
    UserDataHolder.IncreaseTimer();
    if (!UserDataHolder.GetUnlimitedState() && UserDataHolder.GetLives() < Constants.MAX_LIVES && UserDataHolder.GetTimer() > Constants.LIVE_RESTORE_TIME)
    {
      UserDataHolder.CalcualteLives();
    }
    Refresh();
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
      timer = TimerHelper.FormatTimerHours(TimeSpan.FromSeconds(Math.Max(0, Constants.UNLIMITED_TIME - UserDataHolder.GetUnlimitedTime())));
    }
    else if (lives < Constants.MAX_LIVES)
    {
      timer = TimerHelper.FormatTimerHours(TimeSpan.FromSeconds(Math.Max(0, Constants.LIVE_RESTORE_TIME - (int)UserDataHolder.GetTimer())));
    }

    LivesText.Text = lives.ToString();
    LivesText.Commit();
    TimerText.Text = timer;
    TimerText.Commit();
  }
}
