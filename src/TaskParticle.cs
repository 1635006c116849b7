/*
 * Pooled sprite that flies from a board cell to a world target in two phases and hands its task
 * type back on arrival. Init parents it under the pool and hides it. The controller then calls
 * StartFly and SetGraphics on it. Update first drifts it along a random, upward-leaning direction
 * while easing its scale toward 0.8. After 0.3 to 0.5 seconds it moves straight to the target,
 * invokes the callback with its type and asks the controller to return it to the pool.
 */
using System;
using UnityEngine;

public class TaskParticle : MonoBehaviour
{
    public tk2dSprite MainSprite;

    private Vector3 _target;
    private bool _isNeedMove;
    private Transform _transform;
    private TaskParticlesController _controller;
    private Action<TaskType> _callback;
    private float distance;

    private bool _readyToMove;
    private Vector3 _randomDirection;
    private float _timer;
    private float _maxTime;

    /// <summary>
    /// Size every sprite eases toward during the drift phase, whatever scale Init gave it.
    /// </summary>
    private static Vector3 _defaultScale = new Vector3(0.8f, 0.8f, 0.8f);

    private TaskType _type;

    public void Init(TaskParticlesController controller, Transform poolParent, float scale)
    {
        _transform = transform;
        _transform.parent = poolParent;
        _transform.localPosition = Vector3.zero;
        _controller = controller;
        MainSprite.scale = new Vector3(scale, scale, scale);
        gameObject.SetActive(false);
    }

    public void SetGraphics(TaskType type)
    {
        _type = type;
        string spriteName = GetTaskSpriteName(type);
        // An empty sprite name keeps the sprite left from the previous flight.
        if (!string.IsNullOrEmpty(spriteName))
        {
            MainSprite.SetSprite(spriteName);
        }
    }

    private string GetTaskSpriteName(TaskType type)
    {
        return SpriteHelper.GetTaskSpriteName(type, AppController.GetInstance().SpecialMode);
    }

    public void Activate()
    {
         gameObject.SetActive(true);           
    }

    public void StartFly(Vector3 localStart, Vector3 target, Action<TaskType> callback)
    {
        // The start is local to the pool parent, while _target is compared with the world position
        // in Update.
        _transform.localPosition = localStart;
        _target = target;
        _isNeedMove = true;
        _callback = callback;
        // Y stays between 0.3 and 1, so the drift always has an upward part; x can go either way.
        _randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.3f, 1f), 0);
        _readyToMove = false;
        _maxTime = UnityEngine.Random.Range(0.3f, 0.5f);
    }

    void Update()
    {
        if (_isNeedMove)
        {
            if (!_readyToMove)
            {
                // Translate moves in the particle's own space. At full direction length this is
                // 375 units per second, slowing as Slerp shrinks the direction toward zero.
                _transform.Translate(_randomDirection * Time.deltaTime * 750f / 2f);
                _randomDirection = Vector3.Slerp(_randomDirection, Vector3.zero, Time.deltaTime);
                MainSprite.scale = Vector3.Lerp(MainSprite.scale, _defaultScale, Time.deltaTime * 5f);
                // _timer counts only the drift phase and is reset to zero when that phase ends.
                if (_timer < _maxTime)
                {
                    _timer += Time.deltaTime;
                }
                else
                {
                    _timer = 0f;
                    _readyToMove = true;
                }
            }
            else
            {
                distance = (_transform.position - _target).magnitude;
                // Beyond 2 units the particle closes in at 750 units per second; within 2 units it
                // snaps to the target and finishes.
                if (distance > 2f)
                {
                    _transform.position = Vector3.MoveTowards(_transform.position, _target, Time.deltaTime * 750f);
                }
                else
                {
                    _transform.position = _target;
                    _isNeedMove = false;
                    // The callback is cleared before the controller deactivates and pools the
                    // particle, so each flight needs a new one from StartFly.
                    _callback.Invoke(_type);
                    _callback = null;
                    _controller.OnParticleMoveEnded(this);
                }
            }
        }
    }
  
    public void Deactivate()
    {
        gameObject.SetActive(false);
        _transform.localPosition = Vector3.zero;
    }

    public TaskType GetCurrentType()
    {
        return _type;
    }
}
