// Stands in for the app update server updates.game-service.example:3071 (AppUpdateController).
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Answers GET ?platform=...&amp;version=... with the newest version it keeps and its changes.
  /// </summary>
  public class UpdateServer : HttpStandIn
  {
    /// <summary>The newest version of the game; a test may set it.</summary>
    public string Version = "1.0";
    public string ChangesEn = "Bug fixes.";
    public string ChangesRu = "Исправлены ошибки.";

    public override void Reset()
    {
      base.Reset();
      lock (this)
      {
        Version = "1.0";
        ChangesEn = "Bug fixes.";
        ChangesRu = "Исправлены ошибки.";
      }
    }

    protected override HttpAnswer Answer(HttpCall call)
    {
      string platform = call.Query["platform"];
      if (call.Method != "GET" || string.IsNullOrEmpty(platform) || call.Query["version"] == null)
        return HttpAnswer.Error(400, "platform and version wanted");
      return HttpAnswer.Json(new JObject
      {
        ["data"] = new JObject
        {
          ["_id"] = platform.ToLowerInvariant() + "-" + Version,
          ["platform"] = platform,
          ["version"] = Version,
          ["changes"] = new JObject { ["en"] = ChangesEn, ["ru"] = ChangesRu },
        }
      });
    }
  }
}
