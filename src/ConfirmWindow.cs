/*
 * Asks the player to confirm a social-network action: the icon matches the chosen network, yes
 * runs the caller's action and closes, and close only closes.
 */
using System;
using UnityEngine;

public class ConfirmWindow : BaseWindow
{
    public tk2dUIItem ButtonYes;
    public tk2dUIItem ButtonClose;
    public tk2dSprite SocialIcon;

    public Action<tk2dUIItem> ButtonYesClick;

    private void OnEnable()
    {
        ButtonYes.OnClickUIItem += ButtonYes_OnClickUIItem;
        ButtonClose.OnClickUIItem += ButtonNo_OnClickUIItem;
    }

    private void OnDisable()
    {
        ButtonYes.OnClickUIItem -= ButtonYes_OnClickUIItem;
        ButtonClose.OnClickUIItem -= ButtonNo_OnClickUIItem;
    }

    private void ButtonYes_OnClickUIItem(tk2dUIItem obj)
    {
        // The delegate is called without a null check, so Init must set it before a yes press can
        // happen.
        ButtonYesClick(obj);
        OnWindowClose();
    }

    private void ButtonNo_OnClickUIItem(tk2dUIItem obj)
    {
        OnWindowClose();
    }

    public void Init(SocialNetworkType GoingType, Action<tk2dUIItem> YesCallback)
    {
        ButtonYesClick = YesCallback;
        switch (GoingType)
        {
            // None leaves the icon as it is, and any value outside the listed ones throws.
            case SocialNetworkType.None:
                break;
            case SocialNetworkType.Facebook:
                SocialIcon.SetSprite("Fb_icon");
                break;
            case SocialNetworkType.VK:
                SocialIcon.SetSprite("vk_icon");
                break;
            case SocialNetworkType.OK:
                SocialIcon.SetSprite("ok_icon");
                break;
            default:
                throw new ArgumentOutOfRangeException("GoingType");
        }
    }
}
