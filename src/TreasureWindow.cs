/*
 * Shows a reward window. Initalize fills the reward panel, hides the share checkbox and sends a
 * start analytics event, and pressing take closes the window and raises the destroy event. While
 * enabled, the window listens for wall-post results and passes them to the async indication only
 * when they match the stored post data. A successful indication animation also closes the window.
 * PrepareTest sets a test mode flag and a success flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TreasureWindow : WindowWithClose, ITestWindow
{
	[SerializeField]
	private BaseAsyncIndication _indication;

	[SerializeField]
	private tk2dUIToggleButton _shareCheckbox;

	[SerializeField]
	private RewardPanel _panel;

	[SerializeField]
	private tk2dUIItem _takeButton;

	private SocialWorker _socialWorker;
	private PostWallData _postWallData;


	bool _testMode;
	bool _testSuccess;
	
	
	public void Initalize(List<RewardNodeItem> rewards) {
		
		_panel.RefreshPanel(rewards);
		
		// Sharing is off, so the checkbox is both hidden and unchecked.
		bool avaliableForShare = false;
		_shareCheckbox.gameObject.SetActive(avaliableForShare);
		_shareCheckbox.IsOn = avaliableForShare;

		SendStartData();
	}

	void FindSocialWorker()
	{
		if(_socialWorker == null)
		{
			_socialWorker = AppController.GetInstance().SocialWorker;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The social worker is looked up before subscribing, because _socialWorker is needed for
		// the next line.
		FindSocialWorker();
		_socialWorker.OnPostFinished += new System.Action<bool, PostWallData>(OnShareFinished);
		_takeButton.OnClickUIItem += new System.Action<tk2dUIItem>(OnTakeButtonPressed);
		_indication.OnAnimationFinished += OnIndicationAnimationFinished;
		
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Removing a new delegate instance works because delegates compare equal when their target
		// and method match.
		_socialWorker.OnPostFinished -= new System.Action<bool, PostWallData>(OnShareFinished);
		_takeButton.OnClickUIItem -= new System.Action<tk2dUIItem>(OnTakeButtonPressed);
		_indication.OnAnimationFinished -= OnIndicationAnimationFinished;
	}

	void OnIndicationAnimationFinished(bool success)
	{
		if(success){
			CloseWithEvent();
		}
	}

	void OnTakeButtonPressed(tk2dUIItem obj)
	{
		TryShareAndCloseWindow();
	}

	void TryShareAndCloseWindow()
	{
		CloseWithEvent();
	}
	

	void OnShareFinished(bool result, PostWallData data)
	{
		// Results are dropped while no post data is stored and when they belong to some other
		// post.
		if (_postWallData != null && data == _postWallData){
			_indication.ReportOperationEnd(result);
		}
	}
	
	#region test

	public void PrepareTest(params object[] data)
	{
		// Expects at least two boxed bools. A shorter array throws IndexOutOfRangeException, and
		// any other type throws InvalidCastException.
		_testMode = (bool)data[0];
		_testSuccess = (bool)data[1];
	}

	IEnumerator TestShare()
	{
		yield return new WaitForSeconds(1f);
		OnShareFinished(_testSuccess, _postWallData);
	}

	#endregion
	#region analytics
	void SendStartData()
	{
		AppController app = AppController.GetInstance();
		AnalyticsEvent evnt = new AnalyticsEvent();

		evnt.event_name = "bag with coins";
		evnt.event_category = "app gift";
		evnt.event_label = "get coins";
		evnt.screen = "bag with coins";
		evnt.event_id = "7.5";
		// The coin amount is the bonus reward for the app's current level.
		evnt.coin_operations = UserDataHolder.GetBonusLevelRevard(app.currentLevel);
		evnt.value5 = 120;
		app.AnalyticsSender.SendEvent(evnt);

		
	}

	void SendShareData()
	{
		AppController app = AppController.GetInstance();
		AnalyticsEvent evnt = new AnalyticsEvent();
		evnt.event_name = "bag with coins";
		evnt.event_category = "wall post";
		evnt.screen = "bag with coins";
		evnt.event_id = "7.6";
		evnt.value5 = 120;
		evnt.value2 = UserDataHolder.GetBonusLevelRevard(AppController.GetInstance().currentLevel);
		// The current viral id is recorded and then incremented for the next share event.
		evnt.event_count = app.AnalyticsSender.GetViralId();
		app.AnalyticsSender.IncreaseViralId();
		app.AnalyticsSender.SendEvent(evnt);
	}
	#endregion
}
