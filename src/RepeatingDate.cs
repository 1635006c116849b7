/*
 * Pairs a date with an integer repeat value for the repeating-on-date notification call.
 */
using System;

public class RepeatingDate
{
    public DateTime Date;
    public int RepeatingDays;
    public RepeatingDate(DateTime date, int repeatingSeconds)
    {
        this.Date = date;
        this.RepeatingDays = repeatingSeconds;
    }
}
