/*
 * Adds a first-visit timestamp to per-user offer state, and that timestamp starts a countdown. The
 * offer stays available only for the configured auto-disable days after the first visit, and
 * within that window the base purchase-timeout rules still apply. ReportOfferVisited stamps the
 * time once. ToJsonObject writes it next to the base fields, and ReadFromJson restores it.
 */
using System;

public class AutoDisableUserOfferData : BaseUserOfferData
{
    private const string FIRST_VISIT_TIME = "first_visit_time";

    /// <summary>
    /// Stored as text. Empty means the offer was never visited, and IsOfferAvaliable then returns
    /// false.
    /// </summary>
    protected string FirstVisitTime = string.Empty;

    public override void ReadFromJson(JsonObject.JSON jsonObject)
    {
        base.ReadFromJson(jsonObject);

        // This key is the same one ToJsonObject writes, so the value round-trips through the JSON
        // object.
        FirstVisitTime = jsonObject.ToString(FIRST_VISIT_TIME);
    }

    public override JsonObject.JSON ToJsonObject()
    {
        JsonObject.JSON json = base.ToJsonObject();
        json.fields.Add(FIRST_VISIT_TIME, FirstVisitTime);

        return json;
    }

    public override bool ReportOfferVisited(OfferData data)
    {
        if (string.IsNullOrEmpty(FirstVisitTime))
        {
            // Written in a fixed pattern and read back later with DateTime.TryParse in both timer
            // methods.
            FirstVisitTime = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
            // Returns true only on this first stamp, which tells the caller to persist the new
            // value. Later calls defer to the base, which returns false.
            return true;
        }

        return base.ReportOfferVisited(data);
    }

    public string GetFirstVisitTime()
    {
        return FirstVisitTime;
    }

    public override bool IsOfferAvaliable(DateTime checkTime, OfferData data)
    {
        if (!string.IsNullOrEmpty(FirstVisitTime))
        {
            TimeSpan timerFromStart = GetAutoDisableTimerFromStart(checkTime);
            // Example: with auto-disable at 3 days and a first visit 2 days ago, 2 < 3 and the
            // base checks run. With a first visit 4 days ago, the method returns false.
            if (timerFromStart.TotalDays < data.GetAutoDisableDays())
            {
                // The timer also comes back as zero when the stored text fails to parse, so an
                // unreadable timestamp makes the offer unavailable.
                if (timerFromStart != TimeSpan.Zero)
                {
                    return base.IsOfferAvaliable(checkTime, data);
                }
            }
        }

        return false;
    }

    public override TimeSpan GetAutoDisableTimerFromStart(DateTime checkTime)
    {
        DateTime firstVisitTime;
        if (!string.IsNullOrEmpty(FirstVisitTime))
        {
            if (DateTime.TryParse(FirstVisitTime, out firstVisitTime))
            {
                return checkTime - firstVisitTime;
            }
        }
        return base.GetAutoDisableTimerFromStart(checkTime);
    }

    public override TimeSpan GetAutoDisableTimerToEnd(DateTime checkTime, float autoDisableDays, float autoEnableDays)
    {
        DateTime firstVisitTime;
        if (!string.IsNullOrEmpty(FirstVisitTime))
        {
            if (DateTime.TryParse(FirstVisitTime, out firstVisitTime))
            {
                // Moves the period start forward by whole auto-enable periods. Example: first
                // visit on day 0, enable 7, disable 2, checked on day 15. The start moves to 7,
                // then 14, and stops because 21 > 15; 14 + 2 − 15 leaves one day. The result turns
                // negative once checkTime passes the start plus the disable days.
                while (autoEnableDays > 0 && firstVisitTime.AddDays(autoEnableDays) <= checkTime)
                {
                    firstVisitTime = firstVisitTime.AddDays(autoEnableDays);
                }
                return firstVisitTime.AddDays(autoDisableDays) - checkTime;
            }
        }

        return base.GetAutoDisableTimerToEnd(checkTime, autoDisableDays, autoEnableDays);
    }
}
