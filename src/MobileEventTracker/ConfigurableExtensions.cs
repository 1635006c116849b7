/*
 * Adds Log and Error extension methods to any IConfigurable. They write to the Unity console only
 * when the object has a configuration with IsDebug set, so nothing is logged before configuration.
 */
using UnityEngine;

namespace MobileEventTracker
{
    public static class ConfigurableExtensions
    {
        public static void Log(this IConfigurable i, string message)
        {
            if (i.Configuration != null && i.Configuration.IsDebug)
            {
                Debug.Log(message);
            }
        }

        public static void Error(this IConfigurable i, string message)
        {
            if (i.Configuration != null && i.Configuration.IsDebug)
            {
                Debug.LogError(message);
            }
        }
    }
}
