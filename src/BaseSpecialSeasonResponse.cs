/*
 * Holds a special-season server reply. ReadFromJson keeps the hash and the raw season JSON text
 * only when a "season" field exists.
 */
using UnityEngine;

public class BaseSpecialSeasonResponse
{
    public string hash;
    public string season;

    public void ReadFromJson(JsonObject.JSON jsonObject)
    {
        if (jsonObject.fields.ContainsKey("season"))
        {
            hash = jsonObject.ToString("hash");
            season = jsonObject.ToJSON("season").serialized;
        }
    
    }
}
