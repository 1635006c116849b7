using UnityEngine;

/// <summary>
/// The goal panel of the level screen, beside TaskController. Goal tokens fly to the node of their
/// goal, and the node's count changes when they land.
/// </summary>
public class TaskPanelController : MonoBehaviour
{
  public TaskPanelNode[] Nodes;

  /// <summary>
  /// Button of the special offers, shown only while an offer is available.
  /// </summary>
  public GameObject ActionButton;

  /// <summary>
  /// Shows one node per goal in the goals' order; goals beyond the node count are not shown.
  /// </summary>
  public void Init(TaskData data)
  {
    foreach (TaskPanelNode node in Nodes)
    {
      node.Deactivate();
    }
    int count = 0;
    foreach (var task in data.Tasks)
    {
      if (count < Nodes.Length)
      {
        Nodes[count].Init(task.Key, task.Value, task.Value);
        count++;
      }
    }
  }

  /// <summary>
  /// World position of the goal's node; the panel's own position for a goal it does not show.
  /// </summary>
  public Vector3 GetTargetPos(TaskType type)
  {
    TaskPanelNode node = FindNode(type);
    return node != null ? node.transform.position : transform.position;
  }

  public void RefreshText(TaskType type, int count)
  {
    TaskPanelNode node = FindNode(type);
    if (node != null)
    {
      node.RefreshText(count);
    }
  }

  public void ReportActionEnabled(bool isEnabled)
  {
    ActionButton.SetActive(isEnabled);
  }

  private TaskPanelNode FindNode(TaskType type)
  {
    foreach (TaskPanelNode node in Nodes)
    {
      if (node.gameObject.activeSelf && node.Type == type)
      {
        return node;
      }
    }
    return null;
  }
}
