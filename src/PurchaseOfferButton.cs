/*
 * Purchase button that holds one PurchaseType set by Init and raises OnButtonPressed with it on
 * each tap; it writes a price only when _isPriceOnButton is set.
 */
using UnityEngine;
using I2.Loc;

public class PurchaseOfferButton : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem _button;

    [SerializeField]
    protected TextMeshController _textMeshController;

    [SerializeField]
    private bool _isPriceOnButton;

    private PurchaseType _type;

    public event System.Action<PurchaseType> OnButtonPressed;

    public void Init(PurchaseType type)
    {
        _type = type;
    }

   private void OnEnable()
    {
        _button.OnClickUIItem += Ontk2dButtonPressed;
    }

    private void OnDisable()
    {
        _button.OnClickUIItem -= Ontk2dButtonPressed;
    }

    private void Ontk2dButtonPressed(tk2dUIItem obj)
    {
        // With no subscribers the tap goes unreported instead of throwing.
        if (OnButtonPressed != null)
        {
            OnButtonPressed(_type);
        }
    }

    /// <summary>
    /// With the flag cleared, whatever text the button already has stays as is.
    /// </summary>
    public virtual void RefreshPrice(string priceString)
    {
        if (!_isPriceOnButton)
        {
            return;
        }

        _textMeshController.Text = priceString;
        _textMeshController.Commit();
    }
}
