/*
 * Purchase button for one PurchaseType. Init fills the current price from the app's
 * PaymentController and, when a crossed-out field is assigned, the old price with two decimals.
 * Clicks are forwarded as OnPackageButtonPressed(Type) only while the object is enabled, because
 * the click handler is attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System;

public class BasePackageButton : MonoBehaviour
{
    public event Action<PurchaseType> OnPackageButtonPressed;

    public PurchaseType Type;
    [SerializeField]
    protected TextMeshController crossedPrice;
    [SerializeField]
    protected TextMeshController realPrice;
    [SerializeField]
    protected tk2dUIItem buttonPurchase;

    public virtual void Init()
    {
        PaymentController controller = AppController.GetInstance().PaymentController;
        realPrice.Text = controller.GetPriceForPackage(Type);
        realPrice.Commit();
        
        if(crossedPrice != null)
        {
            crossedPrice.Text = controller.GetOldPrice(Type).ToString("F2");
            crossedPrice.Commit();
        }
    }

    protected virtual void OnEnable()
    {
        buttonPurchase.OnClickUIItem += buttonPurchase_OnClickUIItem;
    }

    protected virtual void OnDisable()
    {
        buttonPurchase.OnClickUIItem -= buttonPurchase_OnClickUIItem;
    }

    private void buttonPurchase_OnClickUIItem(tk2dUIItem obj)
    {
        if(OnPackageButtonPressed != null)
        {
            OnPackageButtonPressed(Type);
        }
    }
}
