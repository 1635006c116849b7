/*
 * Static wrappers that schedule and clear local notifications through an Android Java plugin
 * object. The methods that call the plugin first run GetNotificationPlugin, which fetches the
 * plugin singleton once and caches it in a static field, and then call a named Java method on it.
 * Exceptions are caught inside each method and at most logged, so none reaches the caller.
 */
using System;
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour {
	private const string INTENT_FILTER = "com.lanmeza.mitaro.mermaid.MESSAGE";
	#region IMPLEMENTATION
	private static AndroidJavaObject _notificationManager = null;
	private static AndroidJavaObject _pushwoosh = null;
	private static bool _debug = false;

	public static void Init() {
        
	}


	/// <summary>
	/// Fetches the proxy only while the cached field is null, so later calls after a success do no
	/// work; a failure is logged and leaves the field null, so the next call tries again.
	/// </summary>
	private static void GetNotificationPlugin() {
        try {
            if (_pushwoosh == null) {
                // The using block disposes the class handle, while the returned instance stays in
                // the static field.
                using (AndroidJavaClass cls = new AndroidJavaClass("com.arellomobile.android.push.PushwooshProxy")) {
                    _pushwoosh = cls.CallStatic<AndroidJavaObject>("instance");
                }
            }
        } catch (System.Exception e) {
            Debug.Log(e);
        }
	}

	#endregion


    public static void PushwooshStart()
    {
        GetNotificationPlugin();
        try
        {
            // Any exception here is ignored, including a null reference when the fetch failed.
            _pushwoosh.Call("onResume");
        }
        catch { }
    }
    

    public static void SendOnShotNotification(int timeinSecond, string title, string message) {
        try {
            GetNotificationPlugin();
            _pushwoosh.Call("scheduleLocalNotification", message, timeinSecond);
        } catch(Exception e) {
            Debug.Log(e);
        }
	}


	public static void SendOnShotNotification(int timeinSecond, string title, string message, int badgeNumber) {
        try
        {
            GetNotificationPlugin();
            _pushwoosh.Call("scheduleLocalNotification", message, timeinSecond);
		} catch { }
	}

	public static void SendRepeatingNotification(int repeatTimeinSecond, string title, string message) {
        try
        {
			GetNotificationPlugin();
			_notificationManager.Call("StartRepeatingAlarm", repeatTimeinSecond, title, message, INTENT_FILTER);
		}
		catch
        {
        }
	}


	public static void SendRepeatingNotificationOnDate(RepeatingDate date, string title, string message) {
		try
        {
			GetNotificationPlugin();
			// Month, day and 24-hour time with no year; e.g. 3 March 14:05:09 gives "03.03
			// 14:05:09" where the culture's time separator is a colon.
			string time = date.Date.ToString(@"MM.dd HH:mm:ss");
			 _notificationManager.Call("StartRepeatingAlarmOnDate", time, title, message, INTENT_FILTER, date.RepeatingDays);
		}
		catch
        {
		}
	}


	public static void CancelAllNotifications() {
		try{
			GetNotificationPlugin();
            _pushwoosh.Call("clearLocalNotifications");
		}
		catch { }
	}
}
