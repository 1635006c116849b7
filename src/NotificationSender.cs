/// <summary>
/// Schedules the local notifications that call the player back while the game is paused: one
/// for the moment every life has come back. Resuming cancels them.
/// </summary>
public static class NotificationSender
{
  public static void SendNotifications()
  {
    if (UserDataHolder.GetLives() < Constants.MAX_LIVES && !UserDataHolder.GetUnlimitedState())
    {
      int secondsToFullLives = (int)UserDataHolder.GetLiveTimeSpan();
      if (secondsToFullLives > 0)
      {
        LocalNotificationManager.SendOnShotNotification(secondsToFullLives,
          LangManager.GetText(LangElement.NotificationLivesFullHeader),
          LangManager.GetText(LangElement.NotificationLivesFullMessage));
      }
    }
  }
}
