/*
 * Drives a sync indicator through one animator integer. Showing sets it to Show, and hiding sets
 * Success or Fail from the result.
 */
using System;
using UnityEngine;

public class SyncIndicator : MonoBehaviour
{
	private const string SYNC_STATE_KEY = "sync_state";

	public Animator MainAnimator;

	public void ShowIndicator()
	{
		MainAnimator.SetInteger(SYNC_STATE_KEY, (Int32)SyncState.Show);
	}

	public void HideIndicator(bool result)
	{
		if (result)
		{
			MainAnimator.SetInteger(SYNC_STATE_KEY, (Int32)SyncState.Success);
		}
		else
		{
			MainAnimator.SetInteger(SYNC_STATE_KEY, (Int32)SyncState.Fail);
		}
	}
}
