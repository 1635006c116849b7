using System;
using UnityEngine;

/// <summary>
/// Keeps the cached cross-promo banner, a window for another project of ours, and shows it on
/// request. Lives across scenes and is found by its "CrossPromo" tag or through Instance.
/// </summary>
public class CrossPromo : MonoBehaviour
{
  public static CrossPromo Instance { get; private set; }

  [SerializeField]
  private CrossPromoWindow _banner;
  [SerializeField]
  private string _projectSlug;

  private void Awake()
  {
    if (Instance != null && Instance != this)
    {
      Destroy(gameObject);
      return;
    }
    Instance = this;
    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// Opens a copy of the cached banner and returns true, or returns false when none is cached.
  /// The callback gets whether the player chose to play and the promoted project's slug.
  /// </summary>
  public bool ShowCachedBanner(Action<bool, string> callback)
  {
    if (_banner == null)
    {
      return false;
    }

    GameObject bannerObject = (GameObject)Instantiate(_banner.gameObject);
    bannerObject.SetActive(true);
    CrossPromoWindow window = bannerObject.GetComponent<CrossPromoWindow>();
    window.SetController(AppController.GetInstance().WindowsController);
    window.SetCallback((bool clickPlay) =>
    {
      if (callback != null)
      {
        callback(clickPlay, _projectSlug);
      }
    });
    UserDataHolder.ReportPopUpShowed();
    return true;
  }
}
