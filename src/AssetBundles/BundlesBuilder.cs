/*
 * Holds two static fields: an output path string and a release flag.
 */
using UnityEngine;

namespace AssetBundles
{
    public class BundlesBuilder
    {
        private static string _outputPath;
        private static bool _isRelease;
    }
}
