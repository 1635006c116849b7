using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Window that shows the level's goals at its start for a moment, then closes itself and calls
/// back.
/// </summary>
public class GameTasksPanel : BaseWindow
{
  private const float SHOW_TIME = 2f;

  public TaskPanelSpecial TaskPanel;

  private Action _callback;

  public void Init(TaskData data, Action onPanelClosed)
  {
    _callback = onPanelClosed;
    TaskPanel.Init(data, false);
    StartCoroutine(CloseWithDelay());
  }

  private IEnumerator CloseWithDelay()
  {
    yield return new WaitForSeconds(SHOW_TIME);
    OnWindowClose();
    if (_callback != null)
    {
      _callback();
    }
  }
}
