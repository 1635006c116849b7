/*
 * Plays a line burst on a chosen subset of LineEffect children. Play picks indices by LightType,
 * optionally sets each chosen effect's Clamp and MaxDelta, and activates it. Update then drives
 * Delta and Alpha of every effect from two curves for one second, then deactivates them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightingEffectController : MonoBehaviour
{
    [SerializeField]
    private LineEffect[] _effects;
    [SerializeField]
    private AnimationCurve _lineCurve;
    [SerializeField]
    private AnimationCurve _colorCurve;
    private float _timer;
    private bool _isAnimated;
    private int[] _maxSize;

    public void Play(LightType type, int[] clamp, int[] maxSize)
    {
        List<int> list = new List<int>();
        // Vertical uses 0 and 2, and Horizontal uses 1 and 3. The Six variants add 4 to 7, and
        // Eight uses all of them. Any other type leaves the list empty, so nothing is activated.
        switch (type)
        {
            case LightType.Vertical:
                list = new List<int> { 0, 2 };
                break;
            case LightType.Horizontal:
                list = new List<int> { 1, 3 };
                break;
            case LightType.Cross:
                list = new List<int> { 0, 1, 2, 3 };
                break;
            case LightType.SixHorizontal:
                list = new List<int> { 1, 3, 4, 5, 6, 7 };
                break;
            case LightType.SixVertical:
                list = new List<int> { 0, 2, 4, 5, 6, 7 };
                break;
            case LightType.Eight:
                list = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7 };
                break;
        }
        // A call during a run changes nothing except _maxSize.
        if (!this._isAnimated)
        {
            this._isAnimated = true;
            for (int i = 0; i < this._effects.Length; i++)
            {
                if (list.Contains(i))
                {
                    // When clamp is given, maxSize must also be non-null, and both must cover
                    // every chosen index.
                    if (clamp != null)
                    {
                        this._effects[i].Clamp = clamp[i];
                        this._effects[i].MaxDelta = maxSize[i];
                    }
                    this._effects[i].Activate(true);
                }
            }
        }
        this._maxSize = maxSize;
    }

    private void Update()
    {
        if (this._isAnimated)
        {
            if (this._timer < 1f)
            {
                this._timer += Time.deltaTime;
                // The curve is scaled by 8 to match the 0 to 8 range of LineEffect.Delta.
                float f = this._lineCurve.Evaluate(this._timer) * 8f;
                foreach (LineEffect effect in this._effects)
                {
                    effect.Delta = f;
                    effect.Alpha = this._colorCurve.Evaluate(this._timer);
                }
            }
            else
            {
                this._isAnimated = false;
                this._timer = 0f;
                foreach (LineEffect effect2 in this._effects)
                {
                    effect2.Activate(false);
                }
            }
        }
    }
}
