/*
 * Holds the last offer show times and converts them to and from JSON under two fixed keys.
 */
using System;
using JsonObject;

public class OffersShowData
{
    private const string LAST_SHOW_TIME_FOR_COMMON_CONDITION_KEY = "LastShowTimeForCommonCondition";
    private const string LAST_SHOW_TIME_AFTER_GAME = "LastShowTimeAfterGame";

    public DateTime LastShowTimeForCommonCondition;
    public DateTime LastShowTimeAfterGame;

    /// <summary>
    /// Starting a day in the past lets both the one-day rule and the sixty-minute pause pass on
    /// first use.
    /// </summary>
    public OffersShowData()
    {
        LastShowTimeForCommonCondition = DateTime.Now.AddDays(-1);
        LastShowTimeAfterGame = DateTime.Now.AddDays(-1);
    }

    public OffersShowData(JSON json)
    {
        // DateTime.Parse throws a FormatException if a stored value cannot be read as a date.
        LastShowTimeForCommonCondition = DateTime.Parse(json.ToString(LAST_SHOW_TIME_FOR_COMMON_CONDITION_KEY));
        LastShowTimeAfterGame = DateTime.Parse(json.ToString(LAST_SHOW_TIME_AFTER_GAME));
    }

    public JSON ToJsonObject()
    {
        JSON json = new JSON();
        json.fields.Add(LAST_SHOW_TIME_FOR_COMMON_CONDITION_KEY, LastShowTimeForCommonCondition);
        json.fields.Add(LAST_SHOW_TIME_AFTER_GAME, LastShowTimeAfterGame);
        return json;
    }

}
