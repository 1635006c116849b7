/*
 * Fills a pooled scroll area with the player first, then friends by level with the highest first,
 * then an invite slot, then blank slots up to six entries. Data is rebuilt on the first Initailze,
 * after a successful login or sync, and on every IsVisibleNow call. OnPanelChange announces
 * changes in panel visibility, and OnInvitePressed announces pool item clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableFriendPanel : ScrollableAreaWithPool {

	private const int MIN_ITEMS = 6;

	public event System.Action<bool> OnPanelChange;

	public event System.Action OnInvitePressed;

	List<FriendPanelItemData> _data;

	SocialWorker _socialWorker;

	[SerializeField]
	GameObject _shadow;

	bool _initalized;


	public void Initailze() {
		if (!_initalized) {
			FindSocialWorker();
			_initalized = true;
			CalculateDataAndRefreshPanel();
		}
	}

	void CalculateDataAndRefreshPanel()
	{
		SocialProfile player = _socialWorker.GetCurrentSocialProfile();
		OpenedLevelData _openedLevel = UserDataHolder.GetOpenedLevel ();
		int _lvl = AppController.GetInstance().GetReadableLevelNubmer(_openedLevel.OpenedSeason, _openedLevel.OpenedLevel);

		RefreshPanel(_socialWorker.GetFriendsProgress(), player, _lvl);
	}

	/// <summary>
	/// Sort runs before the player is inserted, so the player stays first regardless of level.
	/// _maxCount is set after padding so that the pool sees every slot.
	/// </summary>
	public void RefreshPanel(List<FriendProgress> items, SocialProfile player, int level) {
		if (_data != null) {
			_data.Clear();
		} else {
			_data = new List<FriendPanelItemData>(_maxCount);
		}

		var count = items.Count;
		for (int i = 0; i < count; ++i) {
			_data.Add(new FriendPanelItemData(items[i]));
		}
		_data.Sort();
		
		if (player != null) {
			_data.Insert(0, new FriendPanelItemData(player, level));
		}

		CalclulateVisiblilty();

		_maxCount = _data.Count;
		InitArea();
	}

	void CalclulateVisiblilty () {
		var playersCount = _data.Count;
		var panelVisibleNow = playersCount > 0;
		var panelVisibleBefore = _shadow.activeInHierarchy;

		if (panelVisibleNow) {
			// add invite button to data list
			_data.Add(new FriendPanelItemData());

			_content.gameObject.SetActive(true);
			_shadow.SetActive(true);

			// fill empty slots
			var emptySlotsCount = MIN_ITEMS - (playersCount + 1);
			if (emptySlotsCount > 0) {
				for (int i = 0; i < emptySlotsCount; i++) {
					_data.Add(new FriendPanelItemData());
				}
			}
		} else {
			// hide friend panel
			_content.gameObject.SetActive(false);
			_shadow.SetActive(false);
		}

		// Compares with the shadow's active state from before this call, so OnPanelChange fires
		// only when visibility flips.
		if (panelVisibleBefore != panelVisibleNow) {
			FireOnOnPanelChangeEvent(panelVisibleNow);
		}
	}

	#region MonoBehaviour

	protected override void OnEnable()
	{
		base.OnEnable();
		// OnEnable can run before Initailze, so the worker is looked up here before subscribing.
		FindSocialWorker();
		_socialWorker.OnSyncFinished += OnSyncFinished;
		_socialWorker.OnLoginFinishedEvent += OnLoginFinished;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		_socialWorker.OnSyncFinished -= OnSyncFinished;
		_socialWorker.OnLoginFinishedEvent -= OnLoginFinished;
	}

	#endregion

	void OnLoginFinished (LoginResponse obj)
	{
		if (obj.Code == FatumResponseCode.OK) {
			CalculateDataAndRefreshPanel();
		}
	}
	
	private void OnSyncFinished (bool success) {
		if(success) {
			CalculateDataAndRefreshPanel();
		}
	}

	protected override object GetDataObject(int index)
	{
		// Each slot gets a one-element list, the shape that pool items read through _data[0].
		if (index < _maxCount) {
			return new List<SocialArea.PersonDispalyData>{_data[index]}; 
		}
		return null;
	}
	
	private void FindSocialWorker()
	{
		_socialWorker = AppController.GetInstance().SocialWorker;
	}

	void FireOnOnPanelChangeEvent (bool visibleNow) {
		if (OnPanelChange != null) {
			OnPanelChange(visibleNow);
		}
	}

	protected override void OnPoolItemEvent(object obj) {
		if (OnInvitePressed != null) {
			OnInvitePressed();
		}
	}

	public bool IsVisibleNow() {
		CalculateDataAndRefreshPanel();
		return _data.Count > 0;
	}
}
