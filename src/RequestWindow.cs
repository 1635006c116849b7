/*
 * Shows a grid of friends, lets the player tick some or all of them, and sends one social request
 * to the ticked ones asking for lives, moves or time. Init builds one FriendRequestNode per
 * profile and sets the header for the reason. Node toggles and the master checkbox keep each other
 * in sync. The main button collects the ticked ids into an InviteData kept in _inviteData, and the
 * social worker's finished event is matched against that same reference before the reward is
 * granted and analytics are sent. CloseWindow passes false to the callback on cancel or an empty
 * selection, and true once the share indication ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RequestWindow : BaseWindow, IShareReciever
{
	[SerializeField]
	private GameObject nodePrefab;

	[SerializeField]
	private Transform contentParent;

	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;

	private FriendRequestNode[] _nodes;

	[SerializeField]
	private tk2dUIItem mainButton;

	[SerializeField]
	private tk2dUIToggleButton mainCheckbox;

	[SerializeField]
	private tk2dUIItem closeButton;

	private Action<bool> _callback;

	private SocialWorker _socialWorker;

	[SerializeField]
	private ShareIndication shareIndication;

	private InviteData _inviteData;

	private RequestWindowReason _reason;

	[SerializeField]
	private GUILocalizedText headerText;

	/// <summary>
	/// Position of node 0 inside contentParent; verticalDelta steps down a column and
	/// horizontalDelta steps to the next column.
	/// </summary>
	[SerializeField]
	private Vector3 offest = new Vector3(-200f, 60f, 0f);

	[SerializeField]
	private Vector3 verticalDelta = new Vector3(0f, -42f, 0f);

	[SerializeField]
	private Vector3 horizontalDelta = new Vector3(200f, 0f, 0f);

	public void Init(List<SocialProfile> appFriends, Action<bool> callback, RequestWindowReason reason)
	{
		// The checkbox and main-button handlers iterate _nodes without a null check, so Init must
		// run before they fire.
		_nodes = new FriendRequestNode[appFriends.Count];
		for (int i = 0; i < _nodes.Length; i++)
		{
			_nodes[i] = GenerateNode(i, appFriends[i]);
			_nodes[i].OnTogglePressed += Node_OnTogglePressed;
		}
		_callback = callback;
		shareIndication.Init(this);
		_reason = reason;
		// A reason not listed here keeps whatever element headerText already has.
		switch (reason)
		{
		case RequestWindowReason.Lives:
			headerText.Element = LangElement.RequestWindowHeader;
			break;
		case RequestWindowReason.Moves:
			headerText.Element = LangElement.RequestWindowHeaderMoves;
			break;
		case RequestWindowReason.Time:
			headerText.Element = LangElement.RequestWindowHeaderTime;
			break;
		}
		headerText.UpdateText();
	}

	private void FindSocialWorker()
	{
		if (_socialWorker == null)
		{
			_socialWorker = AppController.GetInstance().SocialWorker;
		}
	}

	private FriendRequestNode GenerateNode(int index, SocialProfile profile)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(nodePrefab);
		Transform component = gameObject.GetComponent<Transform>();
		component.parent = contentParent;
		component.localPosition = offest;
		// Nodes fill columns of three from top to bottom, then move right. With the default
		// vectors, index 4 gives row 1 and column 1, so localPosition = (-200,60,0) + (0,-42,0) +
		// (200,0,0) = (0,18,0).
		int row = index % 3;
		int column = index / 3;
		component.localPosition += verticalDelta * row + horizontalDelta * column;
		// Each call overwrites ContentLength, so after Init it reflects the last node's column: 7
		// friends end in column 2, which gives 400.
		scrollableArea.ContentLength = horizontalDelta.x * (float)column;
		FriendRequestNode component2 = gameObject.GetComponent<FriendRequestNode>();
		component2.Init(profile);
		return component2;
	}

	private void OnEnable()
	{
		// The worker is looked up before subscribing because OnDisable later unsubscribes through
		// the same cached reference.
		FindSocialWorker();
		mainCheckbox.uiItem.OnClickUIItem += mainCheckbox_OnButtonPressed;
		mainButton.OnClickUIItem += mainButton_OnClickUIItem;
		_socialWorker.OnFriendsRequestFinished += _socialWorker_OnFriendsRequestFinished;
		closeButton.OnClickUIItem += closeButton_OnClickUIItem;
		if (_nodes != null)
		{
			FriendRequestNode[] nodes = _nodes;
			foreach (FriendRequestNode friendRequestNode in nodes)
			{
				friendRequestNode.OnTogglePressed += Node_OnTogglePressed;
			}
		}
	}

	private void OnDisable()
	{
		mainCheckbox.uiItem.OnClickUIItem -= mainCheckbox_OnButtonPressed;
		mainButton.OnClickUIItem -= mainButton_OnClickUIItem;
		_socialWorker.OnFriendsRequestFinished -= _socialWorker_OnFriendsRequestFinished;
		closeButton.OnClickUIItem -= closeButton_OnClickUIItem;
		if (_nodes != null)
		{
			FriendRequestNode[] nodes = _nodes;
			foreach (FriendRequestNode friendRequestNode in nodes)
			{
				friendRequestNode.OnTogglePressed -= Node_OnTogglePressed;
			}
		}
	}

	/// <summary>
	/// The master checkbox is on only when every node is selected; turning any node off clears it
	/// without scanning.
	/// </summary>
	private void Node_OnTogglePressed(FriendRequestNode obj, bool isOn)
	{
		bool isOn2 = true;
		if (!isOn)
		{
			isOn2 = false;
		}
		else
		{
			FriendRequestNode[] nodes = _nodes;
			foreach (FriendRequestNode friendRequestNode in nodes)
			{
				if (!friendRequestNode.Selected)
				{
					isOn2 = false;
				}
			}
		}
		mainCheckbox.IsOn = isOn2;
	}

	private void _socialWorker_OnFriendsRequestFinished(bool requestSuccess, InviteData data)
	{
		// Results are matched by InviteData reference, so results for requests this window did not
		// send are ignored.
		if (_inviteData == data)
		{
			shareIndication.OnShareFinished(requestSuccess);
			if (requestSuccess)
			{
				// A Lives success records the request, marks free lives as used when the active
				// scene is the game scene, and restores a life. Any other reason, Moves or Time,
				// marks free moves as used.
				if (_reason == RequestWindowReason.Lives)
				{
					FreeLivesController.Instance.LiveRequested();
					if (SceneManager.GetActiveScene().name == "game")
					{
						FreeLivesController.Instance.IsFreeLivesUsedInThisGame = true;
					}
					UserDataHolder.RestoreLive();
				}
				else
				{
					FreeMovesController.Instance.IsFreeMovesUsedInThisGame = true;
				}
			}
			// Analytics are sent for both success and failure, with the number of invited friends.
			SendAnalytics(_inviteData.UserIds.Length);
		}
	}

	private void mainCheckbox_OnButtonPressed(tk2dUIItem obj)
	{
		FriendRequestNode[] nodes = _nodes;
		foreach (FriendRequestNode friendRequestNode in nodes)
		{
			friendRequestNode.Selected = mainCheckbox.IsOn;
		}
	}

	private void mainButton_OnClickUIItem(tk2dUIItem obj)
	{
		List<string> list = new List<string>();
		FriendRequestNode[] nodes = _nodes;
		foreach (FriendRequestNode friendRequestNode in nodes)
		{
			if (friendRequestNode.Selected)
			{
				list.Add(friendRequestNode.CurrentProfile.Uid);
			}
		}
		// With nothing ticked, the button only closes the window with false, and no request is
		// made.
		if (list.Count > 0)
		{
			Debug.Log("request, friends count: " + list.Count);
			string text = LangManager.GetText(LangElement.AppRequestText1);
			// Stored in _inviteData so the finished event can be recognised as this window's
			// request.
			_inviteData = new InviteData(text, "https://apps.facebook.com/YOUR_APP_NAMESPACE/");
			_inviteData.UserIds = list.ToArray();
			_socialWorker.Request(_inviteData);
			shareIndication.StartShare();
		}
		else
		{
			CloseWindow(false);
		}
	}

	private IEnumerator EmulateRequest(InviteData data, bool result)
	{
		yield return new WaitForSeconds(3f);
		_socialWorker_OnFriendsRequestFinished(result, data);
	}

	private void closeButton_OnClickUIItem(tk2dUIItem obj)
	{
		CloseWindow(false);
	}

	private void CloseWindow(bool result)
	{
		OnWindowClose();
		if (_callback != null)
		{
			_callback(result);
		}
	}

	/// <summary>
	/// Called by the share indication once it finishes; it always reports true to the callback.
	/// </summary>
	public void OnShareEnds()
	{
		CloseWindow(true);
	}

	public void SendAnalytics(int count)
	{
		AnalyticsSender analyticsSender = AppController.GetInstance().AnalyticsSender;
		AnalyticsEvent analyticsEvent = new AnalyticsEvent();
		analyticsEvent.event_name = "friend gift";
		analyticsEvent.event_id = "9.14";
		analyticsEvent.event_category = "notification";
		// A reason outside these three leaves event_label unset.
		switch (_reason)
		{
		case RequestWindowReason.Moves:
			analyticsEvent.event_label = "moves";
			break;
		case RequestWindowReason.Lives:
			analyticsEvent.event_label = "lives";
			break;
		case RequestWindowReason.Time:
			analyticsEvent.event_label = "time";
			break;
		}
		// Takes the current viral id and then advances it, so each sent event carries a distinct
		// count.
		analyticsEvent.event_count = analyticsSender.GetViralId();
		analyticsSender.IncreaseViralId();
		analyticsEvent.value3 = count;
		analyticsEvent.screen = "friend list";
		analyticsSender.SendEvent(analyticsEvent);
	}
}
