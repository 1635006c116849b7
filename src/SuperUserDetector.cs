/*
 * Asks an Android Java object, created once and cached, whether the device is rooted; any
 * exception, such as the class missing on the platform, yields false.
 */
using UnityEngine;

public class SuperUserDetector : MonoBehaviour {
    private const string JAVA_PACKAGE = "com.mitaro.rootdetector.Detector";
    private const string METHOD_NAME = "IsDeviceRooted";
    private AndroidJavaObject _plugin;

    public bool IsSuperUser() {
        try {
            CheckPluginObject();
            return _plugin.Call<bool>(METHOD_NAME);
        } catch {
           return false;
        }
    }

    private void CheckPluginObject() {
        if (_plugin == null) {
            _plugin = new AndroidJavaObject(JAVA_PACKAGE);
        }
    }
}
