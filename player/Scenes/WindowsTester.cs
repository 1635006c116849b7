using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The developers' windows tester: WindowsTester with its button prefab and exit button, and a
  /// test for every window type: the project's own TreasureWindowTest (a coin reward) and
  /// UpdateWindowTest (a version and its changes), the log-only BaseWindowTest for the others. Each
  /// button is named after its window type.
  /// </summary>
  private static void WindowsTester()
  {
    MapWindows();
    var root = new GameObject("WindowsTester");
    root.SetActive(false);
    var tester = MapPart<WindowsTester>(root.transform, "Tester");
    var content = MapPart<Transform>(tester.transform, "Content");
    MapSet(tester, "_content", content);
    MapSet(tester, "_exitButton", MapPart<tk2dUIItem>(tester.transform, "ExitButton"));
    MapSet(tester, "_buttonPrefab", Engine.BuildAsset(() =>
    {
      var go = new GameObject("WindowsTestButton");
      MapSet(go.AddComponent<WindowsTestButton>(), "_mainButton", go.AddComponent<tk2dUIItem>());
      Placeholders.Fill(go);
      return go;
    }));
    foreach (WindowType type in System.Enum.GetValues(typeof(WindowType)))
      MapSet(MapPart(root.transform, type + "Test", Engine.FindType("WindowsTest." + type + "WindowTest") ?? typeof(WindowsTest.BaseWindowTest)), "_windowType", type);
    MapSet(root.transform.Find("TreasureTest").GetComponent<WindowsTest.TreasureWindowTest>(), "rewards", RewardNodeItem.GetCoinReward(120));
    var update = root.transform.Find("UpdateTest").GetComponent<WindowsTest.UpdateWindowTest>();
    update.SetVersionString("1.1");
    update.SetChangeLog("Bug fixes.");
    Placeholders.Fill(root);
    root.SetActive(true);
    foreach (var button in content.GetComponentsInChildren<WindowsTestButton>())
      button.name = MapGet(button, "_type").ToString();
  }
}
