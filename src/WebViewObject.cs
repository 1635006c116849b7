/*
 * Wraps an Android web view through a Java launcher object and forwards load, margin, visibility,
 * cookie and JavaScript requests to it. Its result methods pass a string, or null on cancel or
 * error, to the callback given to Init, then destroy the game object; OnDestroy hides and disposes
 * the Java view. OnGUI draws a full-width close button while visible and, in the editor, a field
 * for pasting the result by hand.
 */
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private const string BUTTON_IMAGE_PATH = "Integration/EXIT_web";

	private int _buttonSize;
	private Action<string> _callback;

	public Texture2D ButtonExit;
	public static string ExitButtonLabel = "Close";

	private AndroidJavaObject webView;

	private string _tokenString = "Enter Token";

	/// <summary>
	/// Set at field initialization to 4% of screen height, which is 43 for a 1080-pixel-high
	/// screen.
	/// </summary>
	private int _fontSize = (int)(Screen.height * 0.04f);

	public void Init() {
		// In the Windows editor no Java object is created, so every call that checks webView does
		// nothing and only the OnGUI emulation works.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			return;
		}

		webView = new AndroidJavaObject("com.brileren.customwebview.WebViewLauncher");
	}

	public void Init(Action<string> callback) {
		// Serves as the close-button height and the editor layout unit: a ninth of the screen
		// width, which is 120 for a 1080-pixel-wide screen.
		_buttonSize = Screen.width / 9;
		_callback = callback;

		Init();
		ButtonExit = (Texture2D)Resources.Load(BUTTON_IMAGE_PATH);
	}

	public void CloseWebView() {
		Destroy(gameObject);
	}

	public void GetTokenCallback(string acessTokenString) {
		_callback(acessTokenString);
		CloseWebView();
	}

	public void RedirectCallback(string result) {
		_callback(result);
		CloseWebView();
	}

	public void CancelCallback() {
		_callback(null);
		CloseWebView();
	}

	public void ErrorCallback(string errorText) {
		Debug.LogError("Error from webView: " + errorText);
		_callback(null);
		CloseWebView();
	}

	void OnDestroy() {
		if (webView == null) {
			return;
		}
		webView.Call("SetVisibility", false);
		webView.Dispose();
		webView = null;
	}

	public void SetMargins(int left, int top, int right, int bottom) {
		if (webView == null) {
			return;
		}
		
		webView.Call("SetMargins", left, top, right, bottom);
	}

	private Action _resetCookiesCallback;

	public void ResetCookies(Action callback) {
		_resetCookiesCallback = callback;
		if (webView == null) {
			return;
		}
		
		webView.Call("ClearCookies");
	}

	/// <summary>
	/// Destroys the object first; Unity defers the destroy to the end of the frame, so the callback
	/// still runs.
	/// </summary>
	public void ResetCookiesCallback(string message) {
		Destroy(gameObject);
		if (_resetCookiesCallback != null) {
			_resetCookiesCallback();
		}
	}

	public void SetRequestType (SocialNetworkType type, SocialNetworkRequset req) {

	}


	bool visibility;
	public void SetVisibility (bool v) {
		// Stored even without a Java view, because OnGUI uses it to decide whether to draw the
		// close button.
		visibility = v;
		if (webView == null) {
			return;
		}

		webView.Call ("SetVisibility", v);
	}

	public void LoadURL (string url) {
		if (webView == null) {
			return;
		}

		webView.Call("StartWebView", url);
	}

	public void LoadURLRedirect(string redirectUrl, string url) {
		if (webView != null) {
			// The Java method receives url first and redirectUrl second, the reverse of this
			// method's parameter order.
			webView.Call ("StartWebViewhRedirectUrl", url, redirectUrl);
		}
	}
	
	public void EvaluateJS (string js) {
		if (webView == null) {
			return;
		}
		// Runs the script by loading it as a javascript: URL.
		webView.Call ("LoadURL", "javascript:" + js);
	}


	public void CallFromJS (string message) {
	}

	void Update () {
	}

	void OnGUI () {
		var style = new GUIStyle ();
		var textStyleStale = new GUIStyleState ();
		textStyleStale.background = ButtonExit;
		textStyleStale.textColor = Color.white;
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = _fontSize;
		style.onNormal = textStyleStale;
		style.onFocused = textStyleStale;
		style.onHover = textStyleStale;
		style.onActive = textStyleStale;
		style.normal = textStyleStale;

		if (visibility && GUI.Button(new Rect (0, Screen.height - _buttonSize, Screen.width, _buttonSize), ExitButtonLabel, style)) {
			CancelCallback();
		}

		if (Application.isEditor) {
			GUI.Label (new Rect (_buttonSize, Screen.height/2 - _buttonSize, Screen.width - _buttonSize * 2, _buttonSize), "WebView Object Editor Emulation: Copy String from you browser and pastle here");
			_tokenString = GUI.TextArea (new Rect (_buttonSize, Screen.height / 2, Screen.width - _buttonSize * 2, _buttonSize), _tokenString);
			if (GUI.Button (new Rect (_buttonSize, Screen.height / 2 + _buttonSize, (Screen.width - _buttonSize * 2) / 2, _buttonSize), "Enter")) {
				GetTokenCallback(_tokenString);
				_tokenString = string.Empty;
			}
			if (GUI.Button (new Rect ((Screen.width - _buttonSize * 2) / 2 + _buttonSize, Screen.height / 2 + _buttonSize, (Screen.width - _buttonSize * 2) / 2, _buttonSize), "Cancel")) {
				CancelCallback();
			}
		}
	}
}
