/*
 * Shows the unlock dialog for one season and handles its single action button. Init must run
 * first: it stores the season, picks the free layout for season 1 or the paid layout priced at 750
 * coins for any other season, and sends the screen-view event. The button handler then either
 * unlocks the season and closes the window, or opens the bank window when the coin check fails.
 * _purchased and IsBankWasOpened record which path was taken, so the caller can read them once the
 * window closes.
 */
using UnityEngine;

public class OpenSeasonWindow : WindowWithClose
{
    public tk2dUIItem ActionButton;
    public TextWithSpriteFormatterCentered ActionText;
    public tk2dSlicedSprite Background;
    public Transform PanelTransform;
    public GameObject FreeGroup;
    public GameObject ButtonCoin;
    public TextMeshController MapLabelTextMesh;

    /// <summary>
    /// Becomes true only when a bank window opened from this dialog is destroyed; Init resets it to
    /// false.
    /// </summary>
    public bool IsBankWasOpened { get; private set; }

    private int _season;
    private bool _purchased;

    /// <summary>
    /// Both arrays are indexed by the layout case chosen in Init, 1 for the free season and 0 for
    /// paid ones, so each needs at least two entries.
    /// </summary>
    public float[] BackgroudLength;
    public float[] PanelPosition;

    public void Init(int seasonToOpen)
    {
        IsBankWasOpened = false;
        _season = seasonToOpen;
        var price = string.Empty;
        // Index into BackgroudLength and PanelPosition; for example season 1 uses index 1 and
        // season 3 uses index 0.
        var localDataCase = 0;
        var isFreeSeason = _season == 1;
        if (isFreeSeason)
        {
            price = I2.Loc.LangManager.GetText(I2.Loc.LangElement.Free);
            MapLabelTextMesh.SetText(I2.Loc.LangManager.GetText(I2.Loc.LangElement.OpenSeasonWindowFirstMap));
            localDataCase = 1;
        }
        else
        {
            price = 750 + "";
            MapLabelTextMesh.SetText(I2.Loc.LangManager.GetText(I2.Loc.LangElement.OpenSeasonWindow2Header));
            localDataCase = 0;
        }
        MapLabelTextMesh.ChangeFont(I2.Loc.LangManager.GetCurrentFont());

        FreeGroup.SetActive(isFreeSeason);
        ButtonCoin.SetActive(!isFreeSeason);
        ActionText.SetText(price);

        // Only the background height and the panel's y change; width, x and z keep their scene
        // values.
        Background.dimensions = new Vector2(Background.dimensions.x, BackgroudLength[localDataCase]);
        PanelTransform.localPosition = new Vector3(PanelTransform.localPosition.x, PanelPosition[localDataCase], PanelTransform.localPosition.z);
        SendStartData(_season);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        ActionButton.OnClickUIItem += OnActionButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ActionButton.OnClickUIItem -= OnActionButtonPressed;
    }

    private void OnActionButtonPressed(tk2dUIItem obj)
    {
        if (_season == 1)
        {
            UnlockSeasonAndCloseWindow();
            SendFreeUnlockData(_season);
        }
        else
        {

            // The same 750 figure as the label set in Init and the value sent in the purchase
            // event.
            if (UserDataHolder.CheckCoins(750))
            {
                UnlockSeasonAndCloseWindow();
                SendPurchaseData(_season);
            }
            else
            {
                AnalyticsSender.Reason = TransactionReason.Season;
                // Cast with as, so the result is null unless ShowWindow returns a BankWindow for
                // this type; the reason is set on AnalyticsSender first and then on the window.
                var window = _windowsController.ShowWindow(WindowType.Bank) as BankWindow;
                window.SetReason(BankWindowReason.Season);
                // The flag is raised on the bank window's destroy event, not when it opens, so it
                // reads true only after the player leaves the bank.
                window.OnWindowDestroy += close =>
                {
                    IsBankWasOpened = true;
                };
            }
        }
        
        
    }

    public bool GetPurchasedState()
    {
        return _purchased;
    }

    private void UnlockSeasonAndCloseWindow()
    {
        UserDataHolder.OpenSeason(_season);
        // Set before CloseWithEvent, so anything reacting to the close already gets true from
        // GetPurchasedState.
        _purchased = true;

        CloseWithEvent();
    }

    #region Analytics
    private void SendPurchaseData(int season)
    {
        var appController = AppController.GetInstance();

        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "open episode";
        analyticsEvent.event_category = "purchase";
        analyticsEvent.screen = "season unlock";
        analyticsEvent.event_id = "7.9";
        // Takes the current inner transaction id and then advances it, so the next purchase event
        // carries a new id.
        analyticsEvent.event_count = appController.AnalyticsSender.GetInnerTransactionId();

        appController.AnalyticsSender.IncreaseInnerTransactionId();
        analyticsEvent.value4 = season;
        analyticsEvent.value2 = 750;
        analyticsEvent.coin_operations = 750;

        appController.AnalyticsSender.IncreaseViralId();

        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendStartData(int season)
    {
        var appController = AppController.GetInstance();

        var analyticsEvent = new AnalyticsEvent();
        analyticsEvent.event_name = "open episode";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.screen = "season unlock";
        analyticsEvent.event_id = "7.7";

        analyticsEvent.value4 = season;
        analyticsEvent.value2 = 750;

        appController.AnalyticsSender.IncreaseViralId();
        appController.AnalyticsSender.SendEvent(analyticsEvent);
    }

    private void SendFreeUnlockData(int season)
    {
        var analyticsEvent = new AnalyticsEvent();

        analyticsEvent.event_id = "7.15";
        analyticsEvent.event_name = "open episode";
        analyticsEvent.event_category = "screen view";
        analyticsEvent.event_label = "unlock free";
        analyticsEvent.value4 = season;
        analyticsEvent.screen = "season unlock";

        AppController.GetAnalyticsSender().SendEvent(analyticsEvent);
    }
    #endregion
}
