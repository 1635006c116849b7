/*
 * Pool item for the friend panel: slots with a level show the name and level and ignore clicks,
 * while placeholder slots hide both and enable the button.
 */
using UnityEngine;

public class ScrollableFriendPanelItem : SocialArea.ScrollableAreaNamedPersonItem {

	[SerializeField]
	TextMeshController _levelTextMesh;
	[SerializeField]
	tk2dUIItem _button;

	protected override void RefreshTexts (SocialArea.PersonDispalyData data, int index) {
		base.RefreshTexts(data, index);

		var dataForFriend = data as FriendPanelItemData;
		if (dataForFriend != null) {
			if (dataForFriend.Level >= 0) {
				_nameTextMesh[index].gameObject.SetActive(true);
				_levelTextMesh.gameObject.SetActive(true);
				_levelTextMesh.Text = dataForFriend.Level.ToString();
				_button.enabled = false;
				_levelTextMesh.Commit();
			} else {
				_nameTextMesh[index].gameObject.SetActive(false);
				_levelTextMesh.gameObject.SetActive(false);
				_button.enabled = true;
			}
		}
	}

	#region MonoBehaviour

	protected override void OnEnable()
	{
		base.OnEnable();
		_button.OnClickUIItem += OnButtonClick;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		_button.OnClickUIItem -= OnButtonClick;
	}
	/// <summary>
	/// Only a slot whose first data entry has no id reports a click, and it passes null.
	/// ScrollableFriendPanel answers pool item events by raising OnInvitePressed.
	/// </summary>
	private void OnButtonClick(tk2dUIItem obj) {
		// if id is null --> invite button
		if (string.IsNullOrEmpty(_data[0].Id)) {
			FirePoolItemEvent(null);
		}
	}

	#endregion
}
