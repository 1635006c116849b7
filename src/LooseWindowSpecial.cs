/*
 * Loss window whose close button, after the base close, loads the special season scene
 * asynchronously.
 */
using UnityEngine;

public class LooseWindowSpecial : WindowWithClose
{
    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        base.tk2dOnCloseButtonPressed(item);
        AppController.GetInstance().LoadSceneAsync("special_season");
    }

}
