/*
 * Shows a searchable, name-sorted list of social friends and sends either an invite or a request
 * to the chosen ones, then reports the outcome to listeners through OnSelectWindowFinished. Init
 * picks a list area by network type, fills the shared person list and sends a show event. Two
 * paths start a send. The main button sends every selected person behind a progress indication. A
 * single-area item button sends one person at once and shows per-row progress. Both paths finish
 * in OnViralFinished, which matches the reply to the last InviteData by reference. Test mode
 * replaces the social calls with generated profiles and a timed fake reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using DG.Tweening;

public class SelectFriendWindow : WindowWithClose, ITestWindow {
	#region Event
	public event Action<SelectFriendWindowResult> OnSelectWindowFinished;
	#endregion

	#region Serializable Variables
	[SerializeField]
	private tk2dUIItem _mainButton;
	[SerializeField]
	private tk2dUIItem _checkboxButton;
	[SerializeField]
	private SelectFriend.ScrollableArea _singleArea;
	[SerializeField]
	private SelectFriend.ScrollableArea _doubleArea;
	[SerializeField]
	private GameObject _inviteBlock;
	[SerializeField]
	private SelectFriend.RequestBlock _requestBlock;
	[SerializeField]
	private TextMeshController _header;
	[SerializeField]
	private tk2dUITextInputCustom _textInput;
	[SerializeField]
	private TextMeshController _actionButtonText;
	[SerializeField]
	private BaseAsyncIndication _mainButtonAsyncIndication;
	#endregion

	#region Private Variables
	/// <summary>
	/// Set by Init from the network type: the double area for Facebook, the single area for VK and
	/// Lanmeza; other types leave it unset.
	/// </summary>
	private SelectFriend.ScrollableArea _currentArea;
	private SocialWorker _socialWorker;
	/// <summary>
	/// Built once from the first friend list loaded. Later refreshes reuse it, so its Invite flag
	/// and membership stay fixed for the window's lifetime.
	/// </summary>
	private List<SelectFriend.PersonDisplayData> _allPersons;
	private string _searchPattern;
	private SelectFriendData _data;
	private InviteData _inviteData;
	/// <summary>
	/// The person sent through an item button. A non-null value routes the reply to the per-row
	/// result display instead of the main-button path.
	/// </summary>
	private SelectFriend.PersonDisplayData _prevData;
	private SelectFriendWindowAnalytics _analytics;
	private SelectFriendWindowResult _result;
	/// <summary>
	/// The last search text applied to the area. RefreshWithSearch compares against it to skip
	/// rebuilds when the text has not changed.
	/// </summary>
	private string _prevPattern;

	// For test
	private bool _testMode;
	private SocialNetworkType _testType;
	private bool _testSuccessViral;
	#endregion

	#region MonoBehaviours
	// Use this for initialization
	void Start () {
		_textInput.emptyDisplayText = LangManager.GetText(LangElement.SelectFriendWindowInput);
		_textInput.emptyDisplayLabel.ChangeFont(LangManager.GetCurrentFont());
		_textInput.emptyDisplayLabel.Text = _textInput.emptyDisplayText;
		_textInput.emptyDisplayLabel.Commit();
	}

	/// <summary>
	/// FindSocialWorker must run before the social events are subscribed. Each subscription here is
	/// removed in OnDisable, so handlers are not added twice on re-enable.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		FindSocialWorker();
		_mainButton.OnClickUIItem += OnMainButtonPressed;
		_checkboxButton.OnClickUIItem += OnCheckboxButtonPresssed;
		_textInput.OnTextChange += _textInput_OnTextChange;
		_doubleArea.OnItemEvent += OnSelectItemChange;
		_singleArea.OnItemEvent += OnItemButtonPressed;
		_socialWorker.OnFriendsRequestFinished += OnViralFinished;
		_socialWorker.OnInviteFinished += OnViralFinished;
		_mainButtonAsyncIndication.OnAnimationFinished += OnAnimationFinished;
	}

	protected override void OnDisable() {
		base.OnDisable();
		_mainButton.OnClickUIItem -= OnMainButtonPressed;
		_checkboxButton.OnClickUIItem -= OnCheckboxButtonPresssed;
		_textInput.OnTextChange -= _textInput_OnTextChange;
		_doubleArea.OnItemEvent -= OnSelectItemChange;
		_singleArea.OnItemEvent -= OnItemButtonPressed;
		_socialWorker.OnFriendsRequestFinished -= OnViralFinished;
		_socialWorker.OnInviteFinished -= OnViralFinished;
		_mainButtonAsyncIndication.OnAnimationFinished -= OnAnimationFinished;
	}
	#endregion


	#region Public Interface

	/// <summary>
	/// Init also looks up the social worker, so it works whether or not OnEnable has run first. It
	/// must run before any button or search handler, because they all read _data, _currentArea and
	/// _allPersons.
	/// </summary>
	public void Init(SelectFriendData data) {
		FindSocialWorker();
		_data = data;
		switch(GetNetworkType()) {
		case SocialNetworkType.Facebook:
			_currentArea = _doubleArea;
			break;
		case SocialNetworkType.VK:
			_currentArea = _singleArea;
			break;
		case SocialNetworkType.Lanmeza:
			_currentArea = _singleArea;
			break;
		}
		// Only the chosen area stays active. The other area's item events are still subscribed,
		// but it cannot raise them while hidden.
		_singleArea.gameObject.SetActive(_currentArea == _singleArea);
		_doubleArea.gameObject.SetActive(_currentArea == _doubleArea);
		
		// Any mode other than Invite is a request (Lives, Moves, Time). Requests show the request
		// block, refreshed for that mode, instead of the invite block.
		bool forInvite = _data.Mode == SelectFriend.WindowMode.Invite;
		_inviteBlock.SetActive(forInvite);
		_requestBlock.gameObject.SetActive(!forInvite);
		if(!forInvite) {
			_requestBlock.Refresh(_data.Mode);
			_header.Text = LangManager.GetText(LangElement.AskFriends);
			_actionButtonText.Text = LangManager.GetText(LangElement.RequestWindowButton);
		} else {
			_header.Text = LangManager.GetText(LangElement.MapInviteButton);
			_actionButtonText.Text = LangManager.GetText(LangElement.ButtonLabelInvite);
		}
		_actionButtonText.Commit();
		_header.Commit();
		RefreshArea(forInvite);
	
		// A new result object is created for each Init, so the success flag and selection from a
		// previous showing are not carried over.
		_analytics = new SelectFriendWindowAnalytics();
		_analytics.SendShowData(data);
		_result = new SelectFriendWindowResult();
	}
	
	private SocialNetworkType GetNetworkType() {
		if(_testMode) {
			return _testType;
		} else {
			return _socialWorker.GetCurrentType();
		}
	}

	/// <summary>
	/// Chooses the friend source (test profiles, invitable friends, or friends already in the app),
	/// sorts it by name, fills _allPersons if it is still empty, then forces a redraw with the
	/// current search.
	/// </summary>
	private void RefreshArea(bool invite) {		
		List<SocialProfile> friends = null;
		if(_testMode) {
			friends = TestProfilesGenerator.GetSocialProfiles(20);
		} else if(invite) {
			friends = _socialWorker.GetInvitableFriends();
		} else {
			friends = _socialWorker.GetAppFriends();
		}
		friends = friends.OrderBy(profile => profile.Name).ToList();
		// Once _allPersons exists, the newly fetched list is ignored. Later calls only redraw the
		// existing entries, keeping their Mode and Selected state.
		if(_allPersons == null) {
			_allPersons = new List<SelectFriend.PersonDisplayData>();
			for(int i = 0; i < friends.Count; i++) {
				_allPersons.Add(new SelectFriend.PersonDisplayData(friends[i]) { Invite = invite, CanInvite = friends[i].LanmezaCanInvite });
			}
		}
		RefreshWithSearch(true);
	}

	/// <summary>
	/// Without forceRefresh, nothing is redrawn when the pattern equals the last one applied. Mode
	/// or selection changes therefore pass true.
	/// </summary>
	private void RefreshWithSearch(bool forceRefresh = false) {
		if(_searchPattern != _prevPattern || forceRefresh) {
			List<SelectFriend.PersonDisplayData> searchedPerson = new List<SelectFriend.PersonDisplayData>();
			int count = _allPersons.Count;
			if(string.IsNullOrEmpty(_searchPattern)) {
				_currentArea.InitPanel(_allPersons);
			} else {
				for(int i = 0; i < count; i++) {
					// This is a case-insensitive ordinal substring match. For example, "an" keeps
					// both "Anna" and "Dan". An empty or null pattern shows everyone.
					bool search = _allPersons[i].Name.IndexOf(_searchPattern, StringComparison.OrdinalIgnoreCase) >= 0;
					if(search) {
						searchedPerson.Add(_allPersons[i]);
					}
				}
				_currentArea.InitPanel(searchedPerson);
			}
			_prevPattern = _searchPattern;
		}
	}

	#endregion


	#region Event Handlers

	/// <summary>
	/// Fires when the main-button indication finishes its end animation, so a main-button send
	/// closes the window only after the success or failure animation.
	/// </summary>
	private void OnAnimationFinished(bool result) {
		CloseSelectWindow();
	}

	/// <summary>
	/// Replies for any InviteData other than the one this window last built are ignored. This
	/// matters because the social worker's events may carry other windows' sends.
	/// </summary>
	private void OnViralFinished(bool success, InviteData data) {
		if(_inviteData != null && data == _inviteData) {
			_result.Success = success;
			_result.Selected = new List<string>(data.UserIds);
			// An indication that is still in progress marks the main-button path. Ending it starts
			// the animation that later closes the window through OnAnimationFinished.
			if(_mainButtonAsyncIndication.IsInProgressNow()) {
				_mainButtonAsyncIndication.ReportOperationEnd(success);
				if(_data.Mode != SelectFriend.WindowMode.Invite) {
					_analytics.SendRequestAnalytics(data.UserIds.Length, _data.Mode);
				} else {
					_analytics.SendInviteAnalytics(_socialWorker, _data);
				}
				_result.Success = success;
				_result.Selected = new List<string>(data.UserIds);
				// A successful Facebook send opened from an offer closes the window right away,
				// without waiting for the animation.
				if(success && _data.Source == SelectFriendSource.Offer && _socialWorker.GetCurrentType() == SocialNetworkType.Facebook) {
					CloseSelectWindow();
				}
			} else if(_prevData != null) {
				_prevData.Mode = success ? SelectFriend.ViralMode.TrueResult : SelectFriend.ViralMode.FalseResult;
				RefreshArea(_data.Mode == SelectFriend.WindowMode.Invite);
				StartCoroutine(WaitIndication());
			}
		}
	}

	/// <summary>
	/// After 2 seconds, it clears every person's mode and selection, redraws, and closes the
	/// window.
	/// </summary>
	private IEnumerator WaitIndication() {
		yield return new WaitForSeconds(2f);
		for(int i = 0; i < _allPersons.Count; i++) {
			_allPersons[i].Mode = SelectFriend.ViralMode.None;
			_allPersons[i].Selected = false;
		}
		bool invite = _data.Mode == SelectFriend.WindowMode.Invite;
		RefreshArea(invite);
		CloseSelectWindow();
	}

	/// <summary>
	/// Keeps the select-all checkbox in sync. Any deselection unticks it. A selection ticks it only
	/// if every person is selected, including people hidden by the search.
	/// </summary>
	private void OnSelectItemChange(SelectFriend.PersonDisplayData data) {
		tk2dUIToggleControl toggle = _checkboxButton.GetComponent<tk2dUIToggleControl> ();
		if(!data.Selected) {
			toggle.IsOn = false;
		} else {
			bool isOn = true;
			for(int i = 0; i < _allPersons.Count; i++) {
				if(!_allPersons[i].Selected) {
					isOn = false;
					break;
				}
			}
			toggle.IsOn = isOn;
		} 
	}
	
	/// <summary>
	/// Marks every row as in progress and selects only the pressed person, so StartViral's
	/// selection filter sends to that one id.
	/// </summary>
	private void OnItemButtonPressed(SelectFriend.PersonDisplayData obj) {
		obj.Mode = SelectFriend.ViralMode.Progress;
		for(int i = 0; i < _allPersons.Count; i++) {
			_allPersons[i].Mode = SelectFriend.ViralMode.Progress;
			_allPersons[i].Selected = obj == _allPersons[i];
		}
		_prevData = obj;
		RefreshArea(_data.Mode == SelectFriend.WindowMode.Invite);
		StartViral(new List<SelectFriend.PersonDisplayData>() { obj });
	}

	private void _textInput_OnTextChange(tk2dUITextInputCustom obj) {
		_searchPattern = obj.Text;
		RefreshWithSearch(false);
	}

	/// <summary>
	/// Applies the checkbox state to every person, including those filtered out by the search. The
	/// forced refresh then redraws the visible ones.
	/// </summary>
	private void OnCheckboxButtonPresssed(tk2dUIItem obj) {
		for(int i = 0; i < _allPersons.Count; i++) {
			_allPersons[i].Selected = obj.GetComponent<tk2dUIToggleControl>().IsOn;
		}
		RefreshWithSearch(true);
	}

	/// <summary>
	/// The indication is started before the send, so the reply handler recognizes the main-button
	/// path.
	/// </summary>
	private void OnMainButtonPressed(tk2dUIItem obj) {
		_mainButtonAsyncIndication.ReportOperationStart();
		StartViral(_allPersons);
	}

	#endregion


	#region Private Functions

	private void FindSocialWorker() {
		if(_socialWorker == null) {
			_socialWorker = AppController.GetInstance().SocialWorker;
		}
	}
	
	/// <summary>
	/// Only entries with Selected set become recipients. If nothing is selected, the InviteData is
	/// sent with an empty id array.
	/// </summary>
	public void StartViral(List<SelectFriend.PersonDisplayData> data) {
		List<string> ids = new List<string>(data.Count);
		for(int i = 0; i < data.Count; i++) {
			if(data[i].Selected) {
				ids.Add(data[i].Id);
			}
		}
		string message = string.Empty;
		string link = string.Empty;
		// A custom message from the data replaces the per-mode text and leaves the image link
		// empty. A mode not listed here leaves both message and link empty.
		if(string.IsNullOrEmpty(_data.Message)) {
			switch(_data.Mode) {
			case SelectFriend.WindowMode.Invite:
				message = LangManager.GetText(LangElement.FriendInviteNotification);
				link = "http://content.example/mermaid_lanmeza/invite.png";
				break;
			case SelectFriend.WindowMode.Lives:
				message = LangManager.GetText(LangElement.AppRequestPearl);
				link = "http://content.example/mermaid_lanmeza/live.png";
				break;
			case SelectFriend.WindowMode.Moves:
				message = LangManager.GetText(LangElement.AppRequestMoves);
				link = "http://content.example/mermaid_lanmeza/moves.png";
				break;
			case SelectFriend.WindowMode.Time:
				message = LangManager.GetText(LangElement.AppRequestTime);
				link = "http://content.example/mermaid_lanmeza/time.png";
				break;
			}
		} else {
			message = _data.Message;
		}
		_inviteData = new InviteData(message, link);
		_inviteData.UserIds = ids.ToArray();
		InviteDataController.AddDefaultLinks(_inviteData.LinkSet);

		// In test mode, no social call is made. TestViral later answers with the same InviteData
		// instance, so the reference check in OnViralFinished passes.
		if(!_testMode) {
			InviteOrRequest();
		} else {
			StartCoroutine(TestViral());
		}
	}

	private void InviteOrRequest() {
		if(_data.Mode == SelectFriend.WindowMode.Invite) {
			_socialWorker.Invite(_inviteData, null);
		} else {
			_socialWorker.Request(_inviteData, null);
		}
	}

	/// <summary>
	/// Any close through the base window's close path also notifies listeners with the current
	/// result.
	/// </summary>
	protected override void CloseWithEvent() {
		base.CloseWithEvent();
		FireOnSelectFriendWindowFinished();
	}

	private void FireOnSelectFriendWindowFinished() {
		if(OnSelectWindowFinished != null) {
			OnSelectWindowFinished.Invoke(_result);
		}
	}

	/// <summary>
	/// Closes through the base implementation directly, then notifies listeners. This gives the
	/// same observable result as the override above.
	/// </summary>
	private void CloseSelectWindow() {
		base.CloseWithEvent();
		FireOnSelectFriendWindowFinished();
	}

	/// <summary>
	/// Expects data[0] to be a SocialNetworkType and data[1] a bool giving the fake send outcome.
	/// Other shapes throw on cast or index.
	/// </summary>
	public void PrepareTest(params object[] data) {
		_testMode = true;
		_testType = (SocialNetworkType)data[0];
		_testSuccessViral = (bool)data[1];
	}

	private IEnumerator TestViral() {
		yield return new WaitForSeconds(2f);
		OnViralFinished(_testSuccessViral, _inviteData);
	}
	#endregion
}
