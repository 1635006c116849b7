/*
 * SetController must run before OnWindowClose, which clears the active flag and hands the window
 * back to the controller.
 */
using UnityEngine;

/// <summary>
/// Used for basic windows behaviour
/// </summary>
public class BaseWindow : MonoBehaviour
{
    protected WindowsController _windowsController;
    protected bool _isActive;

    public void SetController(WindowsController wc)
    {
        _windowsController = wc;
        _isActive = true;
    }

    protected void OnWindowClose()
    {
		_isActive = false;
		_windowsController.OnWindowClose (this);
    }

}
