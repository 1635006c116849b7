using System;
using UnityEngine;

/// <summary>
/// Base "splash" class. Every splash should extend this class.
/// </summary>
public class BaseSplash : MonoBehaviour
{
	/// <summary>
	/// "OnShow" event is fired when splash is fulled loaded. 
	/// It means that all sub-menu's needed for splash have been loaded and user can see menu.
	/// </summary>
    public event Action<BaseSplash> OnShow;

	/// <summary>
	/// Determines whether splash completed loading.
	/// </summary>
	/// <value><c>true</c> if complete; otherwise, <c>false</c>.</value>
    public bool Complete { get; protected set; }

	/// <summary>
	/// Shows the splash.
	/// </summary>
	/// <param name="callback">Callback.</param>
	/// <param name="timeToShow">Time to show.</param>
    public virtual void Show(Action callback = null, float timeToShow = 3)
    {
    }

	/// <summary>
	/// Hides the splash.
	/// </summary>
    public virtual void Hide()
    {
    }

	/// <summary>
	/// Fires the on show event.
	/// </summary>
    protected virtual void FireOnShowEvent()
    {
        // The event is copied into no local variable, so a handler removed on another thread
        // between the check and the call could fault. Subclasses call this once loading is done.
        if (OnShow != null)
            OnShow(this);
    }
}
