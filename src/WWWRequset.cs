/*
 * Runs one WWW request per game object: Init starts it, posting the form when one is given. Update
 * polls it, calls back true on completion or false after 15 seconds, and then destroys the object.
 */
using System;
using UnityEngine;

public class WWWRequset : MonoBehaviour {

	private const float TIMEOUT = 15f;

	WWW www;
	Action<bool, WWW> _callback;
	float _timer;

	public void Init(string Url, WWWForm form, Action<bool, WWW> callback) {
		if (form == null) {
			www = new WWW(Url);
		} else {
			www = new WWW(Url, form);
		}
		_callback = callback;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		if (_timer < TIMEOUT) {
			if (www.isDone) {
				Destroy(gameObject);
				if (_callback != null) {
					_callback(true, www);
				}
			}
		} else {
			if (_callback != null) {
				_callback(false, www);
			}
			Destroy(gameObject);
			Debug.LogWarning("www timeout: " + www.url);
		}
	}
}
