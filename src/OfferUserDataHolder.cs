/*
 * A static registry of offers keyed by offer id. Init must run first. It loads the "offers"
 * resource and builds a CompleteOfferData for each entry, choosing the user-state subclass from
 * the offer's timers. It also restores saved user state and stamps first visits. The other methods
 * read _data or update it. Purchases persist every user entry, and visit stamps persist only the
 * changed entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferUserDataHolder
{
    private const string OFFER_DATA_PATH = "offers";

    /// <summary>
    /// Null until Init runs. Every other method dereferences it.
    /// </summary>
    private static Dictionary<string, CompleteOfferData> _data;

    public static void Init()
    {
        _data = new Dictionary<string, CompleteOfferData>();
        // Resources.Load returns null for a missing asset, so a missing "offers" file fails here
        // on .text.
        string offerDataJson = Resources.Load<TextAsset>(OFFER_DATA_PATH).text;
        JsonObject.JSON json = new JsonObject.JSON(offerDataJson);
        // The same string serves as the resource path and as the JSON array key.
        JsonObject.JSON[] rates = json.ToArray<JsonObject.JSON>(OFFER_DATA_PATH);

        foreach (JsonObject.JSON rate in rates)
        {
            string offerId = rate.ToString("offer_id");

            CompleteOfferData offerData = new CompleteOfferData();
            offerData.OfferData = new OfferData();
            offerData.OfferData.ReadFromJson(rate.ToJSON("data"));

            offerData.UserData = ReadData(offerId, offerData.OfferData);

            // Only a first-visit stamp returns true. It is saved at once so the visit time
            // survives a restart.
            if (offerData.UserData.ReportOfferVisited(offerData.OfferData))
            {
                PlayerPrefsSaver.WriteUserOfferData(offerId, offerData.UserData);
            }

            // Dictionary.Add throws on a duplicate offer_id.
            _data.Add(offerId, offerData);
        }

    }

    private static BaseUserOfferData ReadData(string offerId, OfferData offerData)
    {
        // Example: auto_disable 2 with auto_enable 0 gives AutoDisableUserOfferData. Both values
        // above zero give PeriodUserOfferData, and auto_disable 0 gives the base type.
        if (offerData.GetAutoDisableDays() > 0)
        {
            if (offerData.GetAutoEnableDays() > 0)
            {
                return PlayerPrefsSaver.GetUserOfferData<PeriodUserOfferData>(offerId);
            }
            else
            {
                return PlayerPrefsSaver.GetUserOfferData<AutoDisableUserOfferData>(offerId);
            }
        }
        else
        {
            return PlayerPrefsSaver.GetUserOfferData<BaseUserOfferData>(offerId);
        }
    }

    public static string GetActiveOffer()
    {
        // Returns the first available offer in dictionary enumeration order. Visit stamps are
        // recorded only for the offers reached before that return.
        foreach (KeyValuePair<string, CompleteOfferData> pair in _data)
        {
            if (pair.Value.UserData.ReportOfferVisited(pair.Value.OfferData))
            {
                PlayerPrefsSaver.WriteUserOfferData(pair.Key, pair.Value.UserData);
            }
            if (pair.Value.IsOfferAvaliable(DateTime.Now))
            {
                return pair.Key;
            }
        }
        return string.Empty;
    }

    public static void ReportOfferPurchased(PurchaseType type)
    {
        foreach (KeyValuePair<string, CompleteOfferData> pair in _data)
        {
            // Matches when the PurchaseType enum name equals a package's item id. Only the first
            // matching offer is marked.
            if (pair.Value.OfferData.IsHaveItem(type.ToString()))
            {
                pair.Value.UserData.ReportOfferPurchased(pair.Value.OfferData);
                break;
            }
        }

        // Saves every entry, including when no offer matched.
        WriteUserData();
    }

    public static void ReportOfferPurchased(string purchaseName)
    {
        foreach (KeyValuePair<string, CompleteOfferData> pair in _data)
        {
            if (pair.Value.OfferData.IsHaveItem(purchaseName))
            {
                pair.Value.UserData.ReportOfferPurchased(pair.Value.OfferData);
                break;
            }
        }

        WriteUserData();
    }

    public static void GetCheckpointLevel(string offerId, out int level, out int season)
    {
        // Unknown ids give level and season -1.
        if (_data.ContainsKey(offerId))
        {
            _data[offerId].GetCheckpointLevel(out level, out season);
        }
        else
        {
            level = -1;
            season = -1;
        }
    }

    private static void WriteUserData()
    {
        foreach (KeyValuePair<string, CompleteOfferData> pair in _data)
        {
            PlayerPrefsSaver.WriteUserOfferData(pair.Key, pair.Value.UserData);
        }
    }

    public static bool CanShowInCheckpoint(string offerId)
    {
        if (_data.ContainsKey(offerId))
        {
            int level = 0;
            int season = 0;

            GetCheckpointLevel(offerId, out level, out season);
            // The checkpoint is shown only once the offer's start level in its start season has
            // been passed in normal mode.
            return UserDataHolder.IsLevelPassed(season, level, LevelType.Normal);
        }


        return false;
    }

    public static bool IsOfferShared(string offerId)
    {
        if (_data.ContainsKey(offerId))
        {
            return _data[offerId].UserData.IsOfferShared;
        }

        return false;
    }

    public static void ReportOfferShared(string offerId)
    {
        if (_data.ContainsKey(offerId))
        {
            _data[offerId].UserData.IsOfferShared = true;
        }
    }


    public static bool IsOfferPurchased(string offerId)
    {
        if (_data.ContainsKey(offerId))
        {
            return _data[offerId].UserData.IsOfferPurchased;
        }

        return false;
    }

    public static OfferData GetOfferData(string offerId)
    {
        if (_data.ContainsKey(offerId))
        {
            return _data[offerId].OfferData;
        }

        return null;
    }

    public static OfferData GetOfferDataForPurchaseType(PurchaseType type)
    {
        foreach (KeyValuePair<string, CompleteOfferData> keyValuePair in _data)
        {
            // Checks only the first two packages of each offer. The first offer in enumeration
            // order that matches wins.
            if (keyValuePair.Value.OfferData.GetPurchaseName() == type.ToString())
            {
                return keyValuePair.Value.OfferData;
            }

            if (keyValuePair.Value.OfferData.GetPurchaseNameShared() == type.ToString())
            {
                return keyValuePair.Value.OfferData;
            }
        }

        return null;
    }

    public static OfferData GetOfferDataForPurchaseName(string purchaseName)
    {
        foreach (KeyValuePair<string, CompleteOfferData> keyValuePair in _data)
        {
            if (keyValuePair.Value.OfferData.HasPurchaseName(purchaseName))
            {
                return keyValuePair.Value.OfferData;
            }
        }

        return null;
    }

    public static TimeSpan GetAutoDisableTimerToEnd(string offerId)
    {
        // The indexer throws KeyNotFoundException for an unknown id, unlike the guarded lookups
        // above. Base user state returns zero here.
        return _data[offerId].UserData.GetAutoDisableTimerToEnd(DateTime.Now,
            _data[offerId].OfferData.GetAutoDisableDays(), _data[offerId].OfferData.GetAutoEnableDays());
    }
}
