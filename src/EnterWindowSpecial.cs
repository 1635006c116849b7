/*
 * Entry variant of the motivation window that also tells the special-season user data the entry
 * window was closed, whether the player pressed close or play.
 */
using UnityEngine;

public class EnterWindowSpecial : BaseMotivationWindowSpecial
{

    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        base.tk2dOnCloseButtonPressed(item);
        SpecialSeasonUserDataHolder.OnEnterWindowClosed();
    }

    protected override void OnPlayButtonPressed(tk2dUIItem obj)
    {
        base.OnPlayButtonPressed(obj);
        SpecialSeasonUserDataHolder.OnEnterWindowClosed();
    }
}
