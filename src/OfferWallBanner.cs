using UnityEngine;

/// <summary>
/// One banner on the offer wall: it shows a copy of the loaded picture, and a tap opens the
/// promoted project and reports the click.
/// </summary>
public class OfferWallBanner : MonoBehaviour
{
  [SerializeField]
  private tk2dUIItem _button;

  private OfferWallBannerCompleteInfo _info;
  private int _bannersCount;

  /// <summary>
  /// bannersCount is the number of banners on the wall, sent with the click.
  /// </summary>
  public void Init(OfferWallBannerCompleteInfo info, int bannersCount)
  {
    _info = info;
    _bannersCount = bannersCount;
    if (info.Sprite != null)
    {
      GameObject picture = (GameObject)Instantiate(info.Sprite.gameObject);
      picture.transform.parent = transform;
      picture.transform.localPosition = Vector3.zero;
      picture.SetActive(true);
    }
  }

  private void OnEnable()
  {
    _button.OnClickUIItem += OnClick;
  }

  private void OnDisable()
  {
    _button.OnClickUIItem -= OnClick;
  }

  private void OnClick(tk2dUIItem obj)
  {
    Application.OpenURL(_info.BannerInfo.ClickUrl);
    CrossPromoAnalytics.SendEvent(CrossPromoAnalytics.GetEventJson("click", AppController.GetInstance().OfferWallLoader.ClientInfo, _info.BannerInfo));
    CrossPromoAnalytics.SendOfferWallClick(_info.BannerInfo.ProjectSlug, _bannersCount);
  }
}
