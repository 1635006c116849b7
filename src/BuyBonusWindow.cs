/*
 * Item store window that sells bonus packages for coins. Start logs one store view. A package
 * click buys the package if the user has enough coins, logs the purchase and closes the window;
 * otherwise it opens the coin store with an item reason. Button handlers are attached and removed
 * along with the base close handling.
 */
using OnePF;
using UnityEngine;

public class BuyBonusWindow : WindowWithClose
{
    #region Init
    public BonusPackageButton[] Buttons;
    #endregion

    #region Events
    void Start()
    {
        SendViewStoreData();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        foreach (var button in Buttons)
        {
            button.OnButtonPressed += OnPackageButtonPressed;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        foreach (var button in Buttons)
        {
            button.OnButtonPressed -= OnPackageButtonPressed;
        }
    }

    private void OnPackageButtonPressed(BonusPackageButton sender)
	{
		BonusPackageData data = BonusPackageDataHolder.GetDataForPackage(sender.GetPackageType());
	    // If the coin check fails, the user is sent to the bank and this window stays open.
	    if (UserDataHolder.CheckCoins(data.CoinsPrice))
	    {
			UserDataHolder.BuyBonusPackage(data.Type);           
	        SendBonusPackageAnalytics(data.Type);
	        OnWindowClose();
            FireOnWindowDestroyEvent();
	    }
	    else
	    {
			//show shop
			AnalyticsSender.Reason = TransactionReason.Hoop;
			// The static transaction reason is set before the bank opens so the bank's purchase
			// analytics treat the coins as being for an item.
			BankWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank) as BankWindow;
            window.SetReason(BankWindowReason.Items);
        }
	}

	private void SendBonusPackageAnalytics(BonusPackageType type)
	{
		AppController app = AppController.GetInstance ();
        // No purchase event is sent during bonus levels.
        if (app.currentLevelVersion == LevelType.Bonus) return;

		int coins = UserDataHolder.GetBonusPackagePrice (type);
		AnalyticsEvent data = new AnalyticsEvent ();
        data.event_name = "get item";
        data.event_category = "purchase";
        data.screen = "item store";
        data.event_id = "4.5";
		// Each package gets its own label and item count; an unknown type leaves both unset.
		switch (type)
		{
            case BonusPackageType.Package1:
                data.event_label = "dolphin_net_x6";
				data.item_operations = 12;
				break;
            case BonusPackageType.Package2:
                data.event_label = "net_tornado_x5";
				data.item_operations = 10;
				break;
            case BonusPackageType.Package3:
                data.event_label = "dolphin_tornado_x7";
				data.item_operations = 14;
				break;
		}
		// The current inner transaction id is read before it is incremented, so each purchase
		// event carries a different id.
		data.event_count = app.AnalyticsSender.GetInnerTransactionId();
		app.AnalyticsSender.IncreaseInnerTransactionId ();
		data.coin_operations = coins;
		app.AnalyticsSender.SendEvent (data);
	}

    private void SendViewStoreData()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent data = new AnalyticsEvent();
        data.event_name = "view item store";
        data.event_id = "4.4";
        data.event_category = "screen view";
        data.event_label = "open store";
        data.screen = "item store";
        data.event_count = sender.GetConsumeId();
        sender.SendEvent(data);
    }
    #endregion
}
