using System;

/// <summary>
/// Offered when the moves or the time of a level run out: buy more for coins, get a few for free
/// by watching a video (once per level), or give up. The window closes before it reports.
/// </summary>
public class EndMovesWindow : BaseInfoWindow
{
  public tk2dUIItem BuyButton;
  public tk2dUIItem FreeButton;
  public TextMeshController PriceText;

  private LooseReason _reason;
  private Action<EndMovesWindowResut> _callback;

  public void Init(LooseReason reason, Action<EndMovesWindowResut> callback)
  {
    _reason = reason;
    _callback = callback;
    PriceText.Text = String.Format(LangManager.GetText(LangElement.EndMovesWindowMessage2), Constants.MOVES_PRICE);
    PriceText.Commit();
    FreeButton.gameObject.SetActive(AdHelper.IsAdsAvailable && !FreeMovesController.Instance.IsFreeMovesUsedInThisGame);
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    BuyButton.OnClickUIItem += OnBuyButtonPressed;
    FreeButton.OnClickUIItem += OnFreeButtonPressed;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    BuyButton.OnClickUIItem -= OnBuyButtonPressed;
    FreeButton.OnClickUIItem -= OnFreeButtonPressed;
  }

  /// <summary>
  /// With too few coins the bank opens and this window stays.
  /// </summary>
  private void OnBuyButtonPressed(tk2dUIItem obj)
  {
    if (UserDataHolder.CheckCoins(Constants.MOVES_PRICE))
    {
      UserDataHolder.BuyMoves();
      bool isSpecial = AppController.GetInstance().SpecialMode != SpecialSeasonMode.None;
      Finish(EndMovesWindowResutType.Purchase, isSpecial ? Constants.MOVES_RESTORED_SPECIAL : Constants.MOVES_RESTORED);
    }
    else
    {
      _windowsController.ShowWindow(WindowType.Bank);
    }
  }

  private void OnFreeButtonPressed(tk2dUIItem obj)
  {
    AdWindowController adWindow = _windowsController.ShowWindow<AdWindowController>(WindowType.Ad);
    adWindow.Init(new RewardData(_reason), null, OnAdWindowClosed);
  }

  private void OnAdWindowClosed(bool isRewarded)
  {
    if (isRewarded)
    {
      FreeMovesController.Instance.IsFreeMovesUsedInThisGame = true;
      Finish(EndMovesWindowResutType.Free, 0);
    }
  }

  protected override void OnButtonClosePressed(tk2dUIItem obj)
  {
    Finish(EndMovesWindowResutType.Canceled, 0);
  }

  private void Finish(EndMovesWindowResutType type, int quantity)
  {
    OnWindowClose();
    _callback(new EndMovesWindowResut { Type = type, Quantity = quantity });
  }
}
