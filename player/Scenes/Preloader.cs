using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The first scene: AppController with what it holds (placeholders give each referenced part
  /// its own child), and the objects that the start finds by type, tag or instance.
  /// </summary>
  private static void Preloader()
  {
    Spawn("EventTracker", typeof(EventTracker));
    Spawn("RtlSymbols", typeof(RtlSymbols));
    Spawn("AppUpdateController", typeof(AppUpdateController));
    Spawn("CrossPromo", typeof(CrossPromo)).tag = "CrossPromo";
    var app = Spawn("AppController", typeof(AppController)).GetComponent<AppController>();
    var metrica = Engine.BuildAsset(() => new GameObject("AppMetrica", typeof(AppMetrica)));
    SetField(app, "_androidMetricaPrefab", metrica);
    SetField(app, "_iosMetricaPrefab", metrica);
  }

  /// <summary>
  /// Sets a serialized field, as the scene file does.
  /// </summary>
  public static void SetField(object target, string field, object value)
  {
    target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
  }
}
