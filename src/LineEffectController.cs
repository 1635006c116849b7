/*
 * Runs every LineEffect it holds through one animation. Play sets each effect's Clamp and
 * activates all of them. Update then drives Delta and Alpha from two curves until the run ends and
 * it deactivates them all.
 */
using UnityEngine;

public class LineEffectController : MonoBehaviour
{
    [SerializeField]
    private LineEffect[] _effects;
    [SerializeField]
    private AnimationCurve _lineCurve;
    [SerializeField]
    private AnimationCurve _colorCurve;
    private float _timer;
    private bool _isAnimated;

    /// <summary>
    /// clamp must hold at least one entry per effect, and calls during a run are ignored.
    /// </summary>
    public void Play(int[] clamp)
    {
        if (!this._isAnimated)
        {
            this._isAnimated = true;
            for (int i = 0; i < this._effects.Length; i++)
            {
                this._effects[i].Clamp = clamp[i];
                this._effects[i].Activate(true);
                this._effects[i].Delta = 0f;
            }
        }
    }

    private void Update()
    {
        if (this._isAnimated)
        {
            if (this._timer < 1f)
            {
                // Dividing by 8 stretches the run to about eight seconds.
                this._timer += Time.deltaTime / 8f;
                foreach (LineEffect effect in this._effects)
                {
                    effect.Delta = this._lineCurve.Evaluate(this._timer) * 8f;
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
