using System;
using UnityEngine;

/// <summary>
/// The map's button into the special season. It shows while the season runs and its reward is not
/// taken yet, and its mode leads to the season's map, its complete window or its reward.
/// </summary>
public class SpecialSeasonButton : MonoBehaviour
{
  [SerializeField]
  private tk2dUIItem _button;

  private SpecialSeasonButtonMode _buttonMode;
  private SpecialSeasonMode _seasonMode = SpecialSeasonMode.None;

  public event Action<SpecialSeasonButton> OnButtonPressed;

  public void Initalize()
  {
    RefreshButton();
  }

  /// <summary>
  /// Rereads the season's dates and the player's progress; the button hides when its season mode
  /// is None.
  /// </summary>
  public void RefreshButton()
  {
    bool seasonOpen = AppController.GetInstance().SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(Constants.SPECIAL_SEASON_MODE.Key);
    _seasonMode = seasonOpen && !SpecialSeasonUserDataHolder.IsRewardToken() ? Constants.SPECIAL_SEASON_MODE.Key : SpecialSeasonMode.None;

    if (!SpecialSeasonUserDataHolder.IsAllLevelsPassed())
    {
      _buttonMode = SpecialSeasonButtonMode.FullAvaliable;
    }
    else if (!SpecialSeasonUserDataHolder.IsCompleteWindowShow())
    {
      _buttonMode = SpecialSeasonButtonMode.CompleteAvaliable;
    }
    else
    {
      _buttonMode = SpecialSeasonButtonMode.RewardAvaliable;
    }

    gameObject.SetActive(_seasonMode != SpecialSeasonMode.None);
  }

  public SpecialSeasonButtonMode GetButtonMode()
  {
    return _buttonMode;
  }

  public SpecialSeasonMode GetSeasonMode()
  {
    return _seasonMode;
  }

  private void OnEnable()
  {
    _button.OnClickUIItem += OnClick;
  }

  private void OnDisable()
  {
    _button.OnClickUIItem -= OnClick;
  }

  private void OnClick(tk2dUIItem obj)
  {
    if (OnButtonPressed != null)
    {
      OnButtonPressed(this);
    }
  }
}
