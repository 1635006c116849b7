using UnityEngine;

/// <summary>
/// Drives the special season map: after a lost or left level the bosses play the reset and the
/// progress is cleared, the enter window shows on the first visit, and the level buttons open the
/// level start window.
/// </summary>
public class SpecialSeasonMapController : BaseMapController
{
  public SpecialSeasonPlayButtonWithAnimation[] Buttons;

  /// <summary>
  /// Its reset ends the animation; it waits for the helper boss's reset.
  /// </summary>
  public BaseSpecialSeasonMapBoss Boss;
  public BaseSpecialSeasonMapBoss HelperBoss;

  protected override void Start()
  {
    base.Start();
    _ac.SpecialMode = Constants.SPECIAL_SEASON_MODE.Key;
    MapGUIController.PrevSeneName = AppController.SPECIAL_SCENE_NAME;
    SpecialSeasonUserDataHolder.ReportVisit();

    if (SpecialSeasonUserDataHolder.NeedResetProgress())
    {
      Boss.AnoterAnimationRequred();
      HelperBoss.ResetSpecialSeasonWithAnimation(Boss.AnoterAnimationReady);
      Boss.ResetSpecialSeasonWithAnimation(OnResetFinished);
    }
    else
    {
      RefreshButtons();
    }

    if (!SpecialSeasonUserDataHolder.IsEnterWindowShowed())
    {
      _wc.ShowWindow(WindowType.EnterWindowSpecial);
      SpecialSeasonUserDataHolder.OnMarhEnterWindowShow();
    }
    _ac.SetActiveLoading(false);
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    foreach (SpecialSeasonPlayButtonWithAnimation button in Buttons)
    {
      button.Button.OnClickUIItem += OnLevelButtonPressed;
    }
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    foreach (SpecialSeasonPlayButtonWithAnimation button in Buttons)
    {
      button.Button.OnClickUIItem -= OnLevelButtonPressed;
    }
  }

  /// <summary>
  /// Exit leads back to the main map.
  /// </summary>
  protected override void Escape()
  {
    if (_wc.GetWindowsCount() == 0)
    {
      _ac.LoadSceneAsync(AppController.MAP_SCENE_NAME);
    }
  }

  private void OnResetFinished()
  {
    SpecialSeasonUserDataHolder.ResetProgress();
    RefreshButtons();
  }

  private void RefreshButtons()
  {
    for (int i = 0; i < Buttons.Length; i++)
    {
      Buttons[i].Refresh(i);
    }
  }

  /// <summary>
  /// An open level shows its start window when the player has lives, else the lives window opens.
  /// </summary>
  private void OnLevelButtonPressed(tk2dUIItem obj)
  {
    int level = System.Array.FindIndex(Buttons, button => button.Button == obj);
    if (level > SpecialSeasonUserDataHolder.GetOpenedLevel())
    {
      return;
    }
    if (UserDataHolder.GetLives() > 0)
    {
      _ac.currentLevel = level;
      _wc.ShowWindow(WindowType.LevelStartWindowSpecial);
    }
    else
    {
      BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Map);
    }
  }
}
