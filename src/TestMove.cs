/*
 * Moves an object back and forth between its start position and EndPoint, scaling its sprite by a
 * curve of the remaining distance. InitMove sets a new target and records the full leg length.
 * Update moves toward the target at a speed taken from SpeedCurve and, on arrival, switches to the
 * other end.
 */
using UnityEngine;

public class TestMove : MonoBehaviour {

    public Transform EndPoint;
    private Transform _transform;
    private Vector3 _startPoint;
    public tk2dSprite MainSprite;
    private float _totalDistance;
    public AnimationCurve Curve;
    public AnimationCurve SpeedCurve; 
    private Vector3 _targetPosition;
    private bool _isInEnd;

	// Use this for initialization
	void Start ()
	{
	    _transform = transform;
	    _startPoint = _transform.position;
        InitMove(EndPoint.position);
	}

    private void InitMove(Vector3 target)
    {
        MainSprite.scale = Vector3.one;
        _totalDistance = (_transform.position - target).magnitude;
        _targetPosition = target;
    }
	
	// Update is called once per frame
	void Update ()
	{
	    var distance = (_transform.position - _targetPosition).magnitude;
	    // relativeDistance runs from 1 at the start of a leg to 0 at the target, so SpeedCurve is
	    // evaluated from 0 up to 1 across each leg.
	    var relativeDistance = distance/_totalDistance;
	    MainSprite.scale = new Vector3(Curve.Evaluate(relativeDistance), Curve.Evaluate(relativeDistance));
	    if (distance > 0)
	    {
	        _transform.position = Vector3.MoveTowards(_transform.position, _targetPosition, Time.deltaTime*300f* SpeedCurve.Evaluate(1f- relativeDistance));
	    }
	    else
	    {
	        _transform.position = _targetPosition;
            if (_isInEnd)
            {
                InitMove(EndPoint.position);
            }
            else
            {
                InitMove(_startPoint); 
            }
	        // Toggling after choosing the next target makes the legs alternate: _isInEnd starts
	        // false, so the first arrival at EndPoint sends the object back to the start point.
	        _isInEnd = !_isInEnd;
	    }
	}
}
