/*
 * Loads the offer show times from player prefs, or uses defaults when the key is absent, and saves
 * them back as JSON.
 */
using JsonObject;
using UnityEngine;

public class OffersShowDataHolder
{
    private const string OFFERS_SHOW_DATA_KEY = "OffersShowData";

    public OffersShowData Data;

    public OffersShowDataHolder()
    {
        if (PlayerPrefs.HasKey(OFFERS_SHOW_DATA_KEY))
        {
            Data = new OffersShowData(new JSON(PlayerPrefs.GetString(OFFERS_SHOW_DATA_KEY)));
        }
        else
        {
            Data = new OffersShowData();
        }
    }

    public void WriteData()
    {
        // Saves to disk at once rather than waiting for the app to quit.
        PlayerPrefs.SetString(OFFERS_SHOW_DATA_KEY, Data.ToJsonObject().serialized);
        PlayerPrefs.Save();
    }
}
