/*
 * Shows the autumn invite offer. The share mode from the invite base class selects one of several
 * layouts, and that layout gets its price, coin amount and countdown filled in. The window closes
 * itself when the offer's auto-disable timer runs out. Init picks the background sprite by
 * language. When the social friend window finishes, the base class records a share, then this
 * class sends an analytics event whose category depends on the social network. A coroutine started
 * from RefreshLayout refreshes the timer text once a second.
 */
using UnityEngine;
using System.Collections;
using System;

public class Autumn2016OfferWindow : InviteOfferWindow
{
	#region serialize fields
	[SerializeField]
	private GameObject[] _layouts;
	[SerializeField]
	private TextMeshController[] _priceTextMesh;
	[SerializeField]
	private TextMeshController[] _timer;
	#endregion

	[SerializeField]
	private tk2dSprite _background;

	[SerializeField]
	private TextMeshController[] _coins;

	#region public methods
	public override void Init (BaseOfferWindowInitData data, System.Action callback = null)
	{
		base.Init (data, callback);

		_background.SetSprite(LangManager.CurrentLanguage == LangType.RU?"Back_rus":"Back_eng");
	}
	#endregion

	#region protected methods
	protected override void RefreshLayout ()
	{
		// _mode is cast to an index that selects the layout and the matching entries of the price,
		// coin, purchase-item and PurchaseInfo arrays, so all of them must be ordered like
		// InviteOfferWindowMode.
		int currentIndex = (int)_mode;
		for (int i =0;i<_layouts.Length;i++) {
			_layouts[i].SetActive(i==currentIndex);
		}

		string price = _paymentController.GetPriceForPackage(_itemToPurchase[currentIndex]);
		_priceTextMesh[currentIndex].SetText(price);

		int coins = OfferUserDataHolder.GetOfferData (_data.OfferId).PurchaseInfo[currentIndex].Coins;
		_coins[currentIndex].SetText (coins.ToString ());



		UpdateTimer ();
		StartCoroutine (TimerCoroutine ());
	}

	protected override SelectFriendData GetSelectData ()
	{
		SelectFriendData answer = base.GetSelectData ();
		answer.Message = LangManager.GetText (LangElement.Summer2016OfferInviteText);
		return answer;
	}
	#endregion

	#region event handlers
	protected override void OnFriendsWindowFinished (FriendWindowData data, bool success)
	{
		base.OnFriendsWindowFinished (data, success);
		switch (_socialWorker.GetCurrentType()) {
		case SocialNetworkType.Facebook:
				case SocialNetworkType.VK:
			SendAnalyticsForVkAndFb(data.Count);
			break;
		case SocialNetworkType.OK:
			SendAnalyticsForOk();
			break;
		}
	}
	#endregion

	private void SendAnalyticsForVkAndFb(int count)
	{
		AnalyticsEvent evt = new AnalyticsEvent();
		evt.event_id = "8.10";
		evt.event_name = "autumn has come";
		evt.event_category = "invitation";
		evt.event_label = "get coins";
		// The viral id is read and then increased, so each invite event carries its own sequence
		// number.
		evt.event_count = AppController.GetInstance().AnalyticsSender.GetViralId();
		AppController.GetInstance().AnalyticsSender.IncreaseViralId();
		evt.value3 = count;
		evt.screen = _socialWorker.GetCurrentSocialPrefix();

		AppController.GetInstance().AnalyticsSender.SendEvent(evt);
	}
	private void SendAnalyticsForOk()
	{
		AnalyticsEvent evt = new AnalyticsEvent();
// The OK path is logged as a wall post and, unlike the invite path, sends no friend count.
evt.event_id = "8.11";
		evt.event_name = "autumn has come";
		evt.event_category = "wall post";
		evt.event_label = "get coins";
		evt.event_count = AppController.GetInstance().AnalyticsSender.GetViralId();
		AppController.GetInstance().AnalyticsSender.IncreaseViralId();
		evt.screen = _socialWorker.GetCurrentSocialPrefix();
		
		AppController.GetInstance().AnalyticsSender.SendEvent(evt);
	}

	private IEnumerator TimerCoroutine ()
	{
		while (true) {
			UpdateTimer();
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private void UpdateTimer ()
	{
		TimeSpan ts = OfferUserDataHolder.GetAutoDisableTimerToEnd (_data.OfferId);
		TextMeshController textMeshController = _timer [(int)_mode];
		// A remaining time at or below zero closes the window through the same handler as the
		// close button.
		if (ts.TotalSeconds > 0) {
			textMeshController.Text = string.Format(LangManager.GetText (LangElement.Autumn2016OfferWindowTimer), TimerHelper.FormatTimer (ts));
			textMeshController.ChangeFont(LangManager.GetCurrentFont ());
			textMeshController.Commit ();
		} else {
			tk2dOnCloseButtonPressed (_closeButton);
		}
	}
}
