/*
 * Holds the player's saved progress, wallet and boosters in one static UserData record read
 * through PlayerPrefsSaver, plus in-memory state for offers, life refill timers and
 * unlimited-lives mode. LoadUserData must run first: most members dereference _userData without a
 * null check, and loading recomputes daily bonus, cross-promo, lives and offers from stored
 * timestamps. Mutating methods usually change a field, persist the whole record with WriteUserData
 * and raise OnCoinsChanged when coins move. Some, such as IncreaseAttemtps, ReportPopUpShowed and
 * BackLiveAtWin, only change memory and rely on a later write. Timestamps are stored as
 * "yyyy.MM.dd HH:mm:ss" strings and compared against local DateTime.Now after DateTime.Parse.
 */
using System;
using ServerDataModel;
using UnityEngine;
using System.Collections.Generic;

public class UserDataHolder
{
    /// <summary>
    /// The single loaded record; null until LoadUserData runs. GetLives, GetCoins, GetBonus and
    /// GetStarsForSeason return 0 on null; the other members dereference it directly.
    /// </summary>
    static UserData _userData;
    /// <summary>
    /// Filled by LoadOptions and persisted by SaveOptions, separately from _userData;
    /// PrepareMessage reads its Language.
    /// </summary>
    public static UserOptions Options;

    /// <summary>
    /// Seconds counted into the current life refill period of 1800 seconds. CalcualteLives sets it
    /// from the stored LiveTime, IncreaseTimer advances it, and it is pinned to 1800 whenever lives
    /// are full.
    /// </summary>
    private static float _timer;
    /// <summary>
    /// Copy of the life count taken at StartBattle, raised together with real lives during refill
    /// and capped at 5; never saved.
    /// </summary>
    static int _fakeLives;

    /// <summary>
    /// Seconds elapsed since unlimited mode started, not seconds remaining; CalcualteLives sets it
    /// and IncreaseTimer advances it while the mode is on.
    /// </summary>
    private static int _unlimitedTime;
    private static bool _isUnlimitedEnabled = false;

    /// <summary>
    /// Kept only in memory for the session; WriteUserData does not save either value.
    /// </summary>
    public static Vector3 PreviousMapPosition = Vector3.zero;
    public static int PreviousSeason = -1;

    #region Action window part

    /// <summary>
    /// Active offer tier, chosen from TotalPurchased: 0 gives the first, under 20 the second,
    /// anything else VIP. Held only in memory; the start moment is persisted in PrevOfferStartTime.
    /// </summary>
    static bool _firstOffer = false;
    static bool _secondOffer = false;
    static bool _vipOffer = false;
    /// <summary>
    /// Seconds since the active offer started; IncreaseOfferTimer counts it up to 3600 and
    /// CalcualteTimeOffer restores it from the stored start time.
    /// </summary>
    static float _offerTimer;
    /// <summary>
    /// Ended battles counted up to 3; offers start automatically only once it has reached 3.
    /// </summary>
    static int _offerSessionCounter;
    /// <summary>
    /// True when no offer has started before or the last start is at least 24 hours old; set only
    /// by CalcualteTimeOffer.
    /// </summary>
    static bool _isTimeReady = false;
    /// <summary>
    /// Cycles 0, 1, 2, 3, 0 on every IncreaseOfferSessionCounter call, so IsCanShowOfferWindow is
    /// true after the 3rd, 7th, 11th call and so on.
    /// </summary>
    private static int _offerGamesCount;

    /// <summary>
    /// Raised by FireOnCoinsChangedEvent after coin balances change.
    /// </summary>
    public static event Action OnCoinsChanged;
    //It should be update only one time per hour. 
    public static event Action OnOfferStatusChanges;
    /// <summary>
    /// Raised on every IncreaseTimers call, after the offer timer has advanced.
    /// </summary>
    public static event Action OnTimersChanged;

    #endregion

    #region ChangeTutorialComleteState
    public static bool IsSelectionTutorialComplete()
    {
        return _userData.TutorialSelectionComplete;
    }

    public static void ReportSelectionTutorialCompleted()
    {
        _userData.TutorialSelectionComplete = true;
        WriteUserData();
    }

    /// <summary>
    /// Passing level 0 of season 0 in Normal mode (Stars above 0) counts as completion even if the
    /// tutorial flag was never set.
    /// </summary>
    public static bool IsNormalModeCompleted()
    {
        if (IsLevelPassed(0, 0, LevelType.Normal))
        {
            return true;
        }

        return _userData.TutorialNormalModeComplete;
    }

    public static void ReportNormalModeTutorialComplete()
    {
        _userData.TutorialNormalModeComplete = true;
        WriteUserData();
    }

    /// <summary>
    /// Jar mode counts as passed when the first level has Moves above 0, the field EndBattleNormal
    /// fills for Jar wins.
    /// </summary>
    public static bool IsJarModeCompleted()
    {
        if (IsLevelPassed(0, 0, LevelType.Jar))
        {
            return true;
        }
        return _userData.TutorialJarModeComplete;
    }

    public static void ReportJarModeTutorialComplete()
    {
        _userData.TutorialJarModeComplete = true;
        WriteUserData();
    }

    /// <summary>
    /// Time mode counts as passed when the first level has Time above 0, as IsLevelPassed judges
    /// it.
    /// </summary>
    public static bool IsTimeModeTutorialComplete()
    {
        if (IsLevelPassed(0, 0, LevelType.Time))
        {
            return true;
        }

        return _userData.TutorialTimeModeComplete;
    }

    public static void ReportTimeModeTutorialComplete()
    {
        _userData.TutorialTimeModeComplete = true;        
        WriteUserData();
    }
    #endregion

    #region getUserData

    public static bool GetFirstAction()
    {
        return _firstOffer;
    }

    public static bool GetSecondAction()
    {
        return _secondOffer;
    }

    public static bool GetVipAction()
    {
        return _vipOffer;
    }

    /// <summary>
    /// More than one flag can be true at once, because the code that sets a tier does not clear the
    /// others.
    /// </summary>
    public static bool IsAnyOfferAvaliable ()
    {
        return _firstOffer || _secondOffer || _vipOffer;
    }

    public static float GetOfferTimer()
    {
        return _offerTimer;
    }

    #endregion

    #region Actions
    /// <summary>
    /// Rebuilds offer state from PrevOfferStartTime and LastOfferPurchaseTime, then may start a new
    /// offer. Within 24 hours of an offer purchase nothing changes and the cooldown counts as not
    /// ready. Otherwise: no stored start makes it ready; a start under one hour old re-enables the
    /// tier and restores the timer, for example 20 minutes ago gives _offerTimer 1200; one to 24
    /// hours clears the flags without readiness; 24 hours or more clears them and marks it ready.
    /// </summary>
    public static void CalcualteTimeOffer()
    {
        // Reset first so that each path below that does not set it leaves the cooldown as not
        // ready.
        _isTimeReady = false;
        if (!string.IsNullOrEmpty(_userData.PrevOfferStartTime))
        {
            if (IsLastOfferReady())
            {
                DateTime previousAction = DateTime.Parse(_userData.PrevOfferStartTime);
                TimeSpan timer = DateTime.Now - previousAction;

                // A start time in the future, from a clock moved back, leaves the flags untouched.
                if (timer.TotalSeconds > 0)
                {
                    if (timer.TotalHours < 24)
                    {
                        if (timer.TotalSeconds < 3600)
                        {
                            // TotalPurchased is the running sum of prices added in
                            // ReportPurchaseForAction; a sum of 5 selects the second tier, 20 or
                            // more selects VIP.
                            if (_userData.TotalPurchased == 0)
                            {
                                _firstOffer = true;
                            }
                            else if (_userData.TotalPurchased < 20f)
                            {
                                _secondOffer = true;
                            }
                            else
                            {
                                _vipOffer = true;
                            }

                            _offerTimer = (float)timer.TotalSeconds;
                        }
                        else
                        {
                            _firstOffer = false;
                            _secondOffer = false;
                            _vipOffer = false;
                        }
                    }
                    else
                    {
                        _firstOffer = false;
                        _secondOffer = false;
                        _vipOffer = false;
                        _isTimeReady = true;
                    }
                }
            }
        }
        else
        {
            _isTimeReady = true;
        }

        // A fresh offer needs both the elapsed cooldown and three counted battles, and never
        // replaces one already active.
        if (_isTimeReady && _offerSessionCounter >= 3)
        {
            if (!IsAnyOfferAvaliable()) {
                TryStartOffers();
            }
        }
    }
        
    /// <summary>
    /// Picks the tier with the same thresholds as CalcualteTimeOffer, stamps the start time and
    /// zeroes the timer. The new PrevOfferStartTime reaches storage only when a later WriteUserData
    /// runs.
    /// </summary>
    private static void TryStartOffers()
    {
        if (_userData.TotalPurchased == 0)
        {
            _firstOffer = true;
        }
        else if (_userData.TotalPurchased < 20f)
        {
            _secondOffer = true;
        }
        else
        {
            _vipOffer = true;
        }

        _userData.PrevOfferStartTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        _offerTimer = 0;
        FireOnOffersStatusChanges();
    }

    public static void FireOnOffersStatusChanges()
    {
        if (OnOfferStatusChanges != null)
        {
            OnOfferStatusChanges();
        }
    }
    
    /// <summary>
    /// The first two calls only count up; the third and each later call hold the counter at 3 and
    /// start an offer if none is active and the cooldown is ready.
    /// </summary>
    public static void IncreaseOfferSessionCounter()
    {
        if (_offerSessionCounter < 2)
        {
            _offerSessionCounter++;
        }
        else
        {
            _offerSessionCounter = 3;
            if (!IsAnyOfferAvaliable()) {
                if (_isTimeReady)
                {
                    TryStartOffers();
                }
            }
        }
        
        if (_offerGamesCount < 3)
        {
            _offerGamesCount++;
        }
        else {
            _offerGamesCount = 0;
        }
    }
    
    /// <summary>
    /// True when no offer was ever bought or the last purchase is more than 24 hours old; a
    /// purchase stamp in the future gives false.
    /// </summary>
    static bool IsLastOfferReady() {
        if (string.IsNullOrEmpty (_userData.LastOfferPurchaseTime)) 
        {
            return true;
        }
        DateTime lastPurchase = DateTime.Parse (_userData.LastOfferPurchaseTime);
        TimeSpan timer = DateTime.Now - lastPurchase;

        if (timer.TotalHours > 0 && timer.TotalHours > 24) 
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the offer timer up while an offer is active. Once it reaches 3600, each call re-runs
    /// CalcualteTimeOffer, which clears the flags when the stored start is at least an hour old,
    /// and notifies listeners; with no offer active the timer stops.
    /// </summary>
    public static void IncreaseOfferTimer()
    {        
        if (IsAnyOfferAvaliable())
        {
            if (_offerTimer < 3600)
            {
                _offerTimer++;
            }
            else
            {
                CalcualteTimeOffer();
                FireOnOffersStatusChanges();
            }
        }
    }
    
    /// <summary>
    /// Clears every tier and stamps the purchase time. With a start time on record,
    /// IsLastOfferReady then stays false for 24 hours, so the recalculation leaves all flags off;
    /// ReportPurchaseForAction persists the result afterwards.
    /// </summary>
    private static void ReportOfferPurchsed()
    {                
        _firstOffer = false;
        _secondOffer = false;
        _vipOffer = false;

        _userData.LastOfferPurchaseTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        CalcualteTimeOffer();
        FireOnOffersStatusChanges();
    }

    /// <summary>
    /// True only at the fourth step of the _offerGamesCount cycle.
    /// </summary>
    public static bool IsCanShowOfferWindow()
    {
        return _offerGamesCount == 3;
    }

    /// <summary>
    /// Advances only the offer timer; the life timer has its own IncreaseTimer.
    /// </summary>
    public static void IncreaseTimers()
    {        
        IncreaseOfferTimer();
        if (OnTimersChanged != null)
        {
            OnTimersChanged();
        }
    }

    #endregion

    #region Lives

    public static bool GetUnlimitedState()
    {
        return _isUnlimitedEnabled;
    }

    public static int GetUnlimitedTime()
    {
        return _unlimitedTime;
    }

    /// <summary>
    /// Returns 0 before LoadUserData instead of dereferencing the null record.
    /// </summary>
    public static int GetLives()
    {
        if (_userData != null)
        {
            return _userData.Lives;
        }
        else
        {
            return 0;
        }
    }

    public static int GetFakeLives()
    {
        return _fakeLives;
    }

    #endregion
    #region LevelSelection
    /// <summary>
    /// Finds the level the player should continue from and the conches per opened season. Each
    /// scored level moves the pointer to the level after it; past a season's end it moves to level
    /// 0 of the next season if that season is opened, otherwise it stays on the last scored level.
    /// Example: season 0 with levels 0 to 4 scored gives season 0, level 5. With no score on the
    /// very first level the result is season 0, level 0 and no conch counts.
    /// </summary>
    public static OpenedLevelData GetOpenedLevel()
    {
        int conchesCount = 0;
        int openedLevel = 0;
        int openedSeason = 0;
        OpenedLevelData data = new OpenedLevelData ();

        if (_userData.Seasons [0].Levels [0].Score == 0) {
            //empty data
        } else {
            for (int i = 0; i < _userData.Seasons.Length; i++) {
                if (_userData.Seasons [i].IsOpened) {
                    // One conch each for a nonzero Score, Moves and Time, so a level contributes 0
                    // to 3; Moves and Time count even on a level without a score.
                    conchesCount = 0;
                    for (int j = 0; j < _userData.Seasons [i].Levels.Length; j++) {
                        if (_userData.Seasons [i].Levels [j].Score != 0) {
                            int nextLevel = j + 1;
                            int nextSeason = i + 1;

                            if (nextLevel < _userData.Seasons[i].Levels.Length){
                                openedLevel = nextLevel;
                                openedSeason = i;
                            }
                            else {
                                if( nextSeason < _userData.Seasons.Length && _userData.Seasons[nextSeason].IsOpened ){
                                    openedLevel = 0;
                                    openedSeason = nextSeason;
                                }
                                else {
                                    openedLevel = j;
                                    openedSeason = i;
                                }                                
                            }
                            conchesCount++;
                        }

                        if (_userData.Seasons [i].Levels [j].Moves > 0) {
                            conchesCount++;                           
                        }

                        if (_userData.Seasons [i].Levels [j].Time > 0) {
                            conchesCount++;
                        }
                    }
                    data.Conches [i] = conchesCount;
                }
            }
        }

        data.OpenedLevel = openedLevel;
        data.OpenedSeason = openedSeason;

        // The paywall needs the pointer on the fixed index 39 of a season whose level 39 is scored
        // while the next season exists but is locked; an opened next season would have moved the
        // pointer to its level 0.
        if (openedSeason + 1 < _userData.Seasons.Length
            && _userData.Seasons[openedSeason + 1].IsOpened == false
            && openedLevel == 39
            && _userData.Seasons[openedSeason].Levels[39].Score > 0)
        {
            data.PaywallReady = true;            
        }

        // Side effect: the result is also stored on AnalyticsSender.OLevelData before returning.
        AnalyticsSender.OLevelData = data;
        return data;
    }

    public static int GetSeasonNumberFromLevel (int levelNumber)
    {
        // Integer division drops the remainder, so a global level number maps to its zero-based
        // season; the last level of season N falls at N times the constant plus the constant minus
        // 1.
        return levelNumber / Constants.MAX_LEVEL_IN_SEASON;
    }

    /// <summary>
    /// Picks the mode from saved results: more than one star gives Jar, and Moves above 0 together
    /// with more than two stars gives Time. Example: 3 stars and 0 moves gives Jar, 3 stars and 5
    /// moves gives Time, 1 star gives Normal.
    /// </summary>
    public static LevelType GetOpenedLevelType (int season, int level)
    {
        LevelType type = LevelType.Normal;
        if (_userData.Seasons [season].Levels [level].Stars > 1) {
            type = LevelType.Jar;
        }
        if (_userData.Seasons [season].Levels [level].Moves > 0) {
            if (_userData.Seasons [season].Levels [level].Stars > 2) {
                type = LevelType.Time;
            }
        }

        return type;
    }
    
    public static bool IsSeasonOpened(int season)
    {
        return _userData.Seasons[season].IsOpened;
    }

    /// <summary>
    /// Same three tests as the conch count in GetOpenedLevel, so the result ranges from 0 to 3.
    /// </summary>
    public static int GetSeashellsForLevel (int season, int level)
    {
        int shells = 0;

        if (_userData.Seasons [season].Levels [level].Score > 0) {
            shells++;
        }
        if (_userData.Seasons [season].Levels [level].Moves > 0) {
            shells++;
        }
        if (_userData.Seasons [season].Levels [level].Time > 0) {
            shells++;
        }
        return shells;
    }

    /// <summary>
    /// Sum of GetSeashellsForLevel over the season, at most three times its level count.
    /// </summary>
    public static int GetConchesForSeason (int season)
    {
        int count = 0;
        for (int i = 0; i < _userData.Seasons[season].Levels.Length; i++) {
            if (_userData.Seasons [season].Levels [i].Score > 0) {
                count++;
            }
            if (_userData.Seasons [season].Levels [i].Moves > 0) {
                count++;
            }
            if (_userData.Seasons [season].Levels [i].Time > 0) {
                count++;
            }
        }
        return count;
    }

    public static int GetStarsForLevel (int season, int level)
    {
        return _userData.Seasons [season].Levels [level].Stars;
    }

    /// <summary>
    /// Null-guarded unlike its neighbours; nonpositive star values are skipped.
    /// </summary>
    public static int GetStarsForSeason(int season)
    {
        int count = 0;
        if (_userData == null) return count;

        for (int i = 0; i < _userData.Seasons[season].Levels.Length; i++)
        {
            if (_userData.Seasons[season].Levels[i].Stars > 0)
            {
                count += _userData.Seasons[season].Levels[i].Stars;
            }
        }

        return count;
    }

    /// <summary>
    /// Needs at least two recorded attempts in that mode; a single attempt returns false.
    /// </summary>
    public static bool IsLevelPlayedBefore (int season, int level, LevelType type)
    {
        switch (type) {
        case LevelType.Normal:
            return _userData.Seasons [season].Levels [level].NormalAttempts > 1;

        case LevelType.Jar:
            return _userData.Seasons [season].Levels [level].JarAttempts > 1;

        case LevelType.Time:
            return _userData.Seasons [season].Levels [level].TimeAttempts > 1;
                
        default:
            return false;
        }
    }

    public static int GetLevelAttempt (int season, int level, LevelType type)
    {
        switch (type) {
        case LevelType.Normal:
            return _userData.Seasons [season].Levels [level].NormalAttempts;

        case LevelType.Jar:
            return _userData.Seasons [season].Levels [level].JarAttempts;

        case LevelType.Time:
            return _userData.Seasons [season].Levels [level].TimeAttempts;
                
        // Unknown modes report 1 attempt rather than 0.
        default:
            return 1;
        }
    }
    
    public static int GetLevelAttemptsTotal (int season, int level)
    {
        return _userData.Seasons [season].Levels [level].GetTotalAttempts ();
    }


    /// <summary>
    /// Each mode is judged by its own field: Normal by Stars, Jar by Moves, Time by Time.
    /// EndBattleNormal stores at least 1 in Moves or Time on a win so these tests succeed.
    /// </summary>
    public static bool IsLevelPassed(int season, int level, LevelType type)
    {
        switch (type)
        {
            case LevelType.Normal:
                return _userData.Seasons[season].Levels[level].Stars > 0;

            case LevelType.Jar:
                return _userData.Seasons[season].Levels[level].Moves > 0;

            case LevelType.Time:
                return _userData.Seasons[season].Levels[level].Time > 0;

            default:
                return false;
        }
    }

    public static int GetScoreForLevel(int season, int level)
    {
        return _userData.Seasons[season].Levels[level].Score;
    }


    /// <summary>
    /// Counts scored levels at the fixed indexes 9, 19, 29 and 39, up to four per season; every
    /// season needs at least 40 levels or the indexing throws.
    /// </summary>
    public static int GetSeafriendsCount()
    {
        int count = 0;

        for (int season = 0; season < _userData.Seasons.Length; season++)
        {
            if (_userData.Seasons[season].Levels[9].Score > 0)
            {
                count++;
            }
            if (_userData.Seasons[season].Levels[19].Score > 0)
            {
                count++;
            }
            if (_userData.Seasons[season].Levels[29].Score > 0)
            {
                count++;
            }
            if (_userData.Seasons[season].Levels[39].Score > 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// A chest is taken once the bonus level holds a nonzero score.
    /// </summary>
    public static bool GetChestState (int season, int level)
    {
        return _userData.Seasons [season].BonusLevels [level].Score != 0;
    }

    public static int GetConchesForBonusLevel (int level)
    {
        // Grows by 20 per bonus level: index 0 needs 20, index 2 needs 60.
        return (level + 1) * 20;
    }

    #endregion


    #region Coins & Bonuses
    public static int GetCoins()
    {
        if (_userData != null)
        {
            return _userData.Coins;
        }
        else
        {
            return 0;
        }
    }

    public static int GetBonus(BonusTypes type)
    {
        if (_userData != null)
        {
            switch (type)
            {
                case BonusTypes.Dolphin:
                    return _userData.Dolphins;

                case BonusTypes.Hoop:
                    return _userData.Hoops;

                case BonusTypes.Tornado:
                    return _userData.Tornados;

                default:
                    return 0;
            }
        }
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// Deducts the GetBonusPrice amount without a balance check here; CheckCoins performs that
    /// comparison. Unknown types cost 0.
    /// </summary>
    public static void UseBonusWithCoins(BonusTypes type)
    {
        int price = GetBonusPrice(type);

        _userData.Coins -= price;
        WriteUserData();

        FireOnCoinsChangedEvent();
    }

    public static int GetBonusPrice(BonusTypes type)
    {
        switch (type) {
            case BonusTypes.Hoop:
                return 300;

            case BonusTypes.Dolphin:
                return 400;

            case BonusTypes.Tornado:
                return 500;

            default:
                return 0;
        }        
    }

    /// <summary>
    /// Counts never go below zero; the record is written even when nothing was consumed.
    /// </summary>
    public static void UseBonus(BonusTypes type)
    {
        switch (type)
        {
            case BonusTypes.Dolphin:
                if (_userData.Dolphins > 0)
                {
                    _userData.Dolphins--;
                }
                break;

            case BonusTypes.Hoop:
                if (_userData.Hoops > 0)
                {
                    _userData.Hoops--;
                }
                break;

            case BonusTypes.Tornado:
                if (_userData.Tornados > 0)
                {
                    _userData.Tornados--;
                }
                break;
        }

        WriteUserData();
    }

    /// <summary>
    /// Grants the package rewards and charges CoinsPrice from BonusPackageDataHolder, not
    /// GetBonusPackagePrice; reward types outside the three boosters are ignored.
    /// </summary>
    public static void BuyBonusPackage(BonusPackageType type)
    {
        BonusPackageData data = BonusPackageDataHolder.GetDataForPackage(type);

        foreach (KeyValuePair<BonusTypes, int> reward in data.Rewards)
        {
            switch (reward.Key)
            {
                case BonusTypes.Dolphin:
                    _userData.Dolphins += reward.Value;
                    break;

                case BonusTypes.Hoop:
                    _userData.Hoops += reward.Value;
                    break;

                case BonusTypes.Tornado:
                    _userData.Tornados += reward.Value;
                    break;
            }
        }

        _userData.Coins -= data.CoinsPrice;

        FireOnCoinsChangedEvent();
        WriteUserData();
    }

    /// <summary>
    /// The offer and its rewards are looked up by the enum's name string, and the purchase is
    /// reported to OfferUserDataHolder before the save.
    /// </summary>
    public static void BuyBonusPackageOffer(BonusPackageType type)
    {

        OfferData data = OfferUserDataHolder.GetOfferDataForPurchaseName(type.ToString());
        Dictionary<BonusTypes, int> rewards = data.GetBoostersForItemName(type.ToString());
        
        foreach (KeyValuePair<BonusTypes, int> reward in rewards)
        {
            switch (reward.Key)
            {
                case BonusTypes.Dolphin:
                    _userData.Dolphins += reward.Value;
                    break;

                case BonusTypes.Hoop:
                    _userData.Hoops += reward.Value;
                    break;

                case BonusTypes.Tornado:
                    _userData.Tornados += reward.Value;
                    break;
            }
        }

        _userData.Coins -= data.GetCoinsForItemName (type.ToString());

        OfferUserDataHolder.ReportOfferPurchased(type.ToString());

        FireOnCoinsChangedEvent();
        WriteUserData();
    }

    public static int GetBonusPackagePrice (BonusPackageType type)
    {
        int price = 0;

        switch (type) {
            case BonusPackageType.Package1:
                price = 3200;
                break;

            case BonusPackageType.Package2:
                price = 4300;
                break;

            case BonusPackageType.Package3:
                price = 5300;
                break;

            // Unlisted package types cost the same as Package3.
            default:
                price = 5300;
                break;
        }

        return price;
    }
    #endregion

	#region Lives
    /// <summary>
    /// Fixed 300-coin charge with no balance check.
    /// </summary>
    public static void BuyMoves()
    {
        _userData.Coins -= 300;

        WriteUserData();
        FireOnCoinsChangedEvent();
    }

    /// <summary>
    /// Fixed 500-coin charge with no balance check.
    /// </summary>
    public static void BuyEchinusSteps()
    {
        _userData.Coins -= 500;

        WriteUserData();
        FireOnCoinsChangedEvent();
    }

    /// <summary>
    /// Sets lives to 5 before CalcualteLives so no refill time is added, and charges 300 coins
    /// before it too, so that its save keeps both.
    /// </summary>
    public static void RestoreLives()
    {
        _userData.Lives = 5;
        _userData.Coins -= 300;

        CalcualteLives();
        FireOnCoinsChangedEvent();
    }

    /// <summary>
    /// Adds one life capped at 5; CalcualteLives then recomputes timers and persists the record.
    /// </summary>
    public static void RestoreLive()
    {
        _userData.Lives++;
        if (_userData.Lives > 5)
        {
            _userData.Lives = 5;
        }

        CalcualteLives();
    }

    #endregion
    #region serverSynhc
    public static bool CheckCoins(int price)
    {
        return _userData.Coins >= price;
    }

    public static bool CheckBonus(BonusTypes type)
    {
        switch (type)
        {
            case BonusTypes.Dolphin:

                return _userData.Dolphins > 0;
            case BonusTypes.Hoop:
                return _userData.Hoops > 0;
            case BonusTypes.Tornado:
                return _userData.Tornados > 0;

            default:
                return false;
        }
    }
    #endregion

    #region SaveLoadUserData
    /// <summary>
    /// Order matters: the record must be read before the calculators, which all dereference it.
    /// Daily bonus, cross-promo and lives each persist their changes; the offer state stays in
    /// memory.
    /// </summary>
    public static void LoadUserData()
    {
        _userData = PlayerPrefsSaver.ReadUserData();

        CalculateDailyBonus ();
        CalculateCrossPromo ();
        CalcualteLives();
        CalcualteTimeOffer();
    }

    public static void WriteUserData()
    {
        PlayerPrefsSaver.WriteUserData(_userData);
    }
    #endregion

    #region LevelsManager
    /// <summary>
    /// The life for a win is returned before the mode branch. Special seasons save immediately and
    /// delegate; the normal path saves only on a win.
    /// </summary>
    public static EndBattleResult EndBattle(LevelEndData data)
    {
        BackLiveAtWin (data);

        if (AppController.GetInstance ().SpecialMode == SpecialSeasonMode.None) {
            return EndBattleNormal (data);
        } else {
            WriteUserData();
            return SpecialSeasonUserDataHolder.EndBattle (data);
        }
    }

    /// <summary>
    /// Memory only; EndBattle's later writes persist it. Never exceeds 5.
    /// </summary>
    static void BackLiveAtWin(LevelEndData data)
    {
        if (data.IsWin && _userData.Lives < 5) {
            _userData.Lives++;
        }
    }

    /// <summary>
    /// Builds the end-of-level report and merges the result into saved progress. Counting the
    /// battle for offers happens on wins and losses alike; everything else, including the save,
    /// happens only on a win.
    /// </summary>
    static EndBattleResult EndBattleNormal(LevelEndData data)
    {
        EndBattleResult result = new EndBattleResult();

        IncreaseOfferSessionCounter();

        if (data.IsWin)
        {
            result.levelWinData = data;

            if (data.Season == 0 && data.LevelNumber == 0)
            {
                switch (data.Type)
                {
                    case LevelType.Normal:
                        ReportNormalModeTutorialComplete();
                        break;

                    case LevelType.Jar:
                        ReportJarModeTutorialComplete();
                        break;

                    case LevelType.Time:
                        ReportTimeModeTutorialComplete();
                        break;
                }
            }

            if (data.Type != LevelType.Bonus)
            {
                result.IsBonusLevel = false;
                switch (data.Type)
                {
                    case LevelType.Normal:
                        // First-win checks read the stored score before it is updated below, so
                        // only the first clear sets IsFirstWin, IsNewLevel, IsNewSeason or the
                        // paywall.
                        if (_userData.Seasons[data.Season].Levels[data.LevelNumber].Score == 0)
                        {
                            result.IsFirstWin = true;

                            int nextLevel = data.LevelNumber + 1;
                            if (nextLevel < _userData.Seasons[data.Season].Levels.Length)
                            {
                                if (_userData.Seasons[data.Season].Levels[nextLevel].Score == 0)
                                {
                                    result.IsNewLevel = true;
                                }
                            }
                            else
                            {
                                // On a season's last level, an opened but unplayed next season
                                // marks a new season, a locked one marks the paywall, and the
                                // final season marks neither.
                                int nextSeason = data.Season + 1;
                                if (nextSeason < _userData.Seasons.Length)
                                {
                                    if (_userData.Seasons[nextSeason].IsOpened)
                                    {
                                        if (_userData.Seasons[nextSeason].Levels[0].Score == 0)
                                        {
                                            result.IsNewSeason = true;
                                        }
                                    }
                                    else {
                                        result.IsPaywallReady = true;
                                    }
                                }
                            }

                            result.Seashell = true;

                            if (data.LevelNumber == 9 || data.LevelNumber == 19 ||
                                       data.LevelNumber == 29 || data.LevelNumber == 39)
                            {
                                result.FriendSecured = true;
                            }
                        }

                        // Stars and score keep the best value ever reached, never a lower one.
                        if (data.Stars > _userData.Seasons[data.Season].Levels[data.LevelNumber].Stars)
                        {
                            _userData.Seasons[data.Season].Levels[data.LevelNumber].Stars = data.Stars;
                        }

                        if (data.Points > _userData.Seasons[data.Season].Levels[data.LevelNumber].Score)
                        {
                            _userData.Seasons[data.Season].Levels[data.LevelNumber].Score = data.Points;
                        }

                        break;

                    case LevelType.Jar:
                        if (_userData.Seasons[data.Season].Levels[data.LevelNumber].Moves == 0)
                        {
                            result.Seashell = true;
                        }
                        // A Jar win with 0 moves is stored as 1, because IsLevelPassed treats
                        // Moves above 0 as passed; example: 0 becomes 1, then the larger of 1 and
                        // the stored value is kept.
                        if (data.Moves == 0)
                        {
                            data.Moves = 1;
                        }

                        if (data.Moves > _userData.Seasons[data.Season].Levels[data.LevelNumber].Moves)
                        {
                            _userData.Seasons[data.Season].Levels[data.LevelNumber].Moves = data.Moves;
                        }
                        break;

                    case LevelType.Time:
                        if (_userData.Seasons[data.Season].Levels[data.LevelNumber].Time == 0)
                        {
                            result.Seashell = true;
                        }
                        // Same rule for Time mode: a win with 0 time is stored as 1 so the pass
                        // registers.
                        if (data.Time == 0)
                        {
                            data.Time = 1;
                        }

                        if (data.Time > _userData.Seasons[data.Season].Levels[data.LevelNumber].Time)
                        {
                            _userData.Seasons[data.Season].Levels[data.LevelNumber].Time = data.Time;
                        }
                        break;
                }

                result.SeashellCount = GetSeashellsForLevel(data.Season, data.LevelNumber);
            }
            else
            {
                result.IsBonusLevel = true;
                // Coins for a bonus level are paid only on its first clear, when its stored score
                // is still 0.
                if (_userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Score == 0)
                {
                    result.Treasure = true;
                    _userData.Coins += GetBonusLevelRevard(data.LevelNumber);
                }

                if (data.Points > _userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Score)
                {
                    _userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Score = data.Points;
                }

                // Unlike regular levels, stars, moves and time of a bonus level are overwritten by
                // the latest win rather than keeping the best.
                _userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Stars = data.Stars;
                _userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Moves = data.Moves;
                _userData.Seasons[data.Season].BonusLevels[data.LevelNumber].Time = data.Time;
            }

            WriteUserData();
        }

        if (result.Treasure)
        {
            FireOnCoinsChangedEvent();
        }

        return result;
    }

    /// <summary>
    /// Recomputes lives from stored timestamps and always persists. An Unlimited stamp under 24
    /// hours old forces 5 lives; an older one is cleared. Otherwise LiveTime marks the start of the
    /// current 1800-second refill period. Example: 2 lives and LiveTime 4500 seconds ago give 2
    /// extra lives, LiveTime moves forward 3600 seconds, lives become 4 and _timer becomes 900.
    /// </summary>
    public static void CalcualteLives()
    {
        bool isUnlimited = false;

        if (!string.IsNullOrEmpty(_userData.Unlimited))
        {
            TimeSpan diff = DateTime.Now - DateTime.Parse(_userData.Unlimited);
            if (diff.TotalSeconds > 0 && diff.TotalSeconds < 24 * 60 * 60)
            {
                isUnlimited = true;
                _unlimitedTime = (int)diff.TotalSeconds;
            }
            else
            {
                isUnlimited = false;                
                _userData.Unlimited = string.Empty;
            }
        }

        _isUnlimitedEnabled = isUnlimited;

        if (isUnlimited)
        {
            _userData.Lives = 5;
        }
        else
        {
            if (_userData.Lives < 5)
            {
                DateTime startTime = DateTime.Parse(_userData.LiveTime);
                TimeSpan diff = DateTime.Now - startTime;

                // Computed before the clock-skew correction below; integer truncation makes a
                // negative gap of under 1800 seconds give 0.
                int extraLives = (int)(diff.TotalSeconds / (30 * 60));
                // If the stored start lies in the future, it is moved to now so the refill
                // restarts instead of waiting for the clock to catch up.
                if (diff.TotalSeconds < 0)
                {
                    Debug.Log(startTime);
                    startTime += diff;
                    _userData.LiveTime = startTime.ToString("yyyy.MM.dd HH:mm:ss");
                    diff = DateTime.Now - startTime;
                    Debug.Log(startTime);
                }
                // The comparison is strict, so at exactly 1800 seconds no life is added yet.
                if (diff.TotalSeconds > 1800)
                {
                    int live = extraLives;
                    if (live < 0)
                    {
                        live = 0;
                    }

                    if (live > 5)
                    {
                        live = 5;
                    }

                    // LiveTime advances only by whole periods, capped at 5, keeping the partial
                    // period toward the next life.
                    DateTime liveTime = startTime.Add(new TimeSpan(0, 0, live * 30 * 60));
                    _userData.LiveTime = liveTime.ToString("yyyy.MM.dd HH:mm:ss");

                    if (extraLives > 0)
                    {
                        int lives = _userData.Lives + extraLives;
                        int fakeLives = _fakeLives + extraLives;
                        if (lives > 5)
                        {
                            _userData.Lives = 5;
                        }
                        else
                        {
                            _userData.Lives = lives;
                        }
                        if (fakeLives > 5)
                        {
                            _fakeLives = 5;
                        }
                        else
                        {
                            _fakeLives = fakeLives;
                        }
                    }
                }

                if (_userData.Lives < 5)
                {
                    if (extraLives > 0)
                    {
                        // The remainder after the whole periods is the time already spent on the
                        // next life.
                        _timer = (float)diff.TotalSeconds % (extraLives * 30 * 60);
                    }
                    else
                    {
                        _timer = (float)diff.TotalSeconds;
                    }
                }
                else
                {
                    // With full lives the timer rests at a full period; StartBattle restarts the
                    // refill clock when a life is spent from 5.
                    _timer = 30 * 60;
                }
            }
            else
            {
                _timer = 30 * 60;
            }
        }

        WriteUserData();
    }
    #endregion

    #region CrossPromo
    /// <summary>
    /// Clears both cross-promo tokens once 24 hours have passed since CrossPromoTime, then restarts
    /// that clock; with no time stored it initialises the same way. Always persists.
    /// </summary>
    static void CalculateCrossPromo()
    {
        if (!String.IsNullOrEmpty (_userData.CrossPromoTime)) {
            DateTime time = DateTime.Parse (_userData.CrossPromoTime);
            TimeSpan span = DateTime.Now - time;

            if (span.TotalMinutes >= 24 * 60) {
                _userData.CrossPromoToken = false;
                _userData.CrossPromoGoodiesToken = false;
                _userData.CrossPromoTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            }
        } else {
            _userData.CrossPromoToken = false;
            _userData.CrossPromoGoodiesToken = false;
            _userData.CrossPromoTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        }

        WriteUserData ();
    }
    #endregion

    /// <summary>
    /// Runs the same calculators as LoadUserData, with offers before lives here, then arms the
    /// popup flag in memory only.
    /// </summary>
    public static void RefreshDataAfterUnpause()
    {
        CalculateDailyBonus();
        CalculateCrossPromo();
        CalcualteTimeOffer();
        CalcualteLives();

        _userData.PopupReady = true;
    }

    /// <summary>
    /// Spends a life only when one is left. From 5 lives, LiveTime is stamped now so refill counts
    /// from this spend. _fakeLives keeps the count before the decrement. CalcualteLives runs even
    /// with 0 lives and persists; in unlimited mode it puts the life straight back to 5.
    /// </summary>
    public static void StartBattle()
    {
        if (_userData.Lives > 0)
        {
            _fakeLives = _userData.Lives;
            if (_userData.Lives == 5)
            {
                _userData.LiveTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            }
            if (AppController.GetInstance().currentLevelVersion == LevelType.Normal)
            {
                AppController.GetAnalyticsSender().IncreaseNormalModeTriesCount();
            }

            if (AppController.GetInstance().SpecialMode != SpecialSeasonMode.None) {
                SpecialSeasonUserDataHolder.StartBattle ();
            }
            _userData.Lives--;
        }
        CalcualteLives();
    }

    /// <summary>
    /// Counts an attempt for the level AppController reports as current; not written here, so it
    /// persists with the next WriteUserData.
    /// </summary>
    public static void IncreaseAttemtps()
    {
        AppController controller = AppController.GetInstance();
        switch (controller.currentLevelVersion)
        {
            case LevelType.Normal:
                _userData.Seasons[controller.currentSeason].Levels[controller.currentLevel].NormalAttempts++;
                break;

            case LevelType.Jar:
                _userData.Seasons[controller.currentSeason].Levels[controller.currentLevel].JarAttempts++;
                break;

            case LevelType.Time:
                _userData.Seasons[controller.currentSeason].Levels[controller.currentLevel].TimeAttempts++;
                break;
        }
    }
    public static float GetTimer()
    {
        return _timer;
    }

    /// <summary>
    /// Seconds until all lives are refilled: (5 - lives) * 1800 minus the time since LiveTime.
    /// Example: 3 lives and 600 seconds elapsed give 3600 - 600 = 3000. With 5 lives the result is
    /// zero or negative.
    /// </summary>
    public static float GetLiveTimeSpan()
    {
        TimeSpan span = DateTime.Now - DateTime.Parse(_userData.LiveTime);
        float time =(float)span.TotalSeconds;
        float fulltime = ((5 - _userData.Lives) * 30 * 60) - time;
        return fulltime;
    }

    public static void IncreaseTimer()
    {
        _timer++;
        if (_isUnlimitedEnabled)
        {
            _unlimitedTime++;
        }
    }

    #region DailyBonus
    /// <summary>
    /// Backdates both daily timestamps by exactly 1440 minutes, so the strict more-than-24-hours
    /// checks succeed a moment later.
    /// </summary>
    public static void ResetDailyBonus()
    {
        _userData.DailyGiftToken = false;
        _userData.DailyBonusVistTime = (DateTime.Now - new TimeSpan(0, 1440, 0)).ToString("yyyy.MM.dd HH:mm:ss");
        _userData.DailyBonusRemoteTime = (DateTime.Now - new TimeSpan(0, 1440, 0)).ToString("yyyy.MM.dd HH:mm:ss");
        WriteUserData();
    }


    #endregion
    public static void AddPurchase(PurchaseType type, int amount = 0)
    {
        Debug.Log(type + " purchased");
        // Coins purchases carry their own amount; every other type uses the fixed table or offer
        // data.
        int coinsCount = type == PurchaseType.Coins ? amount : GetCoinsFromPurchaseType(type);
        Dictionary<BonusTypes, int> boosters = GetBoostersFromPurchaseType(type);        
                
        // An Unlimited purchase only stamps the start time; CalcualteLives refills and saves, and
        // no coins or boosters are granted.
        if (type == PurchaseType.Unlimited)
        {
            _userData.Unlimited = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            CalcualteLives();
        }
        else
        {
            _userData.Coins += coinsCount;
            if (boosters.ContainsKey (BonusTypes.Hoop))
            {
                _userData.Hoops += boosters[BonusTypes.Hoop];
            }
            if (boosters.ContainsKey(BonusTypes.Dolphin))
            {
                _userData.Dolphins += boosters[BonusTypes.Dolphin];
            }
            if (boosters.ContainsKey(BonusTypes.Tornado))
            {
                _userData.Tornados += boosters[BonusTypes.Tornado];
            }

            WriteUserData();
            FireOnCoinsChangedEvent();
        }        
    }

    public static void OnSucessLoginedFirstTime()
    {
        _userData.Coins += 1000;
        WriteUserData();
        
        FireOnCoinsChangedEvent();
    }
    public static void GiveAdReward()
    {
        _userData.Coins += 50;
        WriteUserData();

        FireOnCoinsChangedEvent();
    }

    public static void GiveAdRewardFromDailyBonusWindow(int coinsCount)
    {
        _userData.Coins += coinsCount;
        WriteUserData();

        FireOnCoinsChangedEvent();
    }

    /// <summary>
    /// Fixed coin amounts per purchase type. Unlisted types fall back to offer data by the enum's
    /// name, then to a positive special-season amount, and finally log an error and grant 600.
    /// </summary>
    public static int GetCoinsFromPurchaseType (PurchaseType type)
    {
        switch (type) {

        case PurchaseType.CoinsPackage1:
            return 600;

        case PurchaseType.CoinsPackage2:
            return 1200;

        case PurchaseType.CoinsPackage3:
            return 7800;

        case PurchaseType.CoinsPackage4:
            return 26000;

        case PurchaseType.ActionFirst:
            return 2600;

        case PurchaseType.ActionSecond:
            return 4200;

        case PurchaseType.ActionVip:
            return 60000;

        case PurchaseType.Action39:
            return 8000;
        case PurchaseType.CoinsPackage5:
            return 700;
        case PurchaseType.CoinsPackage6:
            return 3500;
        case PurchaseType.CoinsPackage7:
            return 10500;
        case PurchaseType.CoinsPackage8:
            return 25000;

        case PurchaseType.Action3:
            return 700;
        case PurchaseType.Action4:
            return 3500;
        case PurchaseType.ActionVip2:
            return 25000;
        case PurchaseType.CristmasSale:
            return 5000;
        case PurchaseType.CristmasSaleBonus:
            return 5500;
        case PurchaseType.PatricOffer:
            return 4500;
        case PurchaseType.PatricOfferShared:
            return 5500;
        case PurchaseType.CoinsPackage9:
            return 7500;

            default:
            OfferData offer = OfferUserDataHolder.GetOfferDataForPurchaseType(type);
            if (offer != null) {
                return offer.GetCoinsForItemName(type.ToString());
            }

            int specialCoins = SpecialSeasonOfferDataHolder.GetCoinsForPurchaseType(type);
            if (specialCoins > 0) {
                return specialCoins;
            }
            Debug.Log("[Critical Error]: The coins for purchase is not defined");
            return 600;
        }
    }

    /// <summary>
    /// Only offer-backed purchase types grant boosters; others get an empty dictionary, so
    /// AddPurchase adds none.
    /// </summary>
    public static Dictionary<BonusTypes, int> GetBoostersFromPurchaseType (PurchaseType type)
    {        
        OfferData offer = OfferUserDataHolder.GetOfferDataForPurchaseType(type);
        if (offer != null) {
            return offer.GetBoostersForItemName(type.ToString());            
        }
        return new Dictionary<BonusTypes, int>();
    }

    #region Options
    public static void LoadOptions()
    {
        Options = PlayerPrefsSaver.ReadUserOptions();
    }

    public static void SaveOptions()
    {
        PlayerPrefsSaver.WriteUserOptions(Options);
    }
    #endregion

    private static void FireOnCoinsChangedEvent()
    {
        if (OnCoinsChanged != null)
        {
            OnCoinsChanged();
        }
    }

    /// <summary>
    /// Moves to the next level in the season, or to level 0 of the next season if it is opened,
    /// with the season index capped at 47 to match the 48 seasons ResetProgress creates. Example:
    /// last level of season 2 with season 3 opened gives season 3, level 0. On the final season or
    /// a locked next one, the player stays put and IsNextSeasonLocked is set, together with
    /// IsLastSeason on the final season.
    /// </summary>
    public static NextLevelData GetNextLevel (int currentSeason, int currentLevel)
    {
        NextLevelData data = new NextLevelData();
        int nextLevelNumber = currentLevel + 1;
        if (nextLevelNumber < _userData.Seasons[currentSeason].Levels.Length)
        {
            data.NextLevel = nextLevelNumber;
            data.NextSeason = currentSeason;
        }
        else
        {
            int nextSeasonNumber = currentSeason + 1;

            if (nextSeasonNumber >= _userData.Seasons.Length)
            {
                data.IsLastSeason = true;
            }                    

			if (!data.IsLastSeason && _userData.Seasons[nextSeasonNumber].IsOpened)
            {
                data.NextLevel = 0;
                data.NextSeason = Mathf.Min(nextSeasonNumber, 47);                
            }
            else {
                data.NextLevel = currentLevel;
                data.NextSeason = currentSeason;

                data.IsNextSeasonLocked = true;
            }
        }

        return data;
    }

    /// <summary>
    /// Index 0 pays 100, index 1 pays 200, indexes 2 to 5 pay 300 and any other index pays nothing.
    /// </summary>
    public static int GetBonusLevelRevard (int bonusLevelIndex)
    {
        switch (bonusLevelIndex) {
            case 0:
                return 100;

            case 1:
                return 200;

            case 2:
                return 300;

            case 3:
                return 300;

            case 4:
                return 300;

            case 5:
                return 300;

            default:
                return 0;
        }
    }

    public static CrossPromoShowData GetCrossPromoShowData ()
    {
        return new CrossPromoShowData(_userData.PopupReady);
    }

    /// <summary>
    /// Memory only; the flag persists with the next write.
    /// </summary>
    public static void ReportPopUpShowed ()
    {
        _userData.PopupReady = false;
    }

    /// <summary>
    /// Marks the chosen promo as taken until CalculateCrossPromo clears the tokens after 24 hours.
    /// </summary>
    public static void ConsumeCrossPromo (CrossPromoType type)
    {
        switch (type)
        {
            case CrossPromoType.FunnyFarm:
                _userData.CrossPromoToken = true;
                break;

            case CrossPromoType.Goodies:
                _userData.CrossPromoGoodiesToken = true;
                break;
        }

        WriteUserData();
    }

	/// <summary>
	/// Hands out the stored gift moves once and zeroes them; the record is written only when there
	/// was something to consume.
	/// </summary>
	public static int ConsumeEverydayGiftMoves ()
	{
        if (_userData.ExtraMovesGift > 0)
        {
			int moves = _userData.ExtraMovesGift;
			_userData.ExtraMovesGift = 0;
			WriteUserData ();
			return moves;
		}

		return 0;
	}

	/// <summary>
	/// Opens the season and charges 750 coins unless it is season 1, which is free; there is no
	/// balance check.
	/// </summary>
	public static void OpenSeason (int season)
	{
        _userData.Seasons [season].IsOpened = true;
        if (season != 1)
        {
            _userData.Coins -= 750;
        }
		FireOnCoinsChangedEvent ();

		WriteUserData ();
	}

	/// <summary>
	/// Once FistActionPurchased is set, every later purchase stamps SpecialActionTime; before that,
	/// only an ActionFirst purchase sets the flag, and that purchase itself leaves no stamp. The
	/// listed types also reset offer state, and the price adds to TotalPurchased, which drives the
	/// offer tier.
	/// </summary>
	public static void ReportPurchaseForAction (float price, PurchaseType type)
    {
        if (_userData.FistActionPurchased)
        {
            _userData.SpecialActionTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        }
        else {
            switch (type)
            {
                case PurchaseType.ActionFirst:
                    _userData.FistActionPurchased = true;
                    break;
            }
        }

        if (type == PurchaseType.Action3 || type == PurchaseType.Action4 || type == PurchaseType.ActionVip2 || type == PurchaseType.CristmasSale || type == PurchaseType.CristmasSaleBonus)
            ReportOfferPurchsed();
        
        OfferUserDataHolder.ReportOfferPurchased(type);
        SpecialSeasonOfferDataHolder.ReportOfferPurchased(type);                
        
        _userData.TotalPurchased += price;

        WriteUserData();
    }

	public static void OnQuestRewardCompleted()
    {
        _userData.Coins += 300;
        FireOnCoinsChangedEvent();
        WriteUserData();
    }

    public static void OnRequestSended()
    {
        _userData.Coins += 10;
        FireOnCoinsChangedEvent();
        WriteUserData();
    }

    #region ServerDataOperations
    /// <summary>
    /// SyncHelper merges remote progress into the local record, which is then persisted.
    /// </summary>
    public static void RefreshUserProgress(SyncHelper helper, SocialPlayerData remoteData)
    {
        helper.ChangeUserProgress(_userData, remoteData);
        WriteUserData();
    }

    public static void PrepareMessage(SyncHelper sh, UserChangeType changeType, AuthenticationMessage message)
    {
        UserData data = null;
        // For UserChangeType.Another a blank UserData is sent, so local progress does not go into
        // the message.
        if (changeType == UserChangeType.Another)
        {
            data = new UserData();
        }
        else {
            data = _userData;
        }

        sh.PrepareMessage(data, message.@params);
        message.@params.language = Options.Language.ToString();
    }
    #endregion

    /// <summary>
    /// Rebuilds 48 empty seasons with only the first opened and clears the tutorial flags; coins,
    /// boosters and lives are kept.
    /// </summary>
    public static void ResetProgress ()
    {
		_userData.Seasons = new PlayerData.Season[48];
		for (int i = 0; i < _userData.Seasons.Length; i++) {
			_userData.Seasons [i] = new PlayerData.Season ();
            if (i == 0)
            {
                _userData.Seasons[i].IsOpened = true;
            }
		}
		_userData.TutorialSelectionComplete = false;
		_userData.TutorialNormalModeComplete = false;
		_userData.TutorialJarModeComplete = false;
		_userData.TutorialTimeModeComplete = false;
		WriteUserData ();
	}

    /// <summary>
    /// Grants 500 coins without raising OnCoinsChanged.
    /// </summary>
    public static void ConsumeCristmasSaleBonus()
    {
        _userData.Coins += 500;
        WriteUserData();
    }

    /// <summary>
    /// Clears the daily gift token once more than 24 hours have passed since the stored visit and
    /// restarts the clock; the first call only stamps the visit time.
    /// </summary>
    static void CalculateDailyBonus ()
    {
        if (!string.IsNullOrEmpty(_userData.DailyBonusVistTime))
        {            
            DateTime previousVisit = DateTime.Parse(_userData.DailyBonusVistTime);
            TimeSpan timer = DateTime.Now - previousVisit;

            if (timer.TotalMinutes > 24 * 60)
            {
                _userData.DailyGiftToken = false;
                _userData.DailyBonusVistTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
                WriteUserData();
            }
        } else {            
            _userData.DailyBonusVistTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            WriteUserData();
        }
    }

    public static int GetDailyBonusNumber ()
    {
        return _userData.DailyBonusNumber;
    }

    public static void ConsumeDailyBonus (RewardData data)
    {
        _userData.DailyGiftToken = true;
        // The bonus index cycles 0 to 13: after index 13 it returns to 0.
        if (_userData.DailyBonusNumber + 1 < 14)
        {
            _userData.DailyBonusNumber++;
        }
        else
        {
            _userData.DailyBonusNumber = 0;
        }

        foreach (KeyValuePair<RewardType, int> reward in data.GetRewards()) {
            switch (reward.Key) 
            {
                case RewardType.Coins:
                    _userData.Coins += reward.Value;
                    break;

                case RewardType.Hoop:
                    _userData.Hoops += reward.Value;
                    break;

                case RewardType.Dolphin:
                    _userData.Dolphins += reward.Value;
                    break;

                case RewardType.Tornado:
                    _userData.Tornados += reward.Value;
                    break;

                // Gift steps replace any unconsumed ExtraMovesGift instead of adding to it.
                case RewardType.Steps:
                    _userData.ExtraMovesGift = reward.Value;
                    break;

            }
        }            
        
        _userData.DailyBonusRemoteTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        _userData.DailyBonusVistTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");        
        WriteUserData();
        FireOnCoinsChangedEvent();
    }

    public static string GetDailyTakeTime ()
    {
        return _userData.DailyBonusRemoteTime;
    }

    public static bool IsDailyBonusToken ()
    {
        return _userData.DailyGiftToken;
    }

    /// <summary>
    /// Measures against the caller's time instead of the local clock; more than 24 hours since the
    /// last claim, or no claim yet, makes the bonus available.
    /// </summary>
    public static bool IsDailyBonusAvaliableRemote (DateTime time)
    {
        if (string.IsNullOrEmpty(_userData.DailyBonusRemoteTime))
        {
            return true;
        }

        DateTime previousVisit = DateTime.Parse(_userData.DailyBonusRemoteTime);
        TimeSpan timer = time - previousVisit;

        if (timer.TotalMinutes > 24 * 60)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Fixed reward of 500 coins and one of each booster.
    /// </summary>
    public static void AddSpecialSeasonReward()
    {
        _userData.Coins += 500;
        _userData.Hoops += 1;
        _userData.Dolphins += 1;
        _userData.Tornados += 1;
        FireOnCoinsChangedEvent();
        Debug.Log("AddMarchReward");
        WriteUserData();
    }

    public static void BuyMakeWord2016OfferChip ()
    {
        _userData.Coins -= 100;

        WriteUserData();
        FireOnCoinsChangedEvent();
    }

    /// <summary>
    /// CalcualteLives already persists the record; the write that follows saves the same state
    /// again.
    /// </summary>
    public static void EnableUnlimitedLivesMode()
    {
        _userData.Unlimited = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        CalcualteLives();
        WriteUserData();
    }
}
