/*
 * Button for one BonusPackageType that reports itself through OnButtonPressed when its tk2d item
 * is clicked, subscribing only while enabled. On Start it localizes the "buy for" label.
 */
using UnityEngine;
using System;

public class BonusPackageButton : MonoBehaviour
{
    public event Action<BonusPackageButton> OnButtonPressed;

    [SerializeField]
    private tk2dUIItem _mainButton;
    [SerializeField]
    protected BonusPackageType _type;
	[SerializeField]
    protected TextMeshController _buyForText;

    private void Start()
    {
        LocalizeButtonsText();
    }

    private void OnEnable()
    {
        _mainButton.OnClickUIItem += OnMainButtonPressed;
    }

    private void OnDisable()
    {
        _mainButton.OnClickUIItem -= OnMainButtonPressed;
    }

    private void OnMainButtonPressed(tk2dUIItem obj)
    {
        if (OnButtonPressed != null)
        {
            OnButtonPressed(this);
        }
    }

    public BonusPackageType GetPackageType()
    {
        return _type;
    }

    protected virtual void LocalizeButtonsText()
    {
        string buyForText = LangManager.GetText(LangElement.BuyFor);
        // The localized template is formatted with an empty argument, so any placeholder is
        // blanked and only the surrounding text remains. Subclasses may override this method.
        string toPrintString = string.Format(buyForText, string.Empty);
        _buyForText.Text = toPrintString;
        _buyForText.ChangeFont(LangManager.GetCurrentFont());
        _buyForText.Commit();
    }
}
