using System;
using System.Collections.Generic;
using UnityEngine;
using JsonObject;

/// <summary>
/// Knows when each special season runs. The season is cached in PlayerPrefs and refreshed from the
/// season server, which sends it again only when its hash changed. Without data a season is not
/// available.
/// </summary>
public class SpecialSeasonChecker : MonoBehaviour
{
  private const string URL_PATTERN = "http://203.0.113.10:3030/mobile/get_seasons/?hash={0}&name={1}";
  private const string START_TIME_KEY = "start_time";
  private const string END_TIME_KEY = "end_time";
  private const double CHECK_PERIOD_HOURS = 1;

  private readonly Dictionary<SpecialSeasonMode, SpecialSeasonData> _seasons = new Dictionary<SpecialSeasonMode, SpecialSeasonData>();
  private readonly List<SpecialSeasonMode> _requests = new List<SpecialSeasonMode>();

  /// <summary>
  /// Drops what is held and reads the current season from the cache.
  /// </summary>
  public void Init()
  {
    _seasons.Clear();
    GetSeason(Constants.SPECIAL_SEASON_MODE.Key);
  }

  public bool IsSpecialSeasonAvaliableNow(SpecialSeasonMode mode)
  {
    SpecialSeasonData season = GetSeason(mode);
    return season != null && season.IsAvaliable(DateTime.Now);
  }

  /// <summary>
  /// Seconds left until the season ends, or 0 when it is not running.
  /// </summary>
  public int GetToEndTimer(SpecialSeasonMode mode)
  {
    if (!IsSpecialSeasonAvaliableNow(mode))
    {
      return 0;
    }
    return (int)(GetSeason(mode).EndTime - DateTime.Now).TotalSeconds;
  }

  public string GetTimerText(SpecialSeasonMode mode)
  {
    return TimerHelper.FormatTimer(TimeSpan.FromSeconds(GetToEndTimer(mode)));
  }

  /// <summary>
  /// Asks the server for the season, at most once an hour and one request at a time per season.
  /// </summary>
  public void RefreshSpecialSeason(SpecialSeasonMode mode)
  {
    SpecialSeasonCheckData check = PlayerPrefsSaver.ReadSpecialSeasonCheckData(mode);
    DateTime prevCheck;
    if (_requests.Contains(mode) ||
        (DateTime.TryParse(check.PrevCheckTime, out prevCheck) && (DateTime.Now - prevCheck).TotalHours < CHECK_PERIOD_HOURS))
    {
      return;
    }

    check.StartCheckTime = DateTime.Now.ToString(Constants.TIME_PATTERN);
    PlayerPrefsSaver.WriteSpecialSeasonCheckData(mode, check);
    _requests.Add(mode);

    string url = string.Format(URL_PATTERN, WWW.EscapeURL(check.CheckHash ?? string.Empty), WWW.EscapeURL(GetServerName(mode)));
    // The request object is kept under this persistent object, so a scene change does not end it.
    WWWRequset request = new GameObject("SpecialSeasonRequest").AddComponent<WWWRequset>();
    request.transform.parent = transform;
    request.Init(url, null, (success, www) => OnSeasonLoaded(mode, check, success, www));
  }

  /// <summary>
  /// A reply without a season means the cached one is still current; only the check time moves.
  /// </summary>
  private void OnSeasonLoaded(SpecialSeasonMode mode, SpecialSeasonCheckData check, bool success, WWW www)
  {
    _requests.Remove(mode);
    if (!success || !string.IsNullOrEmpty(www.error))
    {
      return;
    }

    BaseSpecialSeasonResponse response = new BaseSpecialSeasonResponse();
    response.ReadFromJson(new JSON(www.text));
    if (response.season != null)
    {
      PlayerPrefsSaver.WriteSpecialSeason(mode, response.season);
      check.CheckHash = response.hash;
      _seasons[mode] = ParseSeason(mode, response.season);
    }
    check.PrevCheckTime = DateTime.Now.ToString(Constants.TIME_PATTERN);
    PlayerPrefsSaver.WriteSpecialSeasonCheckData(mode, check);
  }

  private SpecialSeasonData GetSeason(SpecialSeasonMode mode)
  {
    if (!_seasons.ContainsKey(mode))
    {
      _seasons[mode] = ParseSeason(mode, PlayerPrefsSaver.ReadSpecialSeason(mode));
    }
    return _seasons[mode];
  }

  /// <summary>
  /// Reads {"start_time": ..., "end_time": ...} in the "yyyy.MM.dd HH:mm:ss" format; no season or
  /// one without both dates gives null.
  /// </summary>
  private SpecialSeasonData ParseSeason(SpecialSeasonMode mode, string serialized)
  {
    if (!string.IsNullOrEmpty(serialized))
    {
      JSON json = new JSON(serialized);
      DateTime start;
      DateTime end;
      if (DateTime.TryParse(json.ToString(START_TIME_KEY), out start) && DateTime.TryParse(json.ToString(END_TIME_KEY), out end))
      {
        return new SpecialSeasonData(GetServerName(mode), start, end);
      }
    }
    return null;
  }

  private string GetServerName(SpecialSeasonMode mode)
  {
    return mode == Constants.SPECIAL_SEASON_MODE.Key ? Constants.SPECIAL_SEASON_MODE.Value : mode.ToString();
  }
}
