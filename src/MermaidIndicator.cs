/*
 * Moves an indicator toward a target in local space at 600 units per second and calls a callback
 * once on arrival.
 */
using System;
using UnityEngine;

public class MermaidIndicator : MonoBehaviour
{
    private const float SPEED = 600;

    private Transform _transform;

    private Vector3 _target;

    private Action _callback;

    private bool _isMoveEnded;

    private bool _isNeedMove;

    public void Init()
    {
        _transform = transform;
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// A new call replaces any pending target and callback, so only the latest callback runs.
    /// </summary>
    public void StartMove(Vector3 target, Action callback)
    {
        _target = target;        
        _isMoveEnded = false;
        _callback = callback;
        _isNeedMove = true;
    }

    public bool GetMovingState()
    {
        return _isNeedMove;
    }

    /// <summary>
    /// Sets the world position directly and leaves a pending move running, so a moving indicator
    /// keeps heading to its local target next frame.
    /// </summary>
    public void ForceMove(Vector3 target)
    {
        _transform.position = target;
    }

    private void Update()
    {        
        if (_isNeedMove)
        {                       
            var rawDelta = (_transform.localPosition - _target).magnitude;
            // MoveTowards lands exactly on the target without overshoot, so the distance reaches
            // zero and the callback fires on the frame after arrival.
            if (rawDelta>0)
            {
                _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * SPEED);                
            }
            else
            {
                if (!_isMoveEnded)
                {
                    _isMoveEnded = true;
                    _isNeedMove = false;
                    if (_callback != null)
                        _callback();
                }
            }
        }
        
    }
}
