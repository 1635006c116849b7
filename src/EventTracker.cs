/*
 * Serves as the single persistent entry point for event tracking. It forwards parsed JSON events
 * to PackageSender and flushes cached storage when the app pauses or quits. Setting Configuration
 * passes the same object to the sender, storage and worker components, then applies its encryption
 * and connection-limit settings. Those three components must be assigned before it is set.
 */
using System;
using MobileEventTracker;
using MobileTrackerSimpleJSON;
using UnityEngine;
using System.Net;

public class EventTracker : MonoBehaviour, IConfigurable
{
    public EventStorage EventStorage;
    public PackageSender PackageSender;
    public PackageSenderWorker PackageSenderWorker;

    private static EventTracker _instance;
    private Configuration _configuration;

    public Configuration Configuration
    {
        get
        {
            return _configuration;
        }
        set
        {
            _configuration = value;

            PackageSender.Configuration = _configuration;
            EventStorage.Configuration = _configuration;
            PackageSenderWorker.Configuration = _configuration;

            CachedPlayerPrefs.EnableEncryption(Configuration.IsSecurityModeEnabled);

            ServicePointManager.DefaultConnectionLimit = _configuration.DefaultConnectionLimit;
        }
    }

    public static EventTracker Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            // On first access with no registered instance, the scene is searched and the found
            // tracker is kept across scene loads.
            _instance = FindObjectOfType<EventTracker>();
            DontDestroyOnLoad(_instance.gameObject);
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            // A second tracker, such as one in a reloaded scene, destroys its own GameObject so
            // only the first survives.
            Destroy(gameObject);
        }
    }

    public void OnApplicationQuit()
    {
        this.Log("Flushed PlayerPrefs");
        // TmpCache writes its entries through CachedPlayerPrefs, so it is flushed first and those
        // writes are included in the following CachedPlayerPrefs flush.
        TmpCache.Flush();
        CachedPlayerPrefs.Flush();
    }

    public void OnApplicationPause()
    {
        this.Log("Flushed PlayerPrefs");
        TmpCache.Flush();
        CachedPlayerPrefs.Flush();
    }

    public void Send(string jsonString)
    {
        try
        {
            JSONNode node = JSONNode.Parse(jsonString);
            PackageSender.Send(node);

            // The time of the last sent event is recorded only once a configuration exists;
            // Configuration.LastEventTime reads it back.
            if (Configuration != null)
            {
                CachedPlayerPrefs.SetString("lastEventTime", DateTime.UtcNow.ToString());
            }
        }
        catch(Exception e)
        {
            // Bad JSON or any exception from sending is only logged, and logging shows nothing
            // unless IsDebug is on.
            this.Log("JSON parse error " + e.Message);
        }
    }

}
