/*
 * Window with a close button whose click closes the window; the handler is attached only while
 * enabled, and subclasses extend OnEnable and OnDisable.
 */
using UnityEngine;

public class BaseInfoWindow : BaseWindow 
{
    public tk2dUIItem CloseButton;

    #region Events
    
    protected virtual void OnEnable()
    {
        CloseButton.OnClickUIItem += OnButtonClosePressed;
    }

    protected virtual void OnDisable()
    {
        CloseButton.OnClickUIItem -= OnButtonClosePressed;
    }

    protected virtual void OnButtonClosePressed(tk2dUIItem obj)
    {
        OnWindowClose();
    }
    #endregion
}
