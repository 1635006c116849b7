using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The UI part's window prefabs that placeholders can't give: the Info window's message wraps at
  /// its width, as the prefab's label does.
  /// </summary>
  private static void UiWindows()
  {
    Resources.RegisterPrefab("Windows/InfoWindow", () =>
    {
      var window = new GameObject("InfoWindow", typeof(InfoWindow)).GetComponent<InfoWindow>();
      var message = new GameObject("Message", typeof(TextMeshController));
      message.transform.SetParent(window.transform, false);
      window.Message = message.GetComponent<TextMeshController>();
      window.Message.WordWrapEnabled = true;
      window.Message.WordWrapPixelWidth = 2;
      return window.gameObject;
    });
  }
}
