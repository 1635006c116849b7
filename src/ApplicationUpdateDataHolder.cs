/*
 * Loads and saves update-check state in PlayerPrefs as serialized JSON under two keys. Data stays
 * null until a check is stored. WindowData is set in both constructor branches: when no stored
 * value exists, it is created with defaults and written at once. WriteData(serverResponce) copies
 * the server's version and notes into Data, stamps the check time and persists the result.
 */
using UnityEngine;
using System;

public class ApplicationUpdateDataHolder
{
    private const string APP_UPDATE_DATA_KEY = "AppUpdateData";
    private const string APP_UPDATE_WINDOW_DATA_KEY = "AppUpdateWindowData";

    public AppUpdateData Data;
    public ApplicationUpdateWindowData WindowData;

    public ApplicationUpdateDataHolder()
    {
        if (PlayerPrefs.HasKey(APP_UPDATE_DATA_KEY))
        {
            Data = new AppUpdateData(new JsonObject.JSON(PlayerPrefs.GetString(APP_UPDATE_DATA_KEY)));
        }
        if (PlayerPrefs.HasKey(APP_UPDATE_WINDOW_DATA_KEY))
        {
            WindowData = new ApplicationUpdateWindowData(new JsonObject.JSON(PlayerPrefs.GetString(APP_UPDATE_WINDOW_DATA_KEY)));
        }
        else
        {
            WindowData = new ApplicationUpdateWindowData();
            WriteWindowData();
        }
    }

    public void WriteData()
    {
        PlayerPrefs.SetString(APP_UPDATE_DATA_KEY, Data.ToJsonObject().serialized);
        PlayerPrefs.Save();
    }

    public void WriteData(AppUpdateServerResponce serverResponce)
    {
        if (Data == null)
        {
            Data = new AppUpdateData();
        }

        // Only version, time, notes and the initialized flag change here; the market-opened fields
        // and the call reason keep their previous values.
        Data.NewVersion = serverResponce.UpdateInfo.Version;
        Data.CheckTime = DateTime.Now;
        Data.Changes = serverResponce.UpdateInfo.Changes.Messages;
        Data.IsInitialized = true;
        WriteData();
    }

    public void WriteWindowData()
    {
        PlayerPrefs.SetString(APP_UPDATE_WINDOW_DATA_KEY, WindowData.ToJsonObject().serialized);
        PlayerPrefs.Save();
    }
}
