/*
 * Base for offer windows. Init stores the init data and an optional callback for subclasses, and
 * SendViewStoreData reports an offer screen view to analytics. Init must run before
 * SendViewStoreData, which reads _data.
 */
using UnityEngine;
using System;

public class BaseOfferWindow : WindowWithClose
{
	#region fields
	protected BaseOfferWindowInitData _data;
	protected Action _callback;
	#endregion


	#region public methods
	public virtual void Init (BaseOfferWindowInitData data, Action callback = null)
	{
		_data = data;
		_callback = callback;
	}
	#endregion

	#region monobheviour methods
	protected override void OnEnable ()
	{
		base.OnEnable ();
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
	}
	#endregion

	#region protected methods
	protected virtual void SendViewStoreData (PurchaseType type)
	{
		AnalyticsSender analyticSender = AppController.GetAnalyticsSender ();
		AnalyticsEvent eventVal = new AnalyticsEvent ();
		eventVal.event_id = "6.3";
		eventVal.event_name = "special offer";
		eventVal.event_category = "screen view";
		eventVal.event_label = _data.OfferData.GetAnalyticsName();

		PaymentController controller = AppController.GetInstance().PaymentController;
		// The price is sent in hundredths: a default price of 2.5 becomes 250, and the int cast
		// drops any remaining fraction.
		eventVal.event_value = ((int)(controller.GetDefaultPrice (type) * 100f));

		switch (_data.OfferWindowCallReason) {
		case OfferWindowCallReason.AfterGame:
			eventVal.screen = "end game to map";
			break;
		case OfferWindowCallReason.MapButton:
			eventVal.screen = "click interface";
			break;
		case OfferWindowCallReason.StartOrUnpause:
			eventVal.screen = "appstart";
			break;
		// Any other call reason is only logged, and screen stays unset.
		default:
			Debug.Log ("No implementation for " + _data.OfferWindowCallReason);
			break;
		}

		// Game progress is attached only when a TaskController exists in the scene. Levels with a
		// move limit report moves used and allowed; other levels report time used and allowed,
		// truncated to whole units.
		TaskController taskController = FindObjectOfType (typeof(TaskController)) as TaskController;
		if (taskController != null) {
			if (taskController.GetCurrentTask().Terms.IsHasMoves) {
				eventVal.value2 = taskController.UsedSteps;
				eventVal.value4 = taskController.GetCurrentTask().Terms.Moves;
			} else {
				eventVal.value2 = (int)taskController.UsedTime;
				eventVal.value4 = (int)taskController.GetCurrentTask().Terms.Time;
			}
		}
		eventVal.value3 = UserDataHolder.GetCoinsFromPurchaseType (type);
		eventVal.coin_operations = UserDataHolder.GetCoinsFromPurchaseType (type);
		analyticSender.SendEvent (eventVal);
	}
	#endregion
	
}
