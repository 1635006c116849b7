using System;
using UnityEngine;

/// <summary>
/// The map's window before a level: its number, its goals in the chosen mode and the modes that
/// the player has opened on it (normal, jar, time). Play starts the battle in the chosen mode.
/// </summary>
public class LevelStartWindow : WindowWithClose
{
  [SerializeField]
  private TextMeshController _headerTextMesh;

  [SerializeField]
  private TaskPanelSpecial _taskPanel;

  [SerializeField]
  private tk2dUIItem _playButton;

  /// <summary>
  /// One button per mode, indexed by LevelType: Normal, Jar, Time.
  /// </summary>
  [SerializeField]
  private tk2dUIItem[] _modeButtons;

  /// <summary>
  /// The conch that each passed mode has given, indexed as the mode buttons.
  /// </summary>
  [SerializeField]
  private GameObject[] _modeConches;

  private BaseModeTutorialController _tutorial;

  /// <summary>
  /// Opens on the normal mode. On the first level the map's tip points at the newest mode, and
  /// that mode's button comes in front of the tip.
  /// </summary>
  private void Start()
  {
    AppController ac = AppController.GetInstance();
    LevelType opened = UserDataHolder.GetOpenedLevelType(ac.currentSeason, ac.currentLevel);
    for (int i = 0; i < _modeButtons.Length; i++)
    {
      _modeButtons[i].gameObject.SetActive(i <= (int)opened);
      _modeConches[i].SetActive(UserDataHolder.IsLevelPassed(ac.currentSeason, ac.currentLevel, (LevelType)i));
    }
    SelectMode(LevelType.Normal);

    _headerTextMesh.ChangeFont(LangManager.GetCurrentFont());
    _headerTextMesh.Text = string.Format(LangManager.GetText(LangElement.LevelStartWindowHeader), ac.GetCurrentReadableLevelNubmer());
    _headerTextMesh.Commit();

    _tutorial = FindObjectOfType<BaseModeTutorialController>();
    float z;
    if (_tutorial != null && _tutorial.OnModeSelectionStart(ac.currentSeason, ac.currentLevel, out z))
    {
      Transform mode = _modeButtons[(int)(UserDataHolder.IsJarModeCompleted() ? LevelType.Time : LevelType.Jar)].transform;
      mode.position = new Vector3(mode.position.x, mode.position.y, z - 1);
    }
  }

  private void SelectMode(LevelType type)
  {
    AppController ac = AppController.GetInstance();
    ac.currentLevelVersion = type;
    _taskPanel.Init(ac.LoadCurrentLevel().Task, false);
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    _playButton.OnClickUIItem += OnPlayButtonPressed;
    foreach (tk2dUIItem button in _modeButtons)
    {
      button.OnClickUIItem += OnModeButtonPressed;
    }
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    _playButton.OnClickUIItem -= OnPlayButtonPressed;
    foreach (tk2dUIItem button in _modeButtons)
    {
      button.OnClickUIItem -= OnModeButtonPressed;
    }
  }

  private void OnModeButtonPressed(tk2dUIItem button)
  {
    SelectMode((LevelType)Array.IndexOf(_modeButtons, button));
  }

  private void OnPlayButtonPressed(tk2dUIItem obj)
  {
    AppController.GetInstance().StartBattle();
    CloseWithEvent();
  }

  /// <summary>
  /// The map's tip goes with the window, however it closes.
  /// </summary>
  protected override void CloseWithEvent()
  {
    if (_tutorial != null)
    {
      _tutorial.OnPlayButtonPressed(AppController.GetInstance().currentSeason, AppController.GetInstance().currentLevel);
    }
    base.CloseWithEvent();
  }
}
