/*
 * Sets the button's flag sprite from Language. RU gets its own icon, and every other language
 * falls back to the English one.
 */
using UnityEngine;

public class MenuGUILanguageButton : MonoBehaviour 
{
    public LangType Language;

	public tk2dSprite LangIcon;

	public void RefreshButtonIcon()
	{
        switch (Language)
        {
            case LangType.RU:
                LangIcon.SetSprite("iconRu");

                break;
            default:
                LangIcon.SetSprite("iconEn");

                break;
        }
	}
}
