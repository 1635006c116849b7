/// <summary>
/// Builds and sends the daily-bonus view and take events from the first item of a reward, with the
/// day as a one-based number. One helper maps the reward type to a label and writes the quantity
/// into a field that depends on the type. The view event and the take event pass different event
/// fields for coins and boosters.
/// </summary>
public class DailyBonusWindowAnalytics
{
	public void SendWindowView(RewardData reward, int day)
	{
		var aEvent = new AnalyticsEvent
		{
			event_id = "10.10",
			event_name = "app daily bonus",
			event_category = "screen view"
		};
		var node = reward.ToNodeItems()[0];
		// For the view event, coins go to value3, boosters to value5 and moves to event_value.
		aEvent.event_label = GetLabelAndValues(node.Type, node.Quantity, ref aEvent.value3, ref aEvent.value5, ref aEvent.event_value);
        aEvent.value4 = day + 1;
		aEvent.screen = "daily bonus";
		AppController.GetInstance().AnalyticsSender.SendEvent(aEvent);
	}

	public void SendBonusTake(RewardData reward, int day)
	{
		var aEvent = new AnalyticsEvent
		{
			event_id = "10.11",
			event_name = "app daily bonus",
			event_category = "app gift"
		};
		var node = reward.ToNodeItems()[0];
		// For the take event, coins go to coin_operations and boosters to item_operations, while
		// moves still go to event_value.
		aEvent.event_label = GetLabelAndValues(node.Type, node.Quantity, ref aEvent.coin_operations, ref aEvent.item_operations, ref aEvent.event_value);
        aEvent.value4 = day + 1;
		aEvent.screen = "daily bonus";
		AppController.GetInstance().AnalyticsSender.SendEvent(aEvent);
	}

	private string GetLabelAndValues(RewardType type, int quantity, ref int coins, ref int boosters, ref int steps)
	{
		var label = string.Empty;
		// Only one of the three ref fields is written, and a type outside the listed ones returns
		// an empty label with all three left as they were. For example, Hoop with quantity 3 gives
		// "get net" and boosters 3.
		switch (type)
		{
		case RewardType.Coins:
			label = "get coins";
			coins = quantity;
			break;
		case RewardType.Dolphin:
			label = "get dolphin";
			boosters = quantity;
			break;
		case RewardType.Hoop:
			label = "get net";
			boosters = quantity;
			break;
		case RewardType.Tornado:
			label = "get tornado";
			boosters = quantity;
			break;
		case RewardType.Steps:
			label = "get moves";
			steps = quantity;
			break;
		}
		return label;
	}
}
