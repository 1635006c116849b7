/*
 * Fetches season data from a remote endpoint keyed by a hash and reports the result through
 * OnSeasonsLoaded. LoadLevels starts a coroutine, so this component must sit on an active
 * GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

public class DeveloperSeasonsLoader : MonoBehaviour
{
    private const string HASH_KEY = "hash";
    private const string URL_PATTERN = "http://203.0.113.10:3030/mobile/get_seasons/?hash={0}";

    public event Action<bool, string> OnSeasonsLoaded;

    public void Init()
    {
    }

    public void LoadLevels(string hash)
    {
        base.StartCoroutine(this.Request(hash));
    }

    private IEnumerator Request(string hash)
    {
        WWW www = new WWW(string.Format(URL_PATTERN, hash));
        Debug.Log(www.url);
        yield return www;
        // A network error is only logged, and the event is not raised.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            JsonObject.JSON json = new JsonObject.JSON(www.text);
            bool success = false;
            // The event reports true only when the response JSON has a hash field, and it passes
            // the raw response text either way.
            if (json.fields.ContainsKey("hash"))
            {
                success = true;
            }
            else
            {
                Debug.Log("same hash");
            }
            if (this.OnSeasonsLoaded != null)
            {
                this.OnSeasonsLoaded(success, www.text);
            }
        }
    }
}
