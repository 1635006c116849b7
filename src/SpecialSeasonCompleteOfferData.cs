/*
 * Combines the player's saved offer start time with the offer settings, given in hours, to decide
 * when an offer starts, whether it is active and how long remains. The start is stored as
 * local-time text in the format "yyyy.MM.dd HH:mm:ss".
 */
using UnityEngine;
using System;

public class SpecialSeasonCompleteOfferData 
{
    public SpecialSeasonOfferUserData UserData;
    public SpecialSeasonOfferData OfferData;

    /// <summary>
    /// Returns true when it writes a new start time. With Duration 24 and DisableTimeout 48, an
    /// offer restarts once 72 hours have passed since its start. A player with no start time gets
    /// one only if the offer allows new users.
    /// </summary>
    public bool RefreshOfferData()
    {
        if(!string.IsNullOrEmpty(UserData.OfferStartTime))
        {
            TimeSpan runtime = UserData.GetTimerFromStartTime();

            if(runtime.TotalHours >= OfferData.Duration + OfferData.DisableTimeout)
            {
                UserData.OfferStartTime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
                return true;
            }
            else
            {
                return false;
            }
        }
        else if(OfferData.AvaliableForNewUsers)
        {
            UserData.OfferStartTime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            return true;
        }


        return false;
    }


    public bool IsOfferAvaliable()
    {
        if(!string.IsNullOrEmpty(UserData.OfferStartTime))
        {
            TimeSpan runtime = UserData.GetTimerFromStartTime();

            // Both bounds are strict: the offer is active when the elapsed time is above 0 hours
            // and below Duration.
            if(runtime.TotalHours > 0 && runtime.TotalHours < OfferData.Duration)
            {
                return true;
            }
        }

        return false;
    }

    public void ReportOfferPurchased()
    {
        // Stores a start time PurchaseTimeout hours after now.
        DateTime start = DateTime.Now + new TimeSpan(OfferData.PurchaseTimeout, 0, 0);
        UserData.OfferStartTime = start.ToString("yyyy.MM.dd HH:mm:ss");
    }


    public bool GetToEndTimer(out TimeSpan span)
    {
        span = new TimeSpan();

        DateTime offerStartTime = UserData.GetOfferStartTime();

        // A default DateTime means no start time is stored, and the method returns false.
        // Otherwise the remaining time is the start plus Duration minus now, which can be
        // negative.
        if(offerStartTime != new DateTime())
        {
            DateTime endTime = offerStartTime + new TimeSpan(OfferData.Duration, 0, 0);
            TimeSpan leftTime = endTime - DateTime.Now;
            span = leftTime;
            return true;
        }
        else
        {
            return false;
        }
    }
}
