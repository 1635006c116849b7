/*
 * Shakes a set of transforms for about a second by reparenting them under ShakePoint and jittering
 * that point each frame. ShowEffect saves each object's parent and local position, moves the
 * object under ShakePoint and starts the shake. Update offsets ShakePoint randomly around its
 * saved position until SHAKE_TIME passes, then restores every object and invokes the callback.
 */
using UnityEngine;
using System;

public class ExplodeShaker : MonoBehaviour
{
    private const float SHAKE_TIME = 1.0f;

    public Transform ShakePoint;
    public Transform[] ObjectsToShake;

    private Transform[] _parents;
    private Vector3[] _defaultPos;
    private Vector3 _defaultLocalPosition;
    private bool _isShake;
    private float _timer;
    private Action _callback;

    private void PrepareTransforms()
    {
        _parents = new Transform[ObjectsToShake.Length];
        _defaultPos = new Vector3[ObjectsToShake.Length];
        for(int i = 0; i < ObjectsToShake.Length; i++)
        {
            _parents[i] = ObjectsToShake[i].parent;
            _defaultPos[i] = ObjectsToShake[i].transform.localPosition;
            // Setting parent keeps the world position, so the object does not jump when moved
            // under ShakePoint.
            ObjectsToShake[i].parent = ShakePoint;
        }

        _defaultLocalPosition = ShakePoint.localPosition;
    }

    private void ReleaseTransforms()
    {
        for (int i = 0; i < ObjectsToShake.Length; i++)
        {
            ObjectsToShake[i].parent = _parents[i];
            ObjectsToShake[i].localPosition = _defaultPos[i];
        }
    }

    private void Update()
    {
        if(_isShake)
        {
            // MoveTowards caps the step at deltaTime*500 from the saved position. At 60 fps the
            // offset is at most about 8.3 units, even though the target lies up to 50 away on each
            // axis.
            Vector3 targetPosition = _defaultLocalPosition + new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
            ShakePoint.transform.localPosition = Vector3.MoveTowards(_defaultLocalPosition, targetPosition, Time.deltaTime * 500);

            if(_timer < SHAKE_TIME)
            {
                _timer += Time.deltaTime;
            }
            else
            {
                _isShake = false;
                _timer = 0;
                ReleaseTransforms();
                // The callback must be non-null; a null callback throws after the objects have
                // been released.
                _callback();
            }
        }
    }

    /// <summary>
    /// Calling this again during a shake keeps the parents and positions saved when the shake
    /// began.
    /// </summary>
    public void ShowEffect(Action callback)
    {
        if (!_isShake)
        {
            PrepareTransforms();
        }
        _isShake = true;
        _callback = callback;
    }
}
