/*
 * Base for map bosses that reset the special season with an animation. A caller hands in a
 * callback, subclasses find their components and run the animation, and FireCallback reports
 * completion.
 */
using System;
using UnityEngine;

public class BaseSpecialSeasonMapBoss : MonoBehaviour
{
    protected Action _callback;

    public virtual void ResetSpecialSeasonWithAnimation(Action callback)
    {
        _callback = callback;
        FindComponents();
    }

    protected void FireCallback()
    {
        if(_callback != null)
        {
            _callback();
            _callback = null;
        }
    }

    protected virtual void FindComponents()
    {

    }

    public virtual void AnoterAnimationRequred()
    {
        
    }

    public virtual void AnoterAnimationReady()
    {

    }
}
