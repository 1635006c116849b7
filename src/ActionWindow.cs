/*
 * Shows a special offer for one purchase package. Init fills the price and coin labels, stores the
 * package type and an optional callback, and sends a screen-view analytics event. When the
 * purchase button is pressed and the device reports network reachability, the window starts the
 * purchase through the payment controller and sends a click analytics event. Without reachability
 * it opens an info window instead. Every close path, including the close button, runs the stored
 * callback before closing. Init must run before a purchase press, because the press uses the
 * package type that Init stored.
 */
using System;
using UnityEngine;

public class ActionWindow : BaseInfoWindow
{
	public tk2dUIItem PurchaseButton;
	
	public TextMeshController Price;
	public TextMeshController Coins;
	
	/// <summary>
	/// Package type stored by Init and read by the purchase handler; until Init runs it holds the
	/// enum's default value.
	/// </summary>
	private PurchaseType _type;

	/// <summary>
	/// Optional callback run by CloseWindow before OnWindowClose on every close path; it may be
	/// null.
	/// </summary>
	private Action _callback;
	
	public void Init(PurchaseType type, Action callback = null)
	{
		PaymentController controller = AppController.GetInstance().PaymentController;
		string price = controller.GetPriceForPackage(type);
		string coins = UserDataHolder.GetCoinsFromPurchaseType(type).ToString();
		
		Price.Text = price;
		Price.Commit();
		
		Coins.Text = coins + " " + LangManager.GetText(LangElement.Coins);
		Coins.Commit();
		
		_type = type;

		_callback = callback;
		
		SendViewStoreData(type);
	}

	private void SendViewStoreData(PurchaseType type)
	{
		AnalyticsSender sender = AppController.GetAnalyticsSender();
		
		AnalyticsEvent gaEvent = new AnalyticsEvent();
		
		gaEvent.event_name = "special offer";
		gaEvent.event_category = "screen view";
		gaEvent.screen = "special offer";
		gaEvent.event_id = "6.3";
		
		PaymentController controller = AppController.GetInstance().PaymentController;
		// The default price is scaled by 100 and truncated to an int, so a default price of 2.5 is
		// sent as 250.
		gaEvent.event_value = (int)(controller.GetDefaultPrice(type) * 100);
		
		// Task values are added only when a TaskController exists in the scene; otherwise value2
		// and value4 stay unset.
		TaskController taskController = FindObjectOfType(typeof(TaskController)) as TaskController;
		if (taskController != null)
		{
			// For move-limited tasks value2 and value4 carry used and allowed moves; for other
			// tasks they carry used and allowed time.
			if (taskController.GetCurrentTask().Terms.IsHasMoves)
			{
				gaEvent.value2 = taskController.UsedSteps;
				gaEvent.value4 = taskController.GetCurrentTask().Terms.Moves;
			}
			else
			{
				gaEvent.value2 = taskController.UsedTime;
				gaEvent.value4 = taskController.GetCurrentTask().Terms.Time;
			}
		}
		
		gaEvent.value3 = UserDataHolder.GetCoinsFromPurchaseType(type);
		
		// Package types other than these three leave event_label unset.
		switch(type)
		{
			case PurchaseType.ActionFirst: gaEvent.event_label = "special offer 1st"; break;
			case PurchaseType.ActionSecond: gaEvent.event_label = "special offer 2nd"; break;
			case PurchaseType.ActionVip: gaEvent.event_label = "VIP offer"; break;
		}
		
		sender.SendEvent(gaEvent);
	}

	#region Unity and tk2d events
	protected override void OnEnable()
	{
		base.OnEnable();
		
		PurchaseButton.OnClickUIItem += OnPurchaseButtonPressed;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		PurchaseButton.OnClickUIItem -= OnPurchaseButtonPressed;
	}
	#endregion
	
	#region Private methods
	private void OnPurchaseButtonPressed(tk2dUIItem obj)
	{
		if (IsInternet())
		{
			PaymentController controller = AppController.GetInstance().PaymentController;
			controller.PurchaseItem(_type);
			
			SendStartTransactionAnalytics(_type);
		}
		else
		{
			ShowNoInternetMessage();
		}

		// Runs after both branches, so the window closes whether or not a purchase was started.
		CloseWindow();
	}
	
	private bool IsInternet()
	{		
		// Any reachability value other than NotReachable counts as connected.
		return !(Application.internetReachability == NetworkReachability.NotReachable);
	}
	
	private void CloseWindow()
	{
		if (_callback != null)
		{
			_callback();
		}

		OnWindowClose();
	}

	protected override void OnButtonClosePressed(tk2dUIItem obj)
	{
		CloseWindow();
	}

	private void ShowNoInternetMessage()
	{
		InfoWindow window = (AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info)) as InfoWindow;
		window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
	}
	
	private void SendStartTransactionAnalytics(PurchaseType type)
	{
		AnalyticsSender.Reason = TransactionReason.Action;
		
		AppController controller = AppController.GetInstance();
		
		AnalyticsEvent gaEvent = AnalyticsEvent.GetClickBuy("get coins by offer", type, "coin store", TransactionReason.Action);
		controller.AnalyticsSender.ApplyTaskValues(gaEvent);
		
		// Saved in a static, so the screen of this click is still available after the window is
		// gone.
		AnalyticsSender.TransactionPrevScreen = gaEvent.screen;
		
		switch(type)
		{
			// Only the first and second offer packages set value6; other types keep whatever
			// GetClickBuy put there.
			case PurchaseType.ActionFirst: gaEvent.value6 = 2000; break;
			case PurchaseType.ActionSecond: gaEvent.value6 = 3000; break;
		}
		
		controller.AnalyticsSender.SendEvent(gaEvent);
	}
	#endregion
}
