/*
 * Success panel whose confirm button raises LayoutEvent with the value true; the click handler is
 * attached only while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AuthWindowLayoutSuccess : AuthWindowLayout {

    [SerializeField]
    private tk2dUIItem _confirmButton;

    private void OnEnable()
    {
        _confirmButton.OnClickUIItem += OnConfirmPressed;
    }

    private void OnDisable()
    {
        _confirmButton.OnClickUIItem -= OnConfirmPressed;
    }

    private void OnConfirmPressed(tk2dUIItem obj)
    {
        FireLayoutEvent(true);
    }
}
