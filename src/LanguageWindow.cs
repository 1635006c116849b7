using UnityEngine;

/// <summary>
/// The settings' choice of language: one button per offered language. A choice changes the
/// texts' language, is saved with the options, and closes the window.
/// </summary>
public class LanguageWindow : WindowWithClose
{
  [SerializeField]
  private MenuGUILanguageButton[] _buttons;

  private void Start()
  {
    foreach (MenuGUILanguageButton button in _buttons)
    {
      button.RefreshButtonIcon();
    }
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    foreach (MenuGUILanguageButton button in _buttons)
    {
      button.GetComponent<tk2dUIItem>().OnClickUIItem += OnLanguageButtonPressed;
    }
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    foreach (MenuGUILanguageButton button in _buttons)
    {
      button.GetComponent<tk2dUIItem>().OnClickUIItem -= OnLanguageButtonPressed;
    }
  }

  /// <summary>
  /// The menu, when open, shows its texts in the new language at once.
  /// </summary>
  private void OnLanguageButtonPressed(tk2dUIItem item)
  {
    LangType language = item.GetComponent<MenuGUILanguageButton>().Language;
    LangManager.ChangeLanguage(language);
    UserDataHolder.Options.Language = language;
    UserDataHolder.SaveOptions();
    AppController.GetInstance().ReportLocalizationChange();
    MenuGUIController menu = FindObjectOfType<MenuGUIController>();
    if (menu != null)
    {
      menu.RefreshLocalization();
    }
    CloseWithEvent();
  }
}
