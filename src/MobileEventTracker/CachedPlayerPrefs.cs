/*
 * Holds the tracker's shared settings and its in-memory event cache. TmpCache maps integer keys to
 * the values EventStorage adds in memory mode. Flush copies each bool, int, string, long or float
 * value into an event_N key offset by the stored lastEventIndex, then empties the dictionary.
 * Configuration carries endpoints, sizes, timeouts and flags, and reads the last event time and
 * the session count from CachedPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using MobileTrackerSimpleJSON;

namespace MobileEventTracker
{
	public static class TmpCache
	{
		public static readonly Dictionary<int,object> Cache = new Dictionary<int, object>();

		public static void Flush()
		{
			foreach(var keyValuePair in Cache)
			{
			    // A null value gives a null type that matches no branch, so that entry is dropped
			    // when the cache is cleared.
			    Type type = keyValuePair.Value != null ? keyValuePair.Value.GetType() : null;

				if(type == typeof(bool))
				{
                    // Example: with lastEventIndex 4, cache key 2 is written to event_6.
                    CachedPlayerPrefs.SetBool("event_" + (keyValuePair.Key + CachedPlayerPrefs.GetInt("lastEventIndex")), (bool)keyValuePair.Value);
				}
				else if(type == typeof(int))
				{
				    CachedPlayerPrefs.SetInt("event_" + (keyValuePair.Key + CachedPlayerPrefs.GetInt("lastEventIndex")), (int)keyValuePair.Value);
				}
				else if(type == typeof(string))
				{
				    CachedPlayerPrefs.SetString("event_" + (keyValuePair.Key + CachedPlayerPrefs.GetInt("lastEventIndex")), (string)keyValuePair.Value);
				}
				else if(type == typeof(long))
				{
                    CachedPlayerPrefs.SetLong("event_" + (keyValuePair.Key + CachedPlayerPrefs.GetInt("lastEventIndex")), (long)keyValuePair.Value);
				}
				else if(type == typeof(float))
				{
                    CachedPlayerPrefs.SetFloat("event_" + (keyValuePair.Key + CachedPlayerPrefs.GetInt("lastEventIndex")), (float)keyValuePair.Value);
				}
			}

			// Values of any type not handled above are discarded here as well.
			Cache.Clear();
		}
	}

    public class Configuration
    {
        public string AppName;

        public string SingleUrl;
        public string PacketUrl;
        public string ModuleVersion;

        public bool IsAutoSessionCounter;

        public long SendInterval = 10000;

        public int SessionDuration;
        public int MaxPackageSize;
        public int WebRequestTimeout = 5000;

        public bool IsDebug;

        public bool UseSyncWebRequests;

        public bool IsSecurityModeEnabled = true;

        public int DefaultConnectionLimit = 100;

        public Configuration(string appName, string moduleVersion, int sessionDuration, int maxPackageSize, bool autoSessionCounter = true, string packetUrl = "http://um2.obviren.ru/packet", string singleUrl = "http://um2.obviren.ru/in", bool isDebug = false)
        {
            AppName = appName;

            SessionDuration = sessionDuration;
            MaxPackageSize = maxPackageSize;
            ModuleVersion = moduleVersion;
            IsAutoSessionCounter = autoSessionCounter;

            PacketUrl = packetUrl;
            SingleUrl = singleUrl;

            IsDebug = isDebug;
        }

        public DateTime LastEventTime
        {
            get
            {
                var t = CachedPlayerPrefs.GetString("lastEventTime");

                if (!string.IsNullOrEmpty(t))
                {
                    // Parsed under the current culture, matching the DateTime.ToString used when
                    // the value was stored.
                    return Convert.ToDateTime(t);
                }

                // DateTime.MinValue means no event time has been stored yet.
                return DateTime.MinValue;
            }
        }

        public int SessionCount
        {
            get
            {
                return CachedPlayerPrefs.GetInt("mtSessionId");
            }
        }
    }
}
