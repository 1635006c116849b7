/*
 * Holds one user's state for one offer and decides from it whether the offer may be shown. A
 * recorded purchase blocks the offer until the offer's day timeout has passed. The visit and timer
 * methods are neutral hooks that return false or zero, and subclasses override them.
 */
using System;
using UnityEngine;

public class BaseUserOfferData
{
    private const string PURCHASE_TIME = "prev_purchase_time";

    public bool IsOfferShared = false;
    public bool IsOfferPurchased = false;

    protected string PurchaseTime = string.Empty;

    public virtual void ReadFromJson(JsonObject.JSON jsonObject)
    {
        PurchaseTime = jsonObject.ToString(PURCHASE_TIME);
    }

    public virtual bool IsOfferAvaliable(DateTime checkTime, OfferData data)
    {
        if (!string.IsNullOrEmpty(PurchaseTime))
        {
            DateTime purchaseTime;

            if (DateTime.TryParse(PurchaseTime, out purchaseTime))
            {
                // Example: with a timeout of 7 and a purchase 8 days ago, 8 > 7 returns true.
                // Exactly 7 days still returns false.
                if ((checkTime - purchaseTime).TotalDays > data.GetDaysTimeout())
                {
                    return true;
                }

                return false;
            }
            else
            {
                // Purchase text that fails to parse does not block the offer.
                return true;
            }
        }

        // Reached only when no purchase time is recorded.
        if (data.IsMakeWordConditions())
        {
            return !AppController.GetInstance().SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(SpecialSeasonMode.Lily2016) 
                   && !UserDataHolder.GetUnlimitedState();
        }

        return true;
    }

    public virtual void ReportOfferPurchased(OfferData data)
    {
        // Stored in a fixed pattern and read back with DateTime.TryParse in IsOfferAvaliable.
        PurchaseTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
        IsOfferPurchased = true;
    }

    public virtual JsonObject.JSON ToJsonObject()
    {
        JsonObject.JSON json = new JsonObject.JSON();

        json.fields.Add(PURCHASE_TIME, PurchaseTime);

        return json;
    }

    /// <summary>
    /// The return value tells callers whether the state changed and needs saving. The base records
    /// nothing, so it returns false.
    /// </summary>
    public virtual bool ReportOfferVisited(OfferData data)
    {
        return false;
    }

    public virtual TimeSpan GetAutoDisableTimerFromStart(DateTime checkTime)
    {
        // AutoDisableUserOfferData reads zero as "no usable timer" and treats the offer as
        // unavailable.
        return TimeSpan.Zero;
    }

    public virtual TimeSpan GetAutoDisableTimerToEnd(DateTime checkTime, float autoDisableDays, float authEnableDays)
    {
        return TimeSpan.Zero;
    }
}
