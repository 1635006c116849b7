/*
 * Drives a tk2d sprite's alpha from a serialized curve sampled over a repeating one-second timer,
 * keeping the sprite's color channels. The timer restarts at zero on each enable.
 */
using UnityEngine;

public class AlphaChangeIndicator : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _alphaCurve;

    private tk2dBaseSprite _mainSprite;
    private float _timer;

    private void Start()
    {
        _mainSprite = GetComponent<tk2dBaseSprite>();
    }

    private void OnEnable()
    {
        _timer = 0;
    }

    private void Update()
    {
        if (_timer < 1)
        {
            _timer += Time.deltaTime;
            _mainSprite.color = new Color(_mainSprite.color.r, _mainSprite.color.g, _mainSprite.color.b, _alphaCurve.Evaluate(_timer));
        }
        else
        {
            // Wrapping at 1 repeats the curve; on the wrap frame alpha is left unchanged.
            _timer = 0;
        }
    }
}
