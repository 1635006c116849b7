/*
 * Shows a progress group while an async operation runs, then blinks a success or failure sprite
 * and raises OnAnimationFinished. ReportOperationStart shows progress. ReportOperationEnd hides
 * progress and starts the blink only if progress is still active, or fires the event at once when
 * end animations are off. Update advances the blink each frame: the sprite fades out and back in
 * at ALPHA_SPEED, and after REPEATS cycles OnAnimationEnds hides everything and fires the event.
 * Subclasses override OnAnimationEnds and the Report methods to add their own visuals.
 */
using UnityEngine;
using System;

public class BaseAsyncIndication : MonoBehaviour
{
    public event Action<bool> OnAnimationFinished;

    /// <summary>
    /// Number of fade-out-and-in cycles before the blink ends.
    /// </summary>
    private const int REPEATS = 2;
    /// <summary>
    /// Alpha change per second. At 2.0 a full fade out takes about half a second, so two cycles
    /// last roughly two seconds.
    /// </summary>
    private const float ALPHA_SPEED = 2.0f;

    [SerializeField]
    protected GameObject ProgressGroup;
    public tk2dSprite Success;
    public tk2dSprite Failed;
    [SerializeField]
    private bool _showEndStateAnimation = true;

    private bool _isSuccessAnimation;
    private bool _isFailedAnimation;
    /// <summary>
    /// Shared by both animations: false while fading out, true while fading in.
    /// </summary>
    private bool _addAlpha;
    private int _animationCounter;

    public virtual void Init()
    {
        ProgressGroup.SetActive(false);
        Success.gameObject.SetActive(false);
        Failed.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
        ProgressGroup.SetActive(false);
        Success.gameObject.SetActive(false);
        Failed.gameObject.SetActive(false);
    }

    public virtual void ReportOperationStart()
    {
        _isSuccessAnimation = false;
        _isFailedAnimation = false;
        ProgressGroup.SetActive(true);
        Failed.gameObject.SetActive(false);
        Success.gameObject.SetActive(false);
    }

    public virtual void ReportOperationEnd(bool result)
    {
        if (_showEndStateAnimation)
        {
            // If progress is already hidden, for example because ReportOperationStart was never
            // called, nothing happens and no event fires.
            if (ProgressGroup.activeInHierarchy)
            {
                ProgressGroup.SetActive(false);
                if (result)
                {
                    Success.gameObject.SetActive(true);
                    // Resetting to opaque white starts the fade from full alpha.
                    Success.color = Color.white;
                    _animationCounter = 0;
                    _isSuccessAnimation = true;
                }
                else
                {
                    Failed.gameObject.SetActive(true);
                    Failed.color = Color.white;
                    _animationCounter = 0;
                    _isFailedAnimation = true;
                }
            }
        }
        else
        {
            // Without the end animation, the event fires immediately whether or not progress was
            // showing.
            FireOnAnimationFinished(result);
        }
    }

    private void Update()
    {
        SuccessAnimation();
        FailedAnimation();
    }

    private void SuccessAnimation()
    {
        if (_isSuccessAnimation)
        {
            ProgressGroup.SetActive(false);
            if (!_addAlpha)
            {
                if (Success.color.a > 0)
                {
                    // Alpha can pass below 0 by up to one frame's step; the next frame sees it at
                    // or below 0 and switches to fading in.
                    Success.color -= new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
                }
                else
                {
                    _addAlpha = true;
                }
            }
            else
            {
                if (Success.color.a < 1)
                {
                    Success.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
                }
                else
                {
                    // A cycle counts when alpha is back at 1. With REPEATS at 2, the sprite fades
                    // out and in twice.
                    _animationCounter++;
                    if (_animationCounter == REPEATS)
                    {
                        _isSuccessAnimation = false;
                        OnAnimationEnds(true);
                    }
                    else
                    {
                        _addAlpha = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors SuccessAnimation for the failure sprite, sharing _addAlpha and _animationCounter.
    /// </summary>
    private void FailedAnimation()
    {
        if (_isFailedAnimation)
        {
            ProgressGroup.SetActive(false);
            if (!_addAlpha)
            {
                if (Failed.color.a > 0)
                {
                    Failed.color -= new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
                }
                else
                {
                    _addAlpha = true;
                }
            }
            else
            {
                if (Failed.color.a < 1)
                {
                    Failed.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
                }
                else
                {
                    _animationCounter++;
                    if (_animationCounter == REPEATS)
                    {
                        _isFailedAnimation = false;
                        OnAnimationEnds(false);
                    }
                    else
                    {
                        _addAlpha = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// All indicator parts are hidden before notifying, so listeners see the idle state.
    /// </summary>
    protected virtual void OnAnimationEnds(bool result)
    {
        ProgressGroup.SetActive(false);
        Success.gameObject.SetActive(false);
        Failed.gameObject.SetActive(false);
        FireOnAnimationFinished(result);
    }

    protected void FireOnAnimationFinished(bool result)
    {
        if(OnAnimationFinished != null)
        {
            OnAnimationFinished(result);
        }
    }

    /// <summary>
    /// Reads as running only while the group is active in the hierarchy, so an inactive parent also
    /// counts as not in progress.
    /// </summary>
    public bool IsInProgressNow()
    {
        return ProgressGroup.activeInHierarchy;
    }
}
