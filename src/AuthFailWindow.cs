/*
 * Tells the user that social login failed, shows the icon of the network that was tried, and
 * offers a retry. The retry button sets a flag and closes with the close event. The opener reads
 * that flag through GetRetryState to decide whether to log in again.
 */
using UnityEngine;

public class AuthFailWindow : WindowWithClose 
{
    [SerializeField]
    private tk2dUIItem _retryButton;

    [SerializeField]
    private tk2dSprite _socialIcon;

    /// <summary>
    /// Stays false when the window is closed through the normal close button, which the opener
    /// reads as no retry.
    /// </summary>
    private bool _isRetry;

    public void Initalize(SocialNetworkType type)
    {
        // Default sprite used for network types the switch below does not list.
        string iconName = "vk_icon";

        switch (type)
        {
            case SocialNetworkType.Facebook:
                iconName = "Fb_icon"; break;
            case SocialNetworkType.OK:
                iconName = "ok_icon"; break;
            case SocialNetworkType.VK:
                iconName = "vk_icon"; break;
            case SocialNetworkType.Lanmeza:
                iconName = "Vb_icon"; break;
        }

        _socialIcon.SetSprite(iconName);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _retryButton.OnClickUIItem += OnRetryButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _retryButton.OnClickUIItem -= OnRetryButtonPressed;
    }

    private void OnRetryButtonPressed(tk2dUIItem obj)
    {
        _isRetry = true;
        CloseWithEvent();
    }

    public bool GetRetryState()
    {
        return _isRetry;
    }
}
