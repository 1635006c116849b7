/*
 * A friend-help window that reports a choice to a callback, true for play and false for close.
 * With no helper friend it closes at once, before any callback is stored.
 */
using System;
using UnityEngine;

public class StepsFromFriendWindow : BaseFriendHelpWindow
{
	private Action<bool> _callback;

	public void Init(Action<bool> callback, int season)
	{
		if (GetHelperFriend(season)){
			_callback = callback;
		}else{
			CloseWindow(false);
		}
	}

	protected override void OnButtonClosePressed(tk2dUIItem obj)
	{
		CloseWindow(false);
	}

	protected override void OnPlayButtonPressed(tk2dUIItem obj)
	{
		CloseWindow(true);
	}

	private void CloseWindow(bool result)
	{
		if(_callback != null)
		{
			_callback(result);
		}
		OnWindowClose();
	}

}
