using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the windows that follow a level: after a win the champion, new sea friend, seashell and
/// bonus level treasure windows as earned, then the map; after a loss it waits for the loss
/// window, then the map. It also offers more steps when a sea urchin bomb runs out.
/// </summary>
public class FieldWindowsHelper : MonoBehaviour
{
  private EndBattleResult _result;
  private int _winStep;

  private WindowsController Windows
  {
    get { return AppController.GetInstance().WindowsController; }
  }

  /// <summary>
  /// A special season level goes back to its own map at once.
  /// </summary>
  public void StartWinWindowsSequence(EndBattleResult result)
  {
    if (result.IsSpecialSeason)
    {
      AppController.GetInstance().LoadSceneAsync(AppController.SPECIAL_SCENE_NAME);
      return;
    }
    _result = result;
    _winStep = 0;
    ShowWinStep();
  }

  /// <summary>
  /// Each window's callback moves the sequence on once; a second call from the same window is
  /// ignored.
  /// </summary>
  private void ShowWinStep()
  {
    int step = _winStep;
    Action next = () =>
    {
      if (_winStep == step)
      {
        _winStep++;
        ShowWinStep();
      }
    };

    switch (step)
    {
      case 0:
        if (_result.IsChampion)
        {
          Windows.ShowWindow<ChampionWindow>(WindowType.Champion).Init(next, null, null);
          return;
        }
        break;
      case 1:
        if (_result.FriendSecured)
        {
          Windows.ShowWindow<SaveFriendWindow>(WindowType.SaveFriend).Init(next);
          return;
        }
        break;
      case 2:
        if (_result.Seashell)
        {
          Windows.ShowWindow<SeashellWindow>(WindowType.Seashell).Init(next);
          return;
        }
        break;
      case 3:
        if (_result.Treasure)
        {
          TreasureWindow treasure = Windows.ShowWindow<TreasureWindow>(WindowType.Treasure);
          treasure.Initalize(RewardNodeItem.GetCoinReward(UserDataHolder.GetBonusLevelRevard(_result.levelWinData.LevelNumber)));
          treasure.OnWindowDestroy += closed => next();
          return;
        }
        break;
      default:
        // A first win of a normal level goes on to the next level's window on the map.
        bool isNextLevel = _result.IsFirstWin && !_result.IsBonusLevel;
        MapGUIController.PrepareMapController(_result.IsNewLevel, _result.IsNewSeason, isNextLevel, _result.IsPaywallReady);
        AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME);
        return;
    }
    next();
  }

  /// <summary>
  /// TaskController opens the loss window after this call, except when a bomb exploded; then it is
  /// opened here. The special season's loss window returns to its map by itself.
  /// </summary>
  public void ShowLooseWindowSequence(EndBattleResult result)
  {
    AppController ac = AppController.GetInstance();
    ac.AnalyticsSender.FReplayReason = ac.currentLevelVersion == LevelType.Time ? FieldReplayReason.TimeEnd : FieldReplayReason.MovesEnd;
    StartCoroutine(WaitLooseWindows(ac.SpecialMode != SpecialSeasonMode.None));
  }

  private IEnumerator WaitLooseWindows(bool isSpecial)
  {
    yield return null;
    if (Windows.GetWindowsCount() == 0)
    {
      Windows.ShowWindow(isSpecial ? WindowType.LooseWindowSpecial : WindowType.LooseLevel);
    }
    if (isSpecial)
    {
      yield break;
    }
    while (Windows.GetWindowsCount() > 0)
    {
      yield return null;
    }
    AppController.GetInstance().LoadSceneAsync(AppController.MAP_SCENE_NAME);
  }

  /// <summary>
  /// Calls back with the window's result once it closes.
  /// </summary>
  public void ShowEchinus(Action<EchinusLogicStatus> callback)
  {
    EchinusWindow window = Windows.ShowWindow<EchinusWindow>(WindowType.Echinus);
    window.OnWindowDestroy += closed => callback(window.GetStatus());
  }
}
