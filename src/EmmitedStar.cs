using UnityEngine;

/// <summary>
/// A star made from a move left at the end of a level. It flies to the score and, on arrival,
/// reports once to its emitter and removes itself.
/// </summary>
public class EmmitedStar : MonoBehaviour
{
  private const float SPEED = 750f;

  private Vector3 _target;
  private TaskStarEmmiter _emmiter;
  private bool _isFlying;

  public void Init(Vector3 target, TaskStarEmmiter emmiter)
  {
    _target = target;
    _emmiter = emmiter;
    _isFlying = true;
  }

  private void Update()
  {
    if (!_isFlying)
    {
      return;
    }
    transform.position = Vector3.MoveTowards(transform.position, _target, Time.deltaTime * SPEED);
    if (transform.position == _target)
    {
      _isFlying = false;
      _emmiter.ReportStarFinished();
      Destroy(gameObject);
    }
  }
}
