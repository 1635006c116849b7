/*
 * Offer window that asks the player to share or invite through the current social network,
 * switching between a not-shared and a shared layout. A share press starts a progress indication
 * and opens the friend window. If that succeeds, the offer is recorded as shared; then the
 * indication's finished animation recomputes the mode and redraws the layout. Subclasses supply
 * the layout through RefreshLayout and may change the friend-window data.
 */
using UnityEngine;
using System;

public class InviteOfferWindow : PaymentOfferWindow
{
	#region serialize fields
	[SerializeField]
	protected BaseAsyncIndication _indication;
	[SerializeField]
	protected tk2dUIItem _shareButton;
	#endregion

	#region fields
	protected InviteOfferWindowMode _mode;
	protected SocialWorker _socialWorker;
	private FriendWindowData _friendData;
	#endregion

	#region monobehaviour methods
	protected virtual void Start ()
	{
		// The payment controller is set before RefreshLayout, which subclasses use to read prices.
		// The mode is computed first because the layout is picked by it.
		_paymentController = AppController.GetInstance ().PaymentController;
		CalculateMode ();
		RefreshLayout ();
		SendViewStoreData (_itemToPurchase[0]);
		AuthWindowAnalyticsController.SetAuthWindowSource (AuthWindowSource.SpecialOffer);
	}
	#endregion

	#region protected methods
	protected virtual void RefreshLayout ()
	{

	}
	#endregion

	#region overrided methods
	protected override void OnEnable ()
	{
		// The social worker is looked up before its event is subscribed. OnEnable runs before
		// Start, so CalculateMode can use it too.
		FindSocialWorker ();
		base.OnEnable ();
		_indication.OnAnimationFinished += OnIndicationAnimationFinished;
		_shareButton.OnClickUIItem += OnShareButtonPressed;
		_socialWorker.FriendWindowFinished += OnFriendsWindowFinished;
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		_indication.OnAnimationFinished -= OnIndicationAnimationFinished;
		_shareButton.OnClickUIItem -= OnShareButtonPressed;
		_socialWorker.FriendWindowFinished -= OnFriendsWindowFinished;
	}
	#endregion
	
	#region event handlers
	protected virtual void OnFriendsWindowFinished (FriendWindowData data, bool success)
	{
		if (success) {
			OfferUserDataHolder.ReportOfferShared(_data.OfferId);
		}
		
		_indication.ReportOperationEnd (success);
	}
	
	private void OnIndicationAnimationFinished (bool success)
	{
		CalculateMode ();
		RefreshLayout ();
	}

	#endregion
	#region private methods

	protected virtual void CalculateMode ()
	{
		OfferData data = _data.OfferData as OfferData;
		// Stays NotShared unless the player has logged in to the social network before and the
		// offer is recorded as shared.
		_mode = InviteOfferWindowMode.NotShared;
		if (_socialWorker.WasLoginedBefore())
		{
			_mode = (OfferUserDataHolder.IsOfferShared(_data.OfferId) ? InviteOfferWindowMode.Shared : InviteOfferWindowMode.NotShared);
		}
	}

	protected void FindSocialWorker ()
	{
		if (_socialWorker == null) {
			_socialWorker = AppController.GetInstance ().SocialWorker;
		}
	}

	protected virtual void OnShareButtonPressed (tk2dUIItem obj)
	{
		MakeViralAction ();
	}
	
	private void MakeViralAction ()
	{
		_indication.ReportOperationStart ();
		string text = LangManager.GetText(GetElementForInviteMessage ());
		string link = "https://game.example/";
		string image = @"https://cdn.example/post/offer_share.png";
		_friendData = new FriendWindowData (text, link, image);
		_friendData.AdditionalData.Add (AdditionalPostDataType.AppTitle, LangManager.GetText(LangElement.OkPostTitle));
		_friendData.Data = GetSelectData();

		_socialWorker.ShowFriendWindow (_friendData, null);
	}

	protected virtual SelectFriendData GetSelectData ()
	{
		return new SelectFriendData (SelectFriend.WindowMode.Invite, SelectFriendSource.Unknown, null);
	}

	private LangElement GetElementForInviteMessage ()
	{
		if (LangManager.GetCurrentLanguage() == LangType.RU)
		{			
			// The int overload excludes the upper bound, so one of three Russian texts is picked
			// at random. Other languages get the English text.
			int type = UnityEngine.Random.Range(0,3);
			switch (type)
			{
			case 0:
				return LangElement.Autumn2016OfferInviteTextRus1;
			case 1:
				return LangElement.Autumn2016OfferInviteTextRus2;
			case 2:
				return LangElement.Autumn2016OfferInviteTextRus3;
			default:
				return LangElement.Autumn2016OfferInviteTextRus1;
			}
		}

		return LangElement.Autumn2016OfferInviteTextEng;
	}
	#endregion
}
