/*
 * Shows granted rewards on one of two panels. Exactly one reward uses the single panel, and any
 * other count, zero included, uses the multiple panel; the chosen panel is refreshed with the
 * whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardWindow : WindowWithClose
{
	[SerializeField]
	protected RewardPanel _singlePanel;

	[SerializeField]
	protected RewardPanel _multiplePanel;

	public virtual void Initialze(List<RewardNodeItem> rewards)
	{
		if (rewards.Count == 1)
		{
			_singlePanel.gameObject.SetActive(true);
			_multiplePanel.gameObject.SetActive(false);
			_singlePanel.RefreshPanel(rewards);
		}
		else
		{
			_singlePanel.gameObject.SetActive(false);
			_multiplePanel.gameObject.SetActive(true);
			_multiplePanel.RefreshPanel(rewards);
		}
	}
}
