/*
 * Announces a newly gained sea friend, shows its sprite for the current season and level, and can
 * post the achievement to the player's social wall. Init hides and clears the share checkbox when
 * the device is offline or not logged in, sets up the share indication and sends a view event. The
 * take button closes the window and, with the checkbox on, builds a PostWallData, posts it and
 * sends a share event. The cancel and close buttons only close. OnPostFinished matches the result
 * to that PostWallData and forwards it to the indication.
 */
using System;
using System.Collections;
using UnityEngine;

public class SaveFriendWindow : BaseInfoWindow, IShareReciever
{
	private Action _callback;

	public tk2dUIToggleButton CheckBox;

	public tk2dSprite FishSprite;

	private PostWallData _postWallData;

	public tk2dUIItem CancelButton;

	private SocialWorker _socialWorker;

	public ShareIndication Indication;

	public TextWithSpriteFormatter textWithSpriteFormatter;

	public tk2dUIItem TakeButton;

	public void Init(Action callback)
	{
		_callback = callback;
		SocialWorker socialWorker = AppController.GetInstance().SocialWorker;
		// Forcing IsOn to false matters because OnButtonClosePressed posts only when the checkbox
		// is on.
		if (Application.internetReachability == NetworkReachability.NotReachable || !socialWorker.IsLogined())
		{
			CheckBox.IsOn = false;
			CheckBox.gameObject.SetActive(false);
		}
		int currentLevel = AppController.GetInstance().currentLevel;
		int currentSeason = AppController.GetInstance().currentSeason;
		FishSprite.SetSprite(SeafriendType.GetSeafriendId(currentSeason, currentLevel));
		Indication.Init(this);
		SendViewData();
	}

	private void SendViewData()
	{
		AnalyticsSender analyticsSender = AppController.GetAnalyticsSender();
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_id = "7.12";
		analyticsEvent.event_name = "achievements";
		analyticsEvent.event_category = "screen view";
		// The stored season index is reported one higher.
		analyticsEvent.value4 = AppController.GetInstance().currentSeason + 1;
		analyticsEvent.screen = "new achievement";
		analyticsEvent.event_value = UserDataHolder.GetSeafriendsCount();
		analyticsSender.SendEvent(analyticsEvent);
	}

	protected override void OnButtonClosePressed(tk2dUIItem obj)
	{
		// The window is closed and its callback run before the post is sent, so the post result
		// may arrive after the window is gone.
		CloseWindow();
		if (CheckBox.IsOn)
		{
			SocialWorker socialWorker = AppController.GetInstance().SocialWorker;
			if (socialWorker != null && socialWorker.IsLogined())
			{
				// Keeps a single subscription so the result still arrives after the window is
				// disabled; it guards on the data reference.
				socialWorker.OnPostFinished -= OnPostFinished;
				socialWorker.OnPostFinished += OnPostFinished;
				_postWallData = new PostWallData();
				int totalStars = UserDataHolder.GetStarsForSeason(AppController.GetInstance().currentSeason);
				string text = LangManager.GetText(LangElement.FbPostText4);
				string format = LangManager.GetText(LangElement.FbPostText5);
				// One star or fewer uses the FbPostText5 format, and more stars use FbPostText4.
				// For example, 1 star picks FbPostText5 and 3 stars pick FbPostText4; both are
				// formatted with totalStars.
				text = ((totalStars <= 1) ? string.Format(format, totalStars) : string.Format(text, totalStars));
				_postWallData.Description = text;
				_postWallData.Title = LangManager.GetText(LangElement.FbPostText6);
				_postWallData.Url = "http://game-site.example/";
				int residentId = ResidentType.GetResidentId(AppController.GetInstance().currentSeason, AppController.GetInstance().currentLevel);
				_postWallData.ImageUrl = ResidentType.GetResidentShareImageUrl(residentId);
				_postWallData.NetworkType = socialWorker.GetCurrentType();
				socialWorker.PostWall(_postWallData);
				Indication.StartShare();
				SendShareData();
			}
		}
	}

	private void SendShareData()
	{
		AppController instance = AppController.GetInstance();
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_name = "achievements";
		analyticsEvent.event_category = "wall post";
		analyticsEvent.screen = "new achievement";
		analyticsEvent.event_id = "7.13";
		// Reads the viral id and then advances it, so the next viral event gets a new one.
		analyticsEvent.event_count = instance.AnalyticsSender.GetViralId();
		analyticsEvent.value4 = instance.currentSeason + 1;
		analyticsEvent.event_value = UserDataHolder.GetSeafriendsCount();
		instance.AnalyticsSender.IncreaseViralId();
		instance.AnalyticsSender.SendEvent(analyticsEvent);
	}

	private IEnumerator WaitAndLoad()
	{
		yield return new WaitForSeconds(3f);
		Indication.OnShareFinished(false);
	}

	private void CloseWindow()
	{
		// The callback runs before OnWindowClose.
		if (_callback != null)
		{
			_callback();
		}
		OnWindowClose();
	}

	protected void Start()
	{
		textWithSpriteFormatter.FormatText();
	}

	protected override void OnEnable()
	{
		FindSocialWorker();
		_socialWorker.OnPostFinished += OnPostFinished;
		CancelButton.OnClickUIItem += OnCancelButtonPressed;
		// Only the take button goes through the posting path; the cancel and close buttons just
		// close.
		TakeButton.OnClickUIItem += OnButtonClosePressed;
		CloseButton.OnClickUIItem += OnCancelButtonPressed;
	}

	protected override void OnDisable()
	{
		_socialWorker.OnPostFinished -= OnPostFinished;
		CancelButton.OnClickUIItem -= OnCancelButtonPressed;
		TakeButton.OnClickUIItem -= OnButtonClosePressed;
		CloseButton.OnClickUIItem -= OnCancelButtonPressed;
	}

	private void OnPostFinished(bool result, PostWallData data)
	{
		if (_postWallData != null && data == _postWallData)
		{
			// If the handler was re-attached after the window closed, OnDisable will not remove
			// it, so it detaches itself here once its own result arrives.
			if (!_isActive)
			{
				_socialWorker.OnPostFinished -= OnPostFinished;
			}
			Indication.OnShareFinished(result);
		}
	}

	private void OnSuccessAnimationFinished()
	{
		CloseWindow();
	}

	private void FindSocialWorker()
	{
		if (_socialWorker == null)
		{
			_socialWorker = AppController.GetInstance().SocialWorker;
		}
	}

	private void OnCancelButtonPressed(tk2dUIItem button)
	{
		CloseWindow();
	}

	public void OnShareEnds()
	{
		CloseWindow();
	}
}
