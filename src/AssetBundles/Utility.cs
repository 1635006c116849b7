/*
 * Maps the running platform to an asset bundle platform name string; platforms not listed yield
 * null.
 */
using UnityEngine;

namespace AssetBundles
{
    public class Utility
    {
        public static string GetPlatformName()
        {
            return GetPlatformForAssetBundles(Application.platform);
        }

        private static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                // Both web player platforms share one name, so their bundles are not told apart.
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.OSXWebPlayer:
                    return "WebPlayer";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                // Callers must handle null, for example in the editor or on any platform not
                // listed above.
                default:
                    return null;
            }
        }
    }
}
