using UnityEngine;

/// <summary>
/// One goal in a goal panel: its icon and the count still to collect, with a mark once it is done.
/// </summary>
public class TaskPanelNode : MonoBehaviour
{
  public tk2dSprite Icon;
  public TextMesh CountText;
  public GameObject CompleteMark;

  private TaskType _type;

  public TaskType Type
  {
    get { return _type; }
  }

  /// <summary>
  /// Shows the node for a goal with count left out of total.
  /// </summary>
  public void Init(TaskType type, int count, int total)
  {
    _type = type;
    gameObject.SetActive(true);
    string spriteName = SpriteHelper.GetTaskSpriteName(type, AppController.GetInstance().SpecialMode);
    if (!string.IsNullOrEmpty(spriteName))
    {
      Icon.SetSprite(spriteName);
    }
    RefreshText(count);
  }

  public void RefreshText(int count)
  {
    CountText.text = count.ToString();
    CountText.gameObject.SetActive(count > 0);
    CompleteMark.SetActive(count <= 0);
  }

  public void Deactivate()
  {
    gameObject.SetActive(false);
  }
}
