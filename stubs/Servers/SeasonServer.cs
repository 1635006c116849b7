// Stands in for the special-season server 203.0.113.10:3030 (SpecialSeasonChecker, BaseSpecialSeasonResponse, DeveloperSeasonsLoader).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Keeps special seasons by name. GET /mobile/get_seasons/?hash=...&amp;name=... (without a name:
  /// the season set last) answers {"hash","season"} when the season's hash differs from the one
  /// sent, and {} when it is the same or there is no such season.
  /// </summary>
  public class SeasonServer : HttpStandIn
  {
    private const string TimeFormat = "yyyy.MM.dd HH:mm:ss";

    private readonly Dictionary<string, JObject> _seasons = new Dictionary<string, JObject>();
    private string _last;

    /// <summary>
    /// Keeps, under its name (the game asks for "turtleLily"), a season that runs from start to end
    /// (local time, as the game reads it).
    /// </summary>
    public void SetSeason(string name, DateTime start, DateTime end)
    {
      lock (this)
      {
        _seasons[name] = new JObject { ["start_time"] = start.ToString(TimeFormat), ["end_time"] = end.ToString(TimeFormat) };
        _last = name;
      }
    }

    /// <summary>The hash the server gives a season: the SHA-1 of its JSON text.</summary>
    private static string Hash(JObject season)
    {
      byte[] text = Encoding.UTF8.GetBytes(season.ToString(Newtonsoft.Json.Formatting.None));
      return string.Concat(SHA1.HashData(text).Select(b => b.ToString("x2")));
    }

    public override void Reset()
    {
      base.Reset();
      lock (this)
      {
        _seasons.Clear();
        _last = null;
      }
    }

    protected override HttpAnswer Answer(HttpCall call)
    {
      if (call.Path.TrimEnd('/') != "/mobile/get_seasons") return HttpAnswer.Error(404, "not found");
      if (!_seasons.TryGetValue(call.Query["name"] ?? _last ?? "", out JObject season)) return HttpAnswer.Json(new JObject());
      string hash = Hash(season);
      if (hash == call.Query["hash"]) return HttpAnswer.Json(new JObject());
      return HttpAnswer.Json(new JObject { ["hash"] = hash, ["season"] = season });
    }
  }
}
