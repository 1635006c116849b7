/*
 * Data for one friend-panel slot: a profile with its level, or an invite-sprite placeholder with
 * Level -1. Sorting puts higher levels first, so levels 3 and 7 sort as 7, 3.
 */
using System;
using UnityEngine;


public class FriendPanelItemData : SocialArea.PersonDispalyData, System.IComparable {
	public int Level = -1;

	public FriendPanelItemData (FriendProgress progress) : base (progress.profile) {
		Level = progress.Level;
	}

	public FriendPanelItemData(SocialProfile profile, int level) : base(profile) {
		Level = level;
	}

	public FriendPanelItemData () {
		SpriteName = "btn_invite";
	}

	public int CompareTo (object obj) {
		var data = obj as FriendPanelItemData;
		if (data != null) {
			return data.Level - Level;
		} else {
			return 0;
		}	
	}
}
