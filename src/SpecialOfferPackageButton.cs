/*
 * Shows a special-offer purchase button with its coin amount, a countdown timer, and a discount
 * label and sprite chosen by purchase type. The timer is refreshed in Init and again on every
 * UserDataHolder.OnTimersChanged while the button is enabled.
 */
using UnityEngine;

public class SpecialOfferPackageButton : BasePackageButton
{
    [SerializeField] private TextMeshController timeLeft;
    [SerializeField] private TextMeshController coinsNumber;
    [SerializeField] private TextMeshController discountText;

    [SerializeField] private tk2dSprite coinsSprite;
    [SerializeField] private tk2dSprite shiningSprite;

    public override void Init()
    {
        base.Init();
        
        RefreshTimer();

        coinsNumber.Text = UserDataHolder.GetCoinsFromPurchaseType(Type) + " " + LangManager.GetText(LangElement.Coins);
        coinsNumber.Commit();

        // Only these three types set a sprite and discount; other types keep whatever the sprite
        // and text already hold.
        switch (Type)
        {
            case PurchaseType.Action3:
                coinsSprite.SetSprite("lot_01");
                discountText.Text = "-50%";
                break;
            case PurchaseType.Action4:
                coinsSprite.SetSprite("lot_02");
                discountText.Text = "-50%";
                break;
            case PurchaseType.ActionVip2:
                coinsSprite.SetSprite("lot_04");
                discountText.Text = "-44%";
                break;
        }

        discountText.Commit();
    }

    private void RefreshTimer()
    {
        // Remaining seconds of a 3600-second window, e.g. a timer of 3000 gives 600, shown as 10
        // minutes and 00 seconds.
        var delta = 3600 - UserDataHolder.GetOfferTimer();
        var minutes = ((int)delta / 60);
        var seconds = ((int)delta % 60);

        var text = LangManager.GetText(LangElement.BankWindowOfferTimer);

        var otput = string.Format(text, minutes.ToString("D2"), seconds.ToString("D2"));
        timeLeft.Text = otput;

        timeLeft.ChangeFont(LangManager.GetCurrentFont());
        timeLeft.Commit();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so a hidden button stops updating its timer.
        UserDataHolder.OnTimersChanged += UserDataHolder_OnTimersChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UserDataHolder.OnTimersChanged -= UserDataHolder_OnTimersChanged;
    }

    private void UserDataHolder_OnTimersChanged()
    {
        RefreshTimer();
    }
}
