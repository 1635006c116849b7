/*
 * Builds a support email with the device id, app version and device model prepended to the
 * message, and sends it through AppController to an address chosen by platform.
 */
using UnityEngine;

public class EmailHelper : MonoBehaviour
{
    private const string ANDROID_EMAIL = "android.support@mail.example";
    private const string APPLE_EMAIL = "apple.support@mail.example";

    public static void SendEmail(string header, string messageDescribe)
    {
        string adress = SelectAddress();
        if (!string.IsNullOrEmpty(adress))
        {
            string fullMsg = "Id: " + AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID() + "\nVersion: " + AppController.GetInstance().AnalyticsSender.bundle_version +
                    "\nDevice: " + SystemInfo.deviceModel + "\n" + messageDescribe;

            Debug.Log(fullMsg);

            AppController.SendEmail(adress, header, fullMsg);
        }
        else
        {
            Debug.LogError("support email on exitst for this platform!");
        }
    }

    private static string SelectAddress()
    {
        // The editor is treated like Android. Platforms other than Android and iOS get an empty
        // string, and SendEmail then only logs an error.
        if(Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            return ANDROID_EMAIL;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return APPLE_EMAIL;
        }

        return string.Empty;
    }
}
