using UnityEngine;

/// <summary>
/// Drives the sea-friends scene: group i is screen i of four seasons and shows the friends saved
/// there (one for every ten levels passed); the back button returns to the map.
/// </summary>
public class SeafriendsController : MonoBehaviour
{
  public SavedFishesGroup[] Groups;
  public tk2dUIItem BackButton;

  private void Start()
  {
    AppController.GetInstance().SetActiveLoading(false);
    for (int i = 0; i < Groups.Length; i++)
    {
      Groups[i].RefreshSeason(i);
    }
  }

  private void OnEnable()
  {
    BackButton.OnClickUIItem += OnBackButtonPressed;
  }

  private void OnDisable()
  {
    BackButton.OnClickUIItem -= OnBackButtonPressed;
  }

  private void OnBackButtonPressed(tk2dUIItem obj)
  {
    AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME);
  }
}
