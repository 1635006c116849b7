/*
 * Reads an offer's schedule, checkpoint, timer and reward settings from JSON and answers queries
 * against them. Purchase packages are looked up by item id in the inherited PurchaseInfo list.
 * OfferUserDataHolder uses the timer settings to choose which kind of user state to keep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class OfferData : OfferWithPurchaseData
{
    private DateTime _startTime;
    private DateTime _endTime;
    private int _daysTimeout;

    private int _startLevel;
    private int _startSeason;

    private bool _timeDependent;
    private float _autoDisable;

    private bool _makeWordConditions;

    private float _autoEnable;

    private string _specialRewardWindow;

    public override void ReadFromJson(JsonObject.JSON jsonObject)
    {
        // Runs the base reading first, then the offer-specific keys.
        base.ReadFromJson(jsonObject);

        string startTime = jsonObject.ToString("start_time");
        string endTime = jsonObject.ToString("end_time");
        // DateTime.Parse throws on malformed text, so a bad start or end time stops the offer from
        // being read.
        _startTime = DateTime.Parse(startTime);
        _endTime = DateTime.Parse(endTime);

        _daysTimeout = jsonObject.ToInt("days_timeout");

        _startLevel = jsonObject.ToInt("start_level");
        _startSeason = jsonObject.ToInt("start_season");

        _timeDependent = jsonObject.ToBoolean("time_dependent");
        // Both values are days, stored as floats. OfferUserDataHolder.ReadData picks the user-data
        // type from whether each one is above zero.
        _autoDisable = jsonObject.ToFloat("auto_disable");

        _makeWordConditions = jsonObject.ToBoolean("make_word_conditions");
        _autoEnable = jsonObject.ToFloat("auto_enable");

        _specialRewardWindow = jsonObject.ToString("special_reward_window");
    }

    public bool IsOfferAvaliable(DateTime checkTime)
    {
        if (Active)
        {
            if (_timeDependent)
            {
                // Both ends are exclusive. A check at exactly the start or end time is
                // unavailable. Offers that are not time-dependent are available whenever they are
                // active.
                return checkTime > _startTime && checkTime < _endTime;
            }

            return true;
        }

        return false;
    }

    public DateTime GetEndTime()
    {
        return _endTime;
    }

    public DateTime GetStartTime()
    {
        return _startTime;
    }

    public bool IsHaveItem(string itemName)
    {
        // Exact string match against each package's ItemId.
        foreach (OfferDataPurchaseInfo info in PurchaseInfo)
        {
            if (info.ItemId == itemName)
            {
                return true;
            }
        }

        return false;
    }

    public int GetStartLevel()
    {
        return _startLevel;
    }

    public int GetStartSeason()
    {
        return _startSeason;
    }

    public int GetDaysTimeout()
    {
        return _daysTimeout;
    }

    public string GetPurchaseName()
    {
        // Returns the first package's id, or empty when there are none. GetPurchaseNameShared
        // reads the second package the same way.
        if (PurchaseInfo.Count > 0)
        {
            return PurchaseInfo[0].ItemId;
        }

        return string.Empty;
    }

    public string GetPurchaseNameShared()
    {
        if (PurchaseInfo.Count > 1)
        {
            return PurchaseInfo[1].ItemId;
        }

        return string.Empty;
    }

    public int GetCoinsForItemName(string itemName)
    {
        // The first matching package wins. A missing id logs an error and returns 0, so callers
        // cannot tell it apart from a package with zero coins.
        foreach (OfferDataPurchaseInfo info in PurchaseInfo)
        {
            if (info.ItemId == itemName)
            {
                return info.Coins;
            }
        }

        Debug.LogError("cannot find coin value for package : " + itemName);

        return 0;
    }

    public Dictionary<BonusTypes, int> GetBoostersForItemName(string itemName)
    {
        Dictionary<BonusTypes, int> result = new Dictionary<BonusTypes, int>();

        foreach (OfferDataPurchaseInfo info in PurchaseInfo)
        {
            if (info.ItemId == itemName)
            {
                // The array position is cast to BonusTypes, so slot i maps to enum value i. Only
                // positive counts are added. Example: {0, 2, 1} gives entries for (BonusTypes)1 →
                // 2 and (BonusTypes)2 → 1.
                for (int booster = 0; booster < info.Boosters.Length; booster++)
                {
                    BonusTypes type = (BonusTypes) booster;
                    if (info.Boosters[booster] > 0)
                    {
                        result.Add(type, info.Boosters[booster]);
                    }
                }
            }
        }

        return result;
    }

    public float GetAutoDisableDays()
    {
        return _autoDisable;
    }

    public float GetAutoEnableDays()
    {
        return _autoEnable;
    }

    public int GetOldCoinsForItemName(string itemName)
    {
        // Same lookup as GetCoinsForItemName: the first match wins, and a miss logs an error and
        // returns 0.
        foreach (OfferDataPurchaseInfo info in PurchaseInfo)
        {
            if (info.ItemId == itemName)
            {
                return info.OldCoins;
            }
        }

        Debug.LogError("cannot find old coin value for package : " + itemName);

        return 0;
    }

    public bool IsMakeWordConditions()
    {
        return _makeWordConditions;
    }

    public string GetSpecialRewardWindow()
    {
        return _specialRewardWindow;
    }
}
