/*
 * Offers extra moves for 500 coins. Buying checks the balance, grants the moves, marks success and
 * closes the window. A short balance opens the bank instead and keeps this window open. Closing
 * marks the purchase as failed. GetStatus exposes the outcome, and the view and purchase events
 * carry the move counts of the current task when one exists.
 */
using System;
using UnityEngine;

public class EchinusWindow : WindowWithClose
{
	public tk2dUIItem PurchaseButton;
	private EchinusLogicStatus _status;
    public TextMeshController PriceText;
    public TextWithSpriteFormatter formatter;
    
    private void Start()
	{
		OnViewWindowAnalytics();
	    // The 500 shown here must match the amount checked at purchase and reported to analytics.
	    PriceText.Text = String.Format(LangManager.GetText(LangElement.EndMovesWindowMessage2),
	        500);
        PriceText.Commit();
	    formatter.FormatText();
	}

	protected override void OnEnable ()
	{
		base.OnEnable();
		PurchaseButton.OnClickUIItem += OnPurchaseButtonPressed;
	}

	protected override void OnDisable ()
	{
		base.OnDisable();
		PurchaseButton.OnClickUIItem -= OnPurchaseButtonPressed;
	}

	protected override void tk2dOnCloseButtonPressed (tk2dUIItem item)
	{
		// The status is set before the base close runs, so it is already failed while the close
		// proceeds.
		_status = EchinusLogicStatus.PurchaseFailed;
		base.tk2dOnCloseButtonPressed (item);
	}

	private void OnPurchaseButtonPressed(tk2dUIItem obj)
	{
		if (UserDataHolder.CheckCoins(500))
		{
			_status = EchinusLogicStatus.PurchaseSuccess;
			UserDataHolder.BuyEchinusSteps();
			FireOnWindowDestroyEvent();
			OnWindowClose();
            SendPurchaseAnalytics();
		}
		else
		{
			// This window stays open under the bank, so the player can buy after topping up.
			_windowsController.ShowWindow(WindowType.Bank);
		}
	}

    public EchinusLogicStatus GetStatus()
    {
        return _status;
    }

    private void SendPurchaseAnalytics()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent aEvent = new AnalyticsEvent
        {
            event_id = "3.8",
            event_name = "buy sea urchin",
            event_category = "purchase",
            event_value = 5,
            event_count = sender.GetInnerTransactionId()
        };
        sender.IncreaseInnerTransactionId();
        aEvent.coin_operations = 500;
        AddTaskToEvent(aEvent);
        aEvent.screen = "level";
        sender.SendEvent(aEvent);
    }

    private void OnViewWindowAnalytics()
	{
		var aEvent = new AnalyticsEvent
		{
			event_id = "3.9",
			event_name = "buy sea urchin",
			event_category = "screen view",
			event_label = "get moves for sea urchin"
		};
		AddTaskToEvent(aEvent);
		aEvent.screen = "level";
		AppController.GetAnalyticsSender().SendEvent(aEvent);
	}

	private void AddTaskToEvent(AnalyticsEvent aEvent)
	{
		var taskController = FindObjectOfType(typeof(TaskController)) as TaskController;
		// When no TaskController exists in the scene, value2 and value4 stay unset and the event
		// is sent without them.
		if (taskController != null)
		{
			aEvent.value2 = taskController.UsedSteps;
			aEvent.value4 = taskController.GetCurrentTask().Terms.Moves;
		}
	}
}
