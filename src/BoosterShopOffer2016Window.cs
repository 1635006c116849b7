/*
 * Booster shop offer window that shows a countdown to the offer's auto-disable time and closes
 * when it ends. It also handles purchases from its package buttons. A press spends coins and shows
 * a reward window when the player has enough; otherwise it opens the bank.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoosterShopOffer2016Window : BaseOfferWindow
{
	[SerializeField]
	private TextMeshController _timerText;
	[SerializeField]
	private BonusPackageButton[] _buttons;
	private float _timer;

	public override void Init (BaseOfferWindowInitData data, Action callback)
	{
		base.Init (data, callback);
	}

	void Start ()
	{
		RefreshTimer ();
	}

	void Update ()
	{
		// Accumulates frame time and refreshes the timer about once a second.
		if (_timer < 1) {
			_timer += Time.deltaTime;
		} else {
			RefreshTimer ();
			_timer = 0;
		}
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		// Handlers are added on enable and removed on disable, so a disabled window ignores button
		// presses.
		foreach (var v in _buttons) {
			v.OnButtonPressed+=OnButtonPressed;
		}
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		foreach (var v in _buttons) {
			v.OnButtonPressed-=OnButtonPressed;
		}
	}
		
	private void OnButtonPressed(BonusPackageButton obj) {

		string type = obj.GetPackageType().ToString();

		OfferData data = OfferUserDataHolder.GetOfferDataForPurchaseName (type);
		int price = data.GetCoinsForItemName (type);
		if (UserDataHolder.CheckCoins(price))
		{
			
			UserDataHolder.BuyBonusPackageOffer(obj.GetPackageType());
			Dictionary<BonusTypes, int> boosters = data.GetBoostersForItemName(type);
			var rewards = new List<RewardNodeItem>();
			foreach (var v in boosters) {
				// The cast applies before the addition, so each booster type maps to the reward
				// type one value above it.
				rewards.Add(new RewardNodeItem() { Quantity = v.Value, Type = (RewardType)v.Key+1});
			}
			
			_windowsController.ShowWindow<RewardWindow>(WindowType.Reward).Initialze (rewards);
			
			OnWindowClose ();
			FireOnWindowDestroyEvent ();
		}
		else
		{
			// Sets offer items as the transaction reason before the bank opens.
			AnalyticsSender.Reason = TransactionReason.OfferItems;
			_windowsController.ShowWindow(WindowType.Bank); 
		}
	}

	private void RefreshTimer ()
	{
		TimeSpan ts = OfferUserDataHolder.GetAutoDisableTimerToEnd ("BoosterShopOffer2016");
		if (ts.TotalSeconds > 0) {
			_timerText.Text = TimerHelper.FormatTimer (ts);
			_timerText.ChangeFont (LangManager.GetCurrentFont ());
			_timerText.Commit();
		} else {
			tk2dOnCloseButtonPressed(_closeButton);
		}
	}
}
