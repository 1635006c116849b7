/*
 * Info window whose close button first runs the callback given to Init, if there is one, and then
 * the base close handling.
 */
using System;
using UnityEngine;

public class SeashellWindow : BaseInfoWindow
{
	private Action _callback;

	public void Init(Action callback)
	{
		_callback = callback;
	}

	protected override void OnButtonClosePressed(tk2dUIItem obj)
	{
		if (_callback != null)
		{
			_callback();
		}
		base.OnButtonClosePressed(obj);
	}
}
