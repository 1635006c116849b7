/// <summary>
/// Asks whether to leave the level. Leaving goes back to the map (the special season's map in a
/// special season); the life taken at the level's start stays spent. The close button stays.
/// </summary>
public class LevelExitWindow : BaseInfoWindow
{
  public tk2dUIItem LeaveButton;

  protected override void OnEnable()
  {
    base.OnEnable();
    LeaveButton.OnClickUIItem += OnLeaveButtonPressed;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    LeaveButton.OnClickUIItem -= OnLeaveButtonPressed;
  }

  private void OnLeaveButtonPressed(tk2dUIItem obj)
  {
    OnWindowClose();
    AppController ac = AppController.GetInstance();
    ac.LoadSceneAsync(ac.SpecialMode == SpecialSeasonMode.None ? AppController.MAP_SCENE_NAME : AppController.SPECIAL_SCENE_NAME);
  }
}
