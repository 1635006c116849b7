/*
 * Window for restoring lives by spending coins, by asking friends through the social worker, or
 * with a paid unlimited option. Init records why the window opened, computes a layout state from
 * the current lives unless a test has fixed it, applies the matching layout variant and logs a
 * view event. A successful friend request or coin restore adds lives and closes the window; too
 * few coins opens the bank instead. The analytics events use a time value of 1800 minus the
 * UserDataHolder timer.
 */
using System.Text;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One layout per window state, chosen by the state's integer value: State holds an on or off flag
/// for each entry of _layoutObjects, and BackgroundLength holds the background height.
/// </summary>
[System.Serializable]
public class BuyLivesLayoutVariant
{
	public bool[] State;
	public float BackgroundLength;
}

public class BuyLivesWindow : WindowWithClose, ITestWindow
{
	[SerializeField]
	private tk2dUIItem _restoreButton;
	[SerializeField]
	private tk2dUIItem _askButton;

	[SerializeField]
	private tk2dSlicedSprite _background;
	[SerializeField]
	private GameObject[] _layoutObjects;
	/// <summary>
	/// _variants must be in the same order as the BuyLivesWindowState values, and each State array
	/// must be at least as long as _layoutObjects.
	/// </summary>
	[SerializeField]
	private BuyLivesLayoutVariant[] _variants;

	[SerializeField]
	private UIStateController _stateController;

	private BuyLivesWindowState _state;
	private BuyLivesReason _reason;

	private SocialWorker _socialWorker;
	/// <summary>
	/// The request this window started; friend-window results for any other request are ignored.
	/// </summary>
	private FriendWindowData _friendWindowData;

	/// <summary>
	/// Set by PrepareTest so Init keeps the test state instead of computing one.
	/// </summary>
	private bool _test;

	#region Init

	public void Init(BuyLivesReason reason)
	{
		_reason = reason;
		if (!_test)
		{
		    _state = CalculateState();
		}
		ApplyLayout();
        SendViewAnalytics(reason);
	}

    public void ApplyLayout()
	{
		int index = (int)_state;

		//Set background position and size
		float x = _background.dimensions.x;
		// The width is kept and only the height changes. The sprite is moved up by half its
		// height; for example, a length of 400 places it at y 200, z -1.
		_background.dimensions = new Vector2(x, _variants[index].BackgroundLength);
		_background.transform.localPosition = new Vector3(0f, _variants[index].BackgroundLength / 2f, -1f);

		//Apply active objects
		for (int i = 0, todo = _layoutObjects.Length; i < todo; i++)
		{
			_layoutObjects[i].gameObject.SetActive(_variants[index].State[i]);
		}

		// A full lives count makes the state controller inactive; every other state makes it
		// active.
		if (_state == BuyLivesWindowState.Full)
		{
			_stateController.State = UIElementState.Inactive;
		}
		else
		{
			_stateController.State = UIElementState.Active;
		}
	}

	private BuyLivesWindowState CalculateState()
	{
		int lives = UserDataHolder.GetLives();
		// Exactly 5 lives gives Full; any other count gives AskUnavaliable.
		if (lives == 5)
		{
			return BuyLivesWindowState.Full;
		} 

		bool restoreAvaliable = FreeLivesController.Instance.IsFreeLivesAvailable;
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game")
		{
			restoreAvaliable &= !FreeLivesController.Instance.IsFreeLivesUsedInThisGame;
		}

		return BuyLivesWindowState.AskUnavaliable;
	}
	#endregion

	#region Events

	protected override void OnEnable()
	{
		// The social worker is fetched before subscribing to its event, and OnDisable relies on it
		// having been set here.
		FindSocialWorker ();
		base.OnEnable();
		_restoreButton.OnClickUIItem += OnRestoreButtonPressed;
		_askButton.OnClickUIItem += OnAskButtonPressed;
		_socialWorker.FriendWindowFinished += OnFriendWindowFinished;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_restoreButton.OnClickUIItem -= OnRestoreButtonPressed;
		_askButton.OnClickUIItem -= OnAskButtonPressed;
		_socialWorker.FriendWindowFinished -= OnFriendWindowFinished;
	}

	private void OnFriendWindowFinished(FriendWindowData data, bool success)
	{
		// Reacts only to a successful finish of the request created in OnAskButtonPressed,
		// compared by reference.
		if (_friendWindowData != null && _friendWindowData == data && success)
		{
            //Request.
            FreeLivesController.Instance.LiveRequested();

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game")
            {
                FreeLivesController.Instance.IsFreeLivesUsedInThisGame = true;
            }

			// One life is restored, then the window closes before the restore analytics are sent.
			UserDataHolder.RestoreLive();
			CloseWithEvent ();
            SendFriendRestore(data);
		}

	}

    private void OnUnlimitedButtonPressed(tk2dUIItem obj)
    {
        OnWindowClose();
        SendUnlimitedAnalytics();
        AppController.GetInstance().PaymentController.PurchaseItem(PurchaseType.Unlimited);   
    }
	
	private void OnRestoreButtonPressed(tk2dUIItem obj)
	{
		// Nothing happens when lives are already full.
		if (_state != BuyLivesWindowState.Full)
		{
			// The 300-coin threshold matches the coin_operations value logged in
			// SendRestoreLivesAnalytics, and the event reports 5 lives restored.
			if (UserDataHolder.GetCoins() >= 300)
			{
                SendRestoreLivesAnalytics(5);
				UserDataHolder.RestoreLives();
				CloseWithEvent();
			}
			else
			{
				//show shop
				AnalyticsSender.Reason = TransactionReason.Lives;
				// The static transaction reason is set to Lives before the bank opens with the
				// attempts reason.
				BankWindow window = _windowsController.ShowWindow(WindowType.Bank) as BankWindow;
                window.SetReason(BankWindowReason.Attempts);
			}
		}
	}

	private void OnAskButtonPressed(tk2dUIItem obj)
	{
        // Records the auth window source as a lives request before the friend window opens.
        AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.RequestLives);
		SelectFriendData data = new SelectFriendData (SelectFriend.WindowMode.Lives, SelectFriendSource.Unknown);
		// The dummy data is kept so OnFriendWindowFinished can recognize its own result.
		_friendWindowData = FriendWindowData.GetDummy (data);
		_socialWorker.ShowFriendWindow (_friendWindowData);
	}

	private void FindSocialWorker()
	{
		if (_socialWorker == null)
		{
			_socialWorker = AppController.GetInstance ().SocialWorker;
		}
	}
	#endregion


    #region Test
    public void PrepareTest(params object[] data)
    {
        _test = true;
        // data[0] is unboxed as int before conversion, so it must hold an int.
        _state = (BuyLivesWindowState)(int)data[0];
    }
	#endregion

	private int GetTimeToRestoreNextAttempt()
	{
		// Below 5 lives this returns 1800 minus the timer, rounded; for example, a timer of 600.4
		// gives 1199.6, which rounds to 1200. At 5 or more lives it returns 0.
		if (UserDataHolder.GetLives() < 5)
		{
			return Mathf.RoundToInt(1800f - UserDataHolder.GetTimer());
		}

		return 0;
	}

	private void SendViewAnalytics(BuyLivesReason reason)
	{
		// Each reason sends one view event with its own label.
		switch (reason)
		{
			case BuyLivesReason.Store:
				//5.1
				SendOpenStoreClickPlusData();
				break;
			case BuyLivesReason.Retry:
				//5.2
				SendBlockReplayData();
				break;
			case BuyLivesReason.Map:
				//5.3
				SendBlockMapData();
				break;
		}
	}

    private void SendFriendRestore(FriendWindowData data)
    {
        AnalyticsEvent analyticsEvent = new AnalyticsEvent();

        AnalyticsSender sender = AppController.GetAnalyticsSender();

        // Wall posts log event 5.7 only; notifications log 5.5 plus the request count and the
        // app-friend count.
        if (data.IsPostWall)
        {
            //5.7
            analyticsEvent.event_id = "5.7";
            analyticsEvent.event_category = "wall post";
        }
        else
        {
            //5.5
            analyticsEvent.event_id = "5.5";
            analyticsEvent.event_category = "notification";
            analyticsEvent.value3 = data.Count;
            analyticsEvent.value5 = _socialWorker.GetAppFriendsCount();
        }

        analyticsEvent.event_name = "restore attempt";
        analyticsEvent.value4 = _socialWorker.GetTotalFriendsCount();
        StringBuilder sb = new StringBuilder();
        sb.Append("ask friend - ");
        // For example, a window opened from the map gives the label "ask friend - block start from
        // map".
        sb.Append(GetEventLabelWithReason());
        analyticsEvent.event_label = sb.ToString();
        // The viral id is read before it is incremented, so each restore event gets its own id.
        analyticsEvent.event_count = sender.GetViralId();
        sender.IncreaseViralId();
		float timeResult = 1800f - UserDataHolder.GetTimer();
		// Casting truncates, so 1199.6 gives 1199 here, unlike the rounding in
		// GetTimeToRestoreNextAttempt.
		analyticsEvent.value2 = (int)timeResult;
        analyticsEvent.screen = "attempt store";
        sender.SendEvent(analyticsEvent);
    }

    private void SendRestoreLivesAnalytics(int livesRestored)
    {
        AppController app = AppController.GetInstance();
        // No event is sent during bonus levels.
        if (app.currentLevelVersion == LevelType.Bonus) return;

        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "restore attempt";
        analyticsEvent.event_category = "purchase";
        analyticsEvent.screen = "attempt store";
        analyticsEvent.event_value = livesRestored;

        analyticsEvent.event_id = "5.4";

        // Every listed reason sets the static transaction reason to Lives; only the label differs.
        switch (_reason)
        {
            case BuyLivesReason.Store:
                analyticsEvent.event_label = "buy attempts - open store click";
                AnalyticsSender.Reason = TransactionReason.Lives;
                break;
            case BuyLivesReason.Retry:
                analyticsEvent.event_label = "buy attempts - block retry level";
                AnalyticsSender.Reason = TransactionReason.Lives;
                break;
            case BuyLivesReason.Map:
                analyticsEvent.event_label = "buy attempts - block start from map";
                AnalyticsSender.Reason = TransactionReason.Lives;
                break;
        }

        Debug.Log(AnalyticsSender.Reason);

		float timeResult = 1800f - UserDataHolder.GetTimer();
		analyticsEvent.value2 = (int)timeResult;

		analyticsEvent.event_count = app.AnalyticsSender.GetInnerTransactionId ();
		app.AnalyticsSender.IncreaseInnerTransactionId ();
		// Fixed at 300, the same amount checked in OnRestoreButtonPressed.
		analyticsEvent.coin_operations = 300;
		app.AnalyticsSender.SendEvent (analyticsEvent);
    }

    private void SendUnlimitedAnalytics()
    {
        AppController app = AppController.GetInstance();

        AnalyticsEvent analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "click buy";
        analyticsEvent.event_category = "transaction";
        analyticsEvent.screen = "attempt store";

        analyticsEvent.event_id = "6.7";
        // Each reason sets its own Unlimited transaction reason along with the label.
        switch (_reason)
        {
            case BuyLivesReason.Map:
                analyticsEvent.event_label = "get attempts unlim - block start from map";
                AnalyticsSender.Reason = TransactionReason.UnlimitedMap;
                break;
            case BuyLivesReason.Retry:
                analyticsEvent.event_label = "get attempts unlim - block retry level";
                AnalyticsSender.Reason = TransactionReason.UnlimitedRetry;
                break;
            case BuyLivesReason.Store:
                analyticsEvent.event_label = "get attempts unlim - open store click";
                AnalyticsSender.Reason = TransactionReason.UnlimitedStore;
                break;
        }

        // The default price is multiplied by 100 and truncated; for example, 1.5 gives 150.
        analyticsEvent.event_value = (int)(app.PaymentController.GetDefaultPrice(PurchaseType.Unlimited) * 100);

		float timeResult = 1800f - UserDataHolder.GetTimer();
		analyticsEvent.value2 = (int)timeResult;
        analyticsEvent.value3 = 3;
        app.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendBlockReplayData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view attempt store";
        data.event_category = "screen view";
        data.event_label = "block retry level";
        data.event_id = "5.2";
        data.screen = "attempt store";
        // value2 is the time from GetTimeToRestoreNextAttempt, which is 0 at full lives.
        data.value2 = GetTimeToRestoreNextAttempt();
        sender.SendEvent(data);
    }

    private void SendBlockMapData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view attempt store";
        data.event_category = "screen view";
        data.event_label = "block start from map";
        data.event_id = "5.3";
        data.value2 = GetTimeToRestoreNextAttempt();
        data.screen = "attempt store";
        sender.SendEvent(data);
    }

    private void SendOpenStoreClickPlusData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view attempt store";
        data.event_category = "screen view";
        data.event_label = "open store click";
        data.event_id = "5.1";
        data.value2 = GetTimeToRestoreNextAttempt();
        data.screen = "attempt store";
        sender.SendEvent(data);
    }

    private string GetEventLabelWithReason()
    {
        switch (_reason)
        {
            case BuyLivesReason.Store:
                return "open store click";
            case BuyLivesReason.Map:
                return "block start from map";
            case BuyLivesReason.Retry:
                return "block retry level";
        }
        // An unlisted reason gives an empty label.
        return string.Empty;
    }
}
