using System;
using UnityEngine;

/// <summary>
/// Shows the cross-promo banner, a window for another project of ours, with a banner that the
/// offer wall loader has cached from the cross-promo server. Lives across scenes and is found by
/// its "CrossPromo" tag or through Instance.
/// </summary>
public class CrossPromo : MonoBehaviour
{
  private const string WINDOW_PATH = "Windows/CrossPromoWindow";

  public static CrossPromo Instance { get; private set; }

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
  /// Opens the banner window with the first cached banner and returns true, or returns false when
  /// none is cached. The callback gets whether the player chose to play and the banner's project.
  /// </summary>
  public bool ShowCachedBanner(Action<bool, string> callback)
  {
    OfferWallLoader loader = AppController.GetInstance().OfferWallLoader;
    if (loader.LoadedBanners.Count == 0)
    {
      return false;
    }
    OfferWallBannerCompleteInfo banner = loader.LoadedBanners[0];

    GameObject bannerObject = (GameObject)Instantiate(Resources.Load(WINDOW_PATH));
    CrossPromoWindow window = bannerObject.GetComponent<CrossPromoWindow>();
    window.GooglePlayURL = banner.BannerInfo.ClickUrl;
    window.AppStoreURL = banner.BannerInfo.ClickUrl;
    if (banner.Sprite != null)
    {
      window.SetPromoPicture(banner.Sprite.Collection);
    }
    window.SetController(AppController.GetInstance().WindowsController);
    window.SetCallback((bool clickPlay) =>
    {
      if (callback != null)
      {
        callback(clickPlay, banner.BannerInfo.ProjectSlug);
      }
    });
    UserDataHolder.ReportPopUpShowed();
    return true;
  }
}
