/*
 * Static helpers that build and send analytics events for the booster shop offer: a purchase event
 * for each package and a view event. Both are tagged with whether the offer was opened from a
 * checkpoint or at app start.
 */
using UnityEngine;

public class BoosterShopOffer2016Analytics
{
	public static void ReportPurchase (BonusPackageType packageType, bool fromCheckpoint, int price)
	{
		AnalyticsSender analyticsSender = AppController.GetInstance().AnalyticsSender;
		AnalyticsEvent evt = new AnalyticsEvent();
		evt.event_id = "4.5";
		evt.event_name = "get item";
		evt.event_category = "purchase";
		
		// Package types other than the three listed leave the label and item count unset.
		switch (packageType)
		{
		case BonusPackageType.Package1:
			evt.event_label = "net_tornado_x3";
			evt.item_operations = 6;
			break;
			
		case BonusPackageType.Package2:
			evt.event_label = "dolphin_tornado_x4";
			evt.item_operations = 8;
			break;
			
		case BonusPackageType.Package3:
			evt.event_label = "net_dolphin_tornado_x5";
			evt.item_operations = 15;
			break;
		}
		
		// The inner transaction id is read, then increased, so the next purchase gets a new one.
		evt.event_count = analyticsSender.GetInnerTransactionId();
		analyticsSender.IncreaseInnerTransactionId();
		evt.coin_operations = price;
		evt.screen = GetScreen(fromCheckpoint);
		analyticsSender.SendEvent (evt);
	}
	
	public static void ReportView (bool fromCheckpoint)
	{
		AnalyticsSender analyticsSender = AppController.GetInstance().AnalyticsSender;
		AnalyticsEvent evt = new AnalyticsEvent();
		evt.event_id = "4.6";
		evt.event_name = "item sale offer";
		evt.event_category = "screen view";
		evt.event_label = "combo offers popup sale";
		evt.screen = GetScreen(fromCheckpoint);
		analyticsSender.SendEvent (evt);
	}
	
	private static string GetScreen (bool fromCheckpoint)
	{
		return fromCheckpoint ? "click checkpoint" : "appstart";
	}
}
