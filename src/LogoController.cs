using UnityEngine;

/// <summary>
/// Overlay kept across scenes that shows the logo and loading screens: the first loading screen
/// at start-up, the logo over the menu, and the loading screen between scenes, placed at the
/// current scene's background point.
/// </summary>
public class LogoController : MonoBehaviour
{
  public GameObject FirstLoadingLayout;
  public GameObject MenuLayout;
  public GameObject LoadingLayout;
  public tk2dSprite[] Logos;

  private Transform _backgroundPoint;

  /// <summary>
  /// Hides every layout; start-up then shows the one it needs.
  /// </summary>
  public void Initalize()
  {
    FirstLoadingLayout.SetActive(false);
    MenuLayout.SetActive(false);
    LoadingLayout.SetActive(false);
  }

  public void SetActiveFirstLoadingLayout(bool isEnabled)
  {
    ChangeLogoSprite();
    FirstLoadingLayout.SetActive(isEnabled);
  }

  /// <summary>
  /// The menu logo sits at the menu's point. Once the menu shows, both loading screens go.
  /// </summary>
  public void SetActiveMenuLayout(bool isEnabled, Transform backgroundPoint)
  {
    if (isEnabled)
    {
      FirstLoadingLayout.SetActive(false);
      LoadingLayout.SetActive(false);
      MenuLayout.transform.position = backgroundPoint.position;
      ChangeLogoSprite();
    }
    MenuLayout.SetActive(isEnabled);
  }

  /// <summary>
  /// The loading screen covers the scene being left, so the menu logo goes with it; hiding it
  /// also ends the first loading screen.
  /// </summary>
  public void SetActiveLoading(bool isEnabled)
  {
    if (isEnabled)
    {
      MenuLayout.SetActive(false);
      RefreshCurrentPosition();
    }
    else
    {
      FirstLoadingLayout.SetActive(false);
    }
    LoadingLayout.SetActive(isEnabled);
  }

  public void SetBackgrondPoint(Transform backgroundPoint)
  {
    _backgroundPoint = backgroundPoint;
  }

  /// <summary>
  /// Moves the loading screen to the background point, unless that point's scene is gone.
  /// </summary>
  public void RefreshCurrentPosition()
  {
    if (_backgroundPoint != null)
    {
      LoadingLayout.transform.position = _backgroundPoint.position;
    }
  }

  /// <summary>
  /// The Russian logo for Russian, the English one for every other language.
  /// </summary>
  public void ChangeLogoSprite()
  {
    string spriteName = LangManager.GetCurrentLanguage() == LangType.RU ? "logo_ru" : "logo_en";
    foreach (tk2dSprite logo in Logos)
    {
      logo.SetSprite(spriteName);
    }
  }
}
