/*
 * Start window for special levels. Play starts the battle for the current level, raises the
 * window-destroy event and closes the window. The header shows the readable level number in the
 * localized template, drawn with the current language font.
 */
using UnityEngine;

public class LevelStartWindowSpecial : BaseLevelSpecialWindow
{

    protected override void OnPlayButtonPressed(tk2dUIItem obj)
    {
        AppController.GetInstance().StartBattle();
        FireOnWindowDestroyEvent();
        OnWindowClose();
    }

    protected override void RefreshHeader()
    {
        string levelNumber = AppController.GetInstance().GetCurrentReadableLevelNubmer().ToString();
        string headerText = string.Format(LangManager.GetText(LangElement.LevelStartWindowHeader), levelNumber);

        _headerTextMesh.Text = headerText;
        _headerTextMesh.ChangeFont(LangManager.GetCurrentFont());
        _headerTextMesh.Commit();
    }
}
