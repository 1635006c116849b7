/*
 * Builds and sends analytics events for the friend window: a screen view when invites open, and
 * one event per completed request or invite. Request and invite events stamp event_count with the
 * sender's current viral id, then advance it, so consecutive sends get increasing numbers.
 */
using UnityEngine;
using SelectFriend;

public class SelectFriendWindowAnalytics {
	private AnalyticsSender _sender;
	public SelectFriendWindowAnalytics() {
		_sender = AppController.GetInstance().AnalyticsSender;
	}

	/// <summary>
	/// The reason sets the label. Modes not listed, such as Invite, leave event_label unset. The
	/// count of recipients goes into value3.
	/// </summary>
	public void SendRequestAnalytics(int count, SelectFriend.WindowMode reason) {
		AnalyticsSender sender = AppController.GetInstance().AnalyticsSender;
		AnalyticsEvent analytics = new AnalyticsEvent();
		analytics.event_name = "friend gift";
		analytics.event_id = "9.14";
		analytics.event_category = "notification";
				
		switch(reason) {
		case SelectFriend.WindowMode.Moves:
			analytics.event_label = "moves";
			break;
		case SelectFriend.WindowMode.Lives:
			analytics.event_label = "lives";
			break;
		case SelectFriend.WindowMode.Time:
			analytics.event_label = "time";
			break;
		}
		analytics.event_count = sender.GetViralId();
		sender.IncreaseViralId();
		analytics.value3 = count;
		analytics.screen = "friend list";
		sender.SendEvent(analytics);
	}
	
	/// <summary>
	/// Only invite-mode openings are recorded. Request modes send nothing here.
	/// </summary>
	public void SendShowData(SelectFriendData data) {
		if(data.Mode == WindowMode.Invite) {
			AnalyticsSender sender = AppController.GetAnalyticsSender();
			AnalyticsEvent analytics = new AnalyticsEvent();
			analytics.event_id = "8.1";
			analytics.event_name = "invite";
			analytics.event_category = "screen view";
			analytics.event_label = GetSourceString(data.Source);
			analytics.screen = "invite friends";
			sender.SendEvent(analytics);
		}
	}

	/// <summary>
	/// Quest-sourced invites send a separate quest event. Offer-sourced invites send nothing. All
	/// other sources send a standard invite event labelled by source.
	/// </summary>
	public void SendInviteAnalytics(SocialWorker socialWorker, SelectFriendData data) {
		if(data.Source == SelectFriendSource.Quest) {
			SendInviteDataFromViralQuests(data);
		} else if(data.Source != SelectFriendSource.Offer) {

			AppController controller = AppController.GetInstance();
			AnalyticsEvent analytics = new AnalyticsEvent();
			analytics.event_name = "invite";
			analytics.event_category = "invitation";
			analytics.screen = "friend list";
			analytics.event_label = GetSourceString(data.Source);
			analytics.event_id = "8.3";
			analytics.event_count = controller.AnalyticsSender.GetViralId();
			analytics.value3 = 1;
			controller.AnalyticsSender.IncreaseViralId();
			controller.AnalyticsSender.SendEvent(analytics);
		}
	}

	private void SendInviteDataFromViralQuests(SelectFriendData data) {
		AppController controller = AppController.GetInstance();
		AnalyticsEvent analytics = new AnalyticsEvent();
		analytics.event_name = "app task";
		analytics.event_category = "invitation";

		analytics.screen = "app task";
		analytics.event_id = "10.5";
		analytics.event_count = controller.AnalyticsSender.GetViralId();
		analytics.value3 = 1;
		// The id is written only when AnalyticsData is present. A non-int boxed value would throw
		// on the cast.
		if(data.AnalyticsData != null) {
			// Это id таска
			analytics.event_value = (int)data.AnalyticsData;
		}
		analytics.value5 = 3;
		controller.AnalyticsSender.IncreaseViralId();
		controller.AnalyticsSender.SendEvent(analytics);
	}

	/// <summary>
	/// Sources without a case here, such as Quest or Offer, map to an empty label.
	/// </summary>
	public string GetSourceString(SelectFriendSource source) {
		switch(source) {
		case SelectFriendSource.FriendPanel:
			return "friends panel";
		case SelectFriendSource.MapButton:
			return "voluntary invite from add friend click";
		case SelectFriendSource.StartLevelWindowBig:
			return "start game button B";
		case SelectFriendSource.StartLevelWindowSmall:
			return "start game button S";
		case SelectFriendSource.WinLevelWindowBig:
			return "win game button B";
		case SelectFriendSource.WinLevelWindowSmall:
			return "win game button S";
		}
		return string.Empty;
	}
}
