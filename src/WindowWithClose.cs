/*
 * Base for windows with an optional close button. The handler is attached only while the window is
 * enabled, and closing calls OnWindowClose and then raises OnWindowDestroy with this window.
 */
using System;
using UnityEngine;

public class WindowWithClose : BaseWindow
{
	[SerializeField]
	protected tk2dUIItem _closeButton;

	/// <summary>
	/// Starts with an empty handler, so it can be raised with no subscribers.
	/// </summary>
	public event Action<WindowWithClose> OnWindowDestroy = (a) => { };

	protected virtual void OnEnable()
	{
		if (_closeButton != null)
		{
			_closeButton.OnClickUIItem += this.tk2dOnCloseButtonPressed;
		}
	}

	protected virtual void OnDisable()
	{
		if (_closeButton != null)
		{
			_closeButton.OnClickUIItem -= this.tk2dOnCloseButtonPressed;
		}
	}

	protected virtual void tk2dOnCloseButtonPressed(tk2dUIItem item)
	{
		CloseWithEvent();
	}

	protected void FireOnWindowDestroyEvent()
	{
		if (OnWindowDestroy != null)
		{
			OnWindowDestroy(this);
		}
	}

	protected virtual void CloseWithEvent()
	{
		OnWindowClose();
		FireOnWindowDestroyEvent();
	}
}
