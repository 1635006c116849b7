using System.Collections.Generic;

/// <summary>
/// The goals of a level with their counts, in the order they are shown, and its terms.
/// </summary>
public class TaskData
{
  public Dictionary<TaskType, int> Tasks = new Dictionary<TaskType, int>();
  public TermsData Terms = new TermsData();

  public bool HasTaskItem(TaskType type)
  {
    return Tasks.ContainsKey(type);
  }

  /// <summary>
  /// A copy whose counts can go down without touching these ones. Goals keep their order and the
  /// terms are shared.
  /// </summary>
  public TaskData CloneTaskItems()
  {
    TaskData result = new TaskData();
    foreach (KeyValuePair<TaskType, int> task in Tasks)
    {
      result.Tasks.Add(task.Key, task.Value);
    }
    result.Terms = Terms;
    return result;
  }
}
