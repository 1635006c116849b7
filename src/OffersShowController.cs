/*
 * Decides whether to show the active special-offer window, and opens it. TryShowOfferWindow checks
 * the offer ID and the rules for the call reason, then opens the window whose type name equals
 * that ID. It then records the show time through OffersShowDataHolder and, after a game, clears
 * the gameplay flags in Conditions. Start creates the data holder, the conditions and the
 * singleton, so Instance and every method need Start to have run first.
 */
using System;
using UnityEngine;

public class OffersShowController : MonoBehaviour
{
    /// <summary>
    /// Minutes that must pass between two offers shown after a game.
    /// </summary>
    private const int PAUSE_BETWEEN_OFFERS_AFTER_GAME = 60;

    private static OffersShowController _instance;
    public static OffersShowController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Gameplay flags that other code sets during a game; they are read for after-game offers.
    /// </summary>
    public ConditionsForOffer Conditions;


    private WindowsController _windowsController;
    private OffersShowDataHolder _dataHolder;

    /// <summary>
    /// Returns whether the rules allowed a show. If opening the window throws, the error is logged
    /// and true is still returned.
    /// </summary>
    public bool TryShowOfferWindow(OfferShowCallReason callReason, Action callback)
    {
        string activeOfferId = OfferUserDataHolder.GetActiveOffer();
        if (!string.IsNullOrEmpty(activeOfferId))
        {
            bool canShowOfferWindow = IsOfferWindowAvailable(callReason);

            if (canShowOfferWindow)
            {
                try
                {
                    // The offer ID must be a WindowType member name; otherwise Enum.Parse throws
                    // and nothing is shown or recorded.
                    WindowType type = (WindowType) Enum.Parse(typeof (WindowType), activeOfferId);
                    BaseOfferWindowInitData initData = new BaseOfferWindowInitData();
                    initData.OfferId = activeOfferId;
                    initData.OfferData = OfferUserDataHolder.GetOfferData(activeOfferId);

                    BaseOfferWindow offerWindow = _windowsController.ShowWindow<BaseOfferWindow>(type);
                    offerWindow.Init(initData, callback);
                    // Recorded only after the window has opened, so a failed show does not start
                    // the pause.
                    SetLastShowTime(callReason);
                    if (callReason == OfferShowCallReason.AfterGame)
                    {
                        Conditions.Reset();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return canShowOfferWindow;
        }
        Debug.Log("No active offer!");
        return false;
    }

    /// <summary>
    /// Only AfterGame and StartOrUnpause keep a timestamp. Any other reason logs an error, and the
    /// unchanged data is still written.
    /// </summary>
    private void SetLastShowTime(OfferShowCallReason callReason)
    {
        switch (callReason)
        {
            case OfferShowCallReason.AfterGame:
                _dataHolder.Data.LastShowTimeAfterGame = DateTime.Now;
                break;
            case OfferShowCallReason.StartOrUnpause:
                _dataHolder.Data.LastShowTimeForCommonCondition = DateTime.Now;
                break;
            default:
                Debug.LogError("No implementation for " + callReason);
                break;
        }

        _dataHolder.WriteData();
    }

    /// <summary>
    /// Same effect as SetLastShowTime with AfterGame.
    /// </summary>
    private void SetLastShowTimeAfterGame()
    {
        _dataHolder.Data.LastShowTimeAfterGame = DateTime.Now;
        _dataHolder.WriteData();
    }

    private bool IsOfferWindowAvailable(OfferShowCallReason callReason)
    {
        switch (callReason)
        {
            case OfferShowCallReason.StartOrUnpause:
                // Needs a full day since the last start or unpause show, no open windows, and the
                // level check to pass.
                bool canAtomShowing = 
                    (DateTime.Now - _dataHolder.Data.LastShowTimeForCommonCondition).TotalDays >= 1 &&
                    _windowsController.GetWindowsCount() <= 0 &&
                    UserDataHolder.IsLevelPassed(0,9, LevelType.Normal);
                return canAtomShowing;
            case OfferShowCallReason.AfterGame:
                // Example: a show 45 minutes ago gives 45 < 60, so the method returns false before
                // the conditions are read.
                if ((DateTime.Now - _dataHolder.Data.LastShowTimeAfterGame).TotalMinutes < PAUSE_BETWEEN_OFFERS_AFTER_GAME ||
                    !UserDataHolder.IsLevelPassed(0,9, LevelType.Normal))
                    return false;
                return Conditions.IsAnyConditionsCompleted();
            case OfferShowCallReason.AfterPaywall:
                // After the paywall, no time or level rule applies.
                return true;
            default:
                Debug.LogError("No implementation for " + callReason);
                return false;
        }
    }

    private void Start()
    {
        _instance = this;
        _dataHolder = new OffersShowDataHolder();
        _windowsController = AppController.GetInstance().WindowsController;
        Conditions = new ConditionsForOffer();
    }

    public class ConditionsForOffer
    {
        public bool IsUserLaunchedGame;
        public bool IsUserBoughtBonus;
        public bool IsUserUsedBonus;
        public bool IsUserUsedLastBonus;
        public bool IsUserBoughtMoves;
        public bool IsUserCancelledBankForBonus;
        public bool IsUserCancelledBankForMoves;

        /// <summary>
        /// Requires a launched game plus one trigger. Buying moves counts only while the player
        /// holds fewer than 300 coins.
        /// </summary>
        public bool IsAnyConditionsCompleted()
        {
            if (IsUserLaunchedGame)
            {
                return
                (IsUserBoughtBonus && IsUserUsedBonus) ||
                IsUserUsedLastBonus ||
                (IsUserBoughtMoves && UserDataHolder.GetCoins() < 300) ||
                IsUserCancelledBankForBonus ||
                IsUserCancelledBankForMoves;
            }
            return false;
        }

        /// <summary>
        /// Called after an after-game show so that the next offer needs fresh triggers.
        /// </summary>
        public void Reset()
        {
            IsUserLaunchedGame = false;
            IsUserBoughtBonus = false;
            IsUserUsedBonus = false;
            IsUserUsedLastBonus = false;
            IsUserBoughtMoves = false;
            IsUserCancelledBankForBonus = false;
            IsUserCancelledBankForMoves = false;
        }
    }
}
