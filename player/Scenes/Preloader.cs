using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The first scene: AppController with what it holds (placeholders give each referenced part
  /// its own child), and the objects that the start finds by type, tag or instance.
  /// </summary>
  private static void Preloader()
  {
    ShopWindows();
    UiWindows();
    OfferWindows();
    SocialWindows();
    Spawn("EventTracker", typeof(EventTracker));
    Spawn("RtlSymbols", typeof(RtlSymbols));
    Spawn("CrossPromo", typeof(CrossPromo)).tag = "CrossPromo";
    var app = Spawn("AppController", typeof(AppController), typeof(OffersShowController), typeof(AppUpdateController)).GetComponent<AppController>();
    var metrica = Engine.BuildAsset(() => new GameObject("AppMetrica", typeof(AppMetrica)));
    SetField(app, "_androidMetricaPrefab", metrica);
    SetField(app, "_iosMetricaPrefab", metrica);
    app.AnalyticsSender.bundle_version = Application.version; // the build's version, as the scene sets it
    // The logo on the first loading screen and on the menu, drawn in the language's version.
    var logo = app.GetComponentInChildren<LogoController>();
    logo.Logos = System.Array.ConvertAll(new[] { logo.FirstLoadingLayout, logo.MenuLayout }, layout =>
    {
      var sprite = new GameObject("Logo", typeof(tk2dSprite));
      sprite.transform.SetParent(layout.transform, false);
      return sprite.GetComponent<tk2dSprite>();
    });
  }

  /// <summary>
  /// Sets a serialized field, as the scene file does.
  /// </summary>
  public static void SetField(object target, string field, object value)
  {
    target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
  }
}
