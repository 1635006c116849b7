/*
 * Pairs an offer's configuration with the user's state for it. The offer is available only when
 * both are set and both agree. The checkpoint falls back to level and season -1 when the
 * configuration is missing.
 */
using System;
using UnityEngine;

public class CompleteOfferData
{
    public BaseUserOfferData UserData;
    public OfferData OfferData;

    public bool IsOfferAvaliable(DateTime checkTime)
    {
        if (OfferData != null && UserData != null)
        {
            return OfferData.IsOfferAvaliable(checkTime) && UserData.IsOfferAvaliable(checkTime, OfferData);
        }

        return false;
    }

    public void GetCheckpointLevel(out int level, out int season)
    {
        if (OfferData != null)
        {
            level = OfferData.GetStartLevel();
            season = OfferData.GetStartSeason();
        }
        else
        {
            level = -1;
            season = -1;
        }
    }
}
