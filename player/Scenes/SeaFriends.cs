using UnityEngine;

public static partial class Scenes
{
  /// <summary>
  /// The sea-friends scene: one screen of four seasons for each group, a subgroup for each season
  /// with one friend for every ten levels, and the back button.
  /// </summary>
  private static void SeaFriends()
  {
    var root = new GameObject("SeaFriends");
    root.SetActive(false);
    var controller = Part<SeafriendsController>(root.transform, "SeafriendsController");
    controller.BackButton = Part<tk2dUIItem>(root.transform, "BackButton");
    controller.Groups = new SavedFishesGroup[Constants.MAX_SEASON_COUNT / 4];
    for (int g = 0; g < controller.Groups.Length; g++)
    {
      var group = controller.Groups[g] = Part<SavedFishesGroup>(root.transform, "Screen" + g);
      group.subgroups = new SavedFishesSubgroup[4];
      for (int s = 0; s < 4; s++)
      {
        var subgroup = group.subgroups[s] = Part<SavedFishesSubgroup>(group.transform, "Season" + (g * 4 + s));
        subgroup.gameObject.SetActive(false);
        subgroup.items = new GameObject[Constants.MAX_LEVEL_IN_SEASON / 10];
        for (int i = 0; i < subgroup.items.Length; i++)
          subgroup.items[i] = Part<tk2dSprite>(subgroup.transform, "Friend" + i).gameObject;
      }
    }
    Placeholders.Fill(root);
    root.SetActive(true);
  }
}
