/*
 * Opens the friend selection window in invite mode from either the map invite button or the friend
 * panel. Before opening, it records which of the two opened it as the auth window source for
 * analytics. Handlers are attached on enable and removed on disable, so neither fires while the
 * object is inactive.
 */
using UnityEngine;

public class MapInviteController : MonoBehaviour
{
	[SerializeField]
	private ScrollableFriendPanel _panel;

	[SerializeField]
	private tk2dUIItem _inviteButton;

    private void Start()
    {
        // The button is hidden when the social worker reports Lanmeza as not installed. This check
        // runs only once, at Start.
        _inviteButton.gameObject.SetActive(!AppController.GetInstance().SocialWorker.LanmezaNotInstalled);
    }

	private void OnEnable()
	{
		_panel.OnInvitePressed += OnPanelPressed;
		_inviteButton.OnClickUIItem += OnButtonPressed;
	}

	private void OnDisable()
	{
		_panel.OnInvitePressed -= OnPanelPressed;
		_inviteButton.OnClickUIItem -= OnButtonPressed;
	}

	private void OnButtonPressed (tk2dUIItem obj)
	{
		AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.MapInviteButton);
		ShowWindow(SelectFriendSource.MapButton); 
	}

	private void OnPanelPressed ()
	{
		AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.FriendPanel);
		ShowWindow(SelectFriendSource.FriendPanel);
	}

	/// <summary>
	/// The source goes into the selection data, and the window is then shown with dummy friend data
	/// built from that selection.
	/// </summary>
	private void ShowWindow(SelectFriendSource source)
	{
		var dataSelectPanel = new SelectFriendData(SelectFriend.WindowMode.Invite, source);
		var dummyData = FriendWindowData.GetDummy(dataSelectPanel);
        
        AppController.GetInstance().SocialWorker.ShowFriendWindow(dummyData);
	}
}
