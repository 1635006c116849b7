using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Limits the lives asked from friends: at most LIVES_REQUEST_LIMIT requests in each period of
/// APP_REQUEST_TIMEOUT hours, kept in PlayerPrefs. It also remembers whether a free life was taken
/// during the current level.
/// </summary>
public class FreeLivesController
{
  private const string PERIOD_START_KEY = "free_lives_period_start";
  private const string REQUESTS_KEY = "free_lives_requests";

  private static FreeLivesController _instance;

  public bool IsFreeLivesUsedInThisGame;

  public static FreeLivesController Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new FreeLivesController();
      }
      return _instance;
    }
  }

  public bool IsFreeLivesAvailable
  {
    get { return IsPeriodOver() || PlayerPrefs.GetInt(REQUESTS_KEY, 0) < Constants.LIVES_REQUEST_LIMIT; }
  }

  public void LiveRequested()
  {
    int requests = PlayerPrefs.GetInt(REQUESTS_KEY, 0);
    if (IsPeriodOver())
    {
      PlayerPrefs.SetString(PERIOD_START_KEY, DateTime.Now.ToString(Constants.TIME_PATTERN, CultureInfo.InvariantCulture));
      requests = 0;
    }
    PlayerPrefs.SetInt(REQUESTS_KEY, requests + 1);
    PlayerPrefs.Save();
  }

  private bool IsPeriodOver()
  {
    DateTime start;
    if (!DateTime.TryParseExact(PlayerPrefs.GetString(PERIOD_START_KEY, string.Empty), Constants.TIME_PATTERN,
      CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
    {
      return true;
    }
    return (DateTime.Now - start).TotalHours >= Constants.APP_REQUEST_TIMEOUT;
  }
}
