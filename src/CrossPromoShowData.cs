/// <summary>
/// Whether the player may be shown a cross-promo banner now.
/// </summary>
public class CrossPromoShowData
{
  private bool _popupReady;

  public CrossPromoShowData(bool popupReady)
  {
    _popupReady = popupReady;
  }

  /// <summary>
  /// True until a banner was shown in this session.
  /// </summary>
  public bool IsLevelReady()
  {
    return _popupReady;
  }
}
