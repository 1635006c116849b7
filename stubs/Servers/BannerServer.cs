// Stands in for the cross-promo and offer-wall server crosspromo.example and the picture hosts cdn.example, content.example (OfferWallLoader, CrossPromoAnalytics, ImagesLoader).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Answers GET /v1?clientId=...&amp;targetLocale=... with the banners it keeps, a GET of any .png
  /// (banners and post pictures) with a tiny PNG, and takes the banner statistics posted to /v1/stats.
  /// </summary>
  public class BannerServer : HttpStandIn
  {
    /// <summary>A valid 1x1 PNG.</summary>
    public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    public const string BigCode = "mobile-offerwall-510";
    public const string SmallCode = "mobile-offerwall-250";

    public class Banner
    {
      public int Id;
      public int Weight;
      public string ProjectSlug;
      public string ClickUrl;
      public bool StatsSendShow = true;
      public string Code;
      public int Width;
      public int Height;
    }

    /// <summary>The banners the list answers with.</summary>
    private readonly List<Banner> _banners = new List<Banner>();

    public BannerServer()
    {
      Reset();
    }

    /// <summary>
    /// Keeps one big and two small banners.
    /// </summary>
    public override void Reset()
    {
      base.Reset();
      lock (this)
      {
        _banners.Clear();
        _banners.Add(new Banner { Id = 1, Weight = 100, ProjectSlug = "funny-farm", Code = BigCode, Width = 510, Height = 280 });
        _banners.Add(new Banner { Id = 2, Weight = 50, ProjectSlug = "goodies", Code = SmallCode, Width = 250, Height = 137 });
        _banners.Add(new Banner { Id = 3, Weight = 40, ProjectSlug = "sea-tales", Code = SmallCode, Width = 250, Height = 137 });
        foreach (Banner b in _banners) b.ClickUrl = "market://details?id=com.example." + b.ProjectSlug.Replace("-", "");
      }
    }

    protected override HttpAnswer Answer(HttpCall call)
    {
      if (call.Path.EndsWith(".png") && call.Method == "GET") return new HttpAnswer { ContentType = "image/png", Body = Png };
      if (call.Path == "/v1/stats" && call.Method == "POST")
      {
        try { JObject.Parse(call.Form()["event"] ?? ""); }
        catch (Exception) { return HttpAnswer.Error(400, "event wanted"); }
        return HttpAnswer.Json(new JObject { ["status"] = "ok" });
      }
      if (call.Path.TrimEnd('/') != "/v1" || call.Method != "GET") return HttpAnswer.Error(404, "not found");
      string client = call.Query["clientId"];
      if (string.IsNullOrEmpty(client)) return HttpAnswer.Error(400, "clientId wanted");
      var banners = new JArray();
      foreach (Banner b in _banners)
        banners.Add(new JObject
        {
          ["id"] = b.Id, ["weight"] = b.Weight, ["projectSlug"] = b.ProjectSlug, ["clickUrl"] = b.ClickUrl, ["statsSendShow"] = b.StatsSendShow,
          ["format"] = new JObject { ["code"] = b.Code, ["width"] = b.Width, ["height"] = b.Height },
          ["displayInfo"] = new JObject { ["remotePath"] = Url + "banners/" + b.Id + ".png" },
        });
      return HttpAnswer.Json(new JObject { ["client"] = new JObject { ["id"] = client, ["locale"] = call.Query["targetLocale"] ?? "" }, ["banners"] = banners });
    }
  }
}
