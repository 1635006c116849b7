/*
 * Prompt whose single button leads to the bonus shop: it closes this window and fires its destroy
 * event before opening the BuyBonus window, so this window's destroy listeners run before the shop
 * appears.
 */
using UnityEngine;

public class ShopOfferMotivationWindow : WindowWithClose
{
    public tk2dUIItem VisitShopButton;

    protected override void OnEnable()
    {
        base.OnEnable();
        VisitShopButton.OnClickUIItem += VisitShopButton_OnClickUIItem;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        VisitShopButton.OnClickUIItem -= VisitShopButton_OnClickUIItem;
    }

    private void VisitShopButton_OnClickUIItem(tk2dUIItem obj)
    {
        OnWindowClose();
        FireOnWindowDestroyEvent();
        _windowsController.ShowWindow(WindowType.BuyBonus);
    }
}
