/*
 * Stores the last app update check: the version offered, localized change notes, when it was
 * checked, whether the store was opened and why an update was prompted. The JSON constructor reads
 * it back and ToJsonObject writes it out with the same key constants, so both sides must change
 * together.
 */
using System;
using System.Collections.Generic;

public class AppUpdateData
{
    private const string CHECK_TIME_KEY = "CheckTime";
    private const string NEW_VERSION_KEY = "NewVersion";
    private const string CHANGES_RU_KEY = "ChangesRu";
    private const string CHANGES_EN_KEY = "ChangesEn";
    private const string IS_INITIALIZED_KEY = "IsInitialized";
    private const string IS_MARKET_OPENED_KEY = "IsMarketOpened";
    private const string APP_VERSION_WHEN_MARKET_OPENED_KEY = "AppVersionWhenMarketOpened";
    private const string UPDATE_CALL_REASON_KEY = "UpdateCallReason";

    public DateTime CheckTime;
    public string NewVersion;
    public Dictionary<LangType, string> Changes = new Dictionary<LangType, string>();
    public bool IsInitialized;
    public bool WasMarketOpened;
    public string AppVersionWhenMarketWasOpened;
    public AppUpdateCallReason UpdateCallReason = AppUpdateCallReason.None;

    public AppUpdateData()
    {
    }

    public AppUpdateData(JsonObject.JSON json)
    {
        // CheckTime must be a string that DateTime.Parse accepts, or construction throws.
        CheckTime = DateTime.Parse(json.ToString(CHECK_TIME_KEY));
        NewVersion = json.ToString(NEW_VERSION_KEY);

        Changes.Add(LangType.RU, json.ToString(CHANGES_RU_KEY));
        Changes.Add(LangType.EN, json.ToString(CHANGES_EN_KEY));

        WasMarketOpened = json.ToBoolean(IS_MARKET_OPENED_KEY);
        AppVersionWhenMarketWasOpened = json.ToString(APP_VERSION_WHEN_MARKET_OPENED_KEY);

        // The enum is stored as its int value, so reordering AppUpdateCallReason members would
        // change what stored numbers mean.
        UpdateCallReason = (AppUpdateCallReason)json.ToInt(UPDATE_CALL_REASON_KEY);

        IsInitialized = json.ToBoolean(IS_INITIALIZED_KEY);
    }

    public JsonObject.JSON ToJsonObject()
    {
        JsonObject.JSON json = new JsonObject.JSON();

        // CheckTime is added as a DateTime, while the read side parses it back from a string.
        json.fields.Add(CHECK_TIME_KEY, CheckTime);
        json.fields.Add(NEW_VERSION_KEY, NewVersion);

        // Changes must hold both RU and EN entries here, or the indexer throws
        // KeyNotFoundException. The parameterless constructor leaves it empty.
        json.fields.Add(CHANGES_RU_KEY, Changes[LangType.RU]);
        json.fields.Add(CHANGES_EN_KEY, Changes[LangType.EN]);

        json.fields.Add(IS_MARKET_OPENED_KEY, WasMarketOpened);
        json.fields.Add(APP_VERSION_WHEN_MARKET_OPENED_KEY, AppVersionWhenMarketWasOpened);

        json.fields.Add(UPDATE_CALL_REASON_KEY, (int)UpdateCallReason);

        json.fields.Add(IS_INITIALIZED_KEY, IsInitialized);

        return json;
    }
}
