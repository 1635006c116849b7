/*
 * Formats a duration for display: more than 24 hours becomes a day count with a localized noun,
 * and anything else becomes hours:minutes:seconds.
 */
using System;

public class TimerHelper
{

    public static string FormatTimer(TimeSpan span)
    {
        string res = string.Empty;

        // Exactly 24 hours is not over the limit, so it is shown as 24:00:00.
        if (span.TotalHours > 24)
        {
            // The localized text holds noun forms separated by '|'; Russian chooses among three
            // with RuHelper, while other languages use index 1 for more than one day and index 0
            // otherwise.
            string[] declensions = LangManager.GetText(LangElement.UnlimDays).Split('|');
            string declension = string.Empty;
            // Only whole days count; e.g. 2 days 23 hours shows 2.
            int number = span.Days;
            if (declensions.Length >= 3)
            {
                if (LangManager.GetCurrentLanguage() == LangType.RU)
                {
                    declension = RuHelper.GetDeclension(number, declensions[0], declensions[1], declensions[2]);
                }
                else
                {
                    if (number > 1)
                    {
                        declension = declensions[1];
                    }
                    else
                    {
                        declension = declensions[0];
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogError("cannot split:" + LangElement.UnlimDays.ToString());
                // Without at least three forms, the unsplit text is used as the noun.
                declension = LangManager.GetText(LangElement.UnlimDays);
            }
            res = string.Format("{0} {1}", number, declension);
        }
        else
        {
            res = FormatTimerHours(span);
        }
        
        return res;
    }


    public static string FormatTimerHours(TimeSpan span)
    {
        // This uses total hours rather than the Hours component, so 1 day 2 h 3 min 4 s gives
        // 26:03:04.
        int hours = (int)span.TotalHours;

        return string.Format("{0}:{1}:{2}", hours.ToString("D2"), span.Minutes.ToString("D2"), span.Seconds.ToString("D2"));

    }
}
