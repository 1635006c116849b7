/*
 * Holds three strings for a special season check, the previous and start check times and a hash,
 * and converts them to and from a JSON object under fixed keys.
 */
using UnityEngine;
using JsonObject;

public class SpecialSeasonCheckData  {

    private const string PREV_CHECK_TIME = "prev_check_time";
    private const string CHECK_HASH = "check_hash";
    private const string START_CHECK_TIME = "start_check_time";

    public string PrevCheckTime;
    public string CheckHash;
    public string StartCheckTime;

    public virtual JSON ToJson()
    {
        var result = new JSON();
        result.fields.Add(PREV_CHECK_TIME, PrevCheckTime);
        result.fields.Add(CHECK_HASH, CheckHash);
        result.fields.Add(START_CHECK_TIME, StartCheckTime);
        return result;
    }

    public void ReadFromJson(JSON jsonObject)
    {
        PrevCheckTime = jsonObject.ToString(PREV_CHECK_TIME);
        CheckHash = jsonObject.ToString(CHECK_HASH);
        StartCheckTime = jsonObject.ToString(START_CHECK_TIME);
    }
}
