/*
 * Fetches a device identifier through an Android Java plugin object, falling back to Unity's
 * SystemInfo.deviceUniqueIdentifier. Init creates the Java object and passes it this GameObject's
 * name and the method name GetIDCallback. Getidfv_gadid stores the caller's callback and asks the
 * plugin for an id, and GetIDCallback hands any id it receives to that stored callback. Init has
 * to succeed first, or later calls fall back or return empty.
 */
using System;
using UnityEngine;

public class DeviceIdBridge : MonoBehaviour
{
    private AndroidJavaObject _javaObject;

    private Action<string> _callback;

    public void Init()
    {
        try
        {
            _javaObject = new global::UnityEngine.AndroidJavaObject("com.brileren.plugins.UnityIdBridge");
            _javaObject.Call("Init", new object[]
            {
                base.gameObject.name,
                "GetIDCallback"
            });
        }
        catch
        {
        }
    }

    public void Getidfv_gadid(Action<string> callback)
    {
        try
        {
            this._callback = callback;
            this._javaObject.Call("TakeId", new object[0]);
        }
        catch
        {
            // If the Java call throws, for example because Init failed and _javaObject is null,
            // the callback gets the Unity device identifier at once.
            if (callback != null)
            {
                callback(SystemInfo.deviceUniqueIdentifier);
            }
        }
    }

    public void GetIDCallback(string id)
    {
        if (this._callback != null)
        {
            // A null or empty id is replaced by the Unity device identifier, so the callback
            // always receives a value.
            if (!string.IsNullOrEmpty(id))
            {
                this._callback(id);
            }
            else
            {
                this._callback(SystemInfo.deviceUniqueIdentifier);
            }
        }
    }

    public void Dispose()
    {
        _javaObject.Dispose();
    }

    public string GetAndroidID()
    {
        try
        {
            // Any failure yields an empty string, so callers must treat empty as unknown.
            return _javaObject.Call<string>("GetAndroidID");
        }
        catch
        {
            return string.Empty;
        }
    }
}
