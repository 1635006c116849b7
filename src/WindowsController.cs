/*
 * Keeps a stack of open windows built from Resources prefabs. Awake reads the "windows" JSON into
 * type-to-path entries. ShowWindow instantiates the prefab for a type, places it in front of the
 * window point and pushes it. It hides the previous top window, or in background mode hides the
 * new one instead. OnWindowClose removes and destroys a window, then reactivates the new top or
 * hides the shadow when none remain. It also plays the close sound, unloads unused assets and
 * reports the remaining count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;

public class WindowsController : MonoBehaviour
{

	public class ActiveWindowData
	{	
		public BaseWindow Window;

		public WindowType Type;

		public ActiveWindowData(WindowType type, BaseWindow window)
		{
			Window = window;
			Type = type;
		}
	}
	const string PATH = "Windows/";
	const string INFO_PATH = "windows"; 
	WindowInfo[] _windowsInfo;
	public GameObject Shadow;
	List<ActiveWindowData> _activeWindows;
	Vector3 _windowPosition;
	public AudioClip WindowOpenClip;
	public AudioClip WindowCloseClip;
	public AudioSource MainAudioSoure;
	private bool _addWindowsInBackground = false;
	public Action<int> OnWindowCloseEvent;
	
	public void Awake()
	{
		TextAsset file = Resources.Load(INFO_PATH) as TextAsset;
		var json = new JsonObject.JSON(file.text);
		// The array sits under the key "windows", the same name as the text asset.
		var jsonArray = json.ToArray<JsonObject.JSON>(INFO_PATH);
		_windowsInfo = new WindowInfo[jsonArray.Length];
		for (int i = 0; i < jsonArray.Length; ++i)
		{
			_windowsInfo[i] = new WindowInfo();
			_windowsInfo[i].Path = jsonArray[i].ToString("path");
			// Enum.Parse throws ArgumentException for a type name that WindowType does not have.
			_windowsInfo[i].Type = (WindowType)Enum.Parse(typeof(WindowType), jsonArray[i].ToString("type"));
		}
		_activeWindows = new List<ActiveWindowData>();
	}

	public void SetWindowPoint(Vector3 pos)
	{
		_windowPosition = pos;
		Shadow.transform.position = pos;
	}
	public BaseWindow ShowWindow(WindowType type)
	{
		// The shadow is turned on only for the first window in the stack.
		if (_activeWindows.Count == 0) {
			EnableShadow(true);
		}

		if (!_addWindowsInBackground && _activeWindows.Count > 0) {
			var currentWindow = _activeWindows [_activeWindows.Count - 1].Window;
			currentWindow.gameObject.SetActive (false);
			// A covered DailyBonusCheckWindow starts its check when it is hidden.
			if(currentWindow is DailyBonusCheckWindow){
				(currentWindow as DailyBonusCheckWindow).StartCheck();
			}
		}
		GameObject windowGameobject = null;
		// A type with no entry gives the bare path "Windows/".
		windowGameobject = (GameObject)GameObject.Instantiate(Resources.Load(PATH + GetWindowPath(type)));
		
		BaseWindow window = windowGameobject.GetComponent<BaseWindow>();
		
		window.SetController(this);
		Transform windowTransform = window.transform;
		// The window goes one unit lower on z than the window point, where the shadow sits.
		windowTransform.position = _windowPosition - new Vector3(0, 0, 1);
		if (_addWindowsInBackground) {
			window.gameObject.SetActive (false);
		}
		_activeWindows.Add( new ActiveWindowData(type, window));

		PlaySound(true);
		return window;
	}

	public T ShowWindow<T>(WindowType type) where T : BaseWindow
	{
		// Returns null when the created window is not a T.
		return ShowWindow(type) as T;
	}
	
	public void OnWindowClose(BaseWindow window)
	{
		// The window is matched by reference.
		var activeWindow = _activeWindows.FirstOrDefault(c => c.Window == window);
		_activeWindows.Remove(activeWindow);
		Destroy(window.gameObject);
		if (_activeWindows.Count > 0)
		{
			// Shows the window that ShowWindow hid when it was covered.
			_activeWindows[_activeWindows.Count - 1].Window.gameObject.SetActive(true);
		}
		else
		{
			EnableShadow(false);
		}

		PlaySound(false);
		// Runs after Destroy, so the closed window's assets can be freed.
		Resources.UnloadUnusedAssets();

		if (OnWindowCloseEvent != null) {
			OnWindowCloseEvent (_activeWindows.Count);
		}
	}

	
	public void EnableShadow(bool enable)
	{
		Shadow.SetActive(enable);
	}
	
	private string GetWindowPath(WindowType type)
	{
		foreach (var info in _windowsInfo)
		{
			if (info.Type == type)
			{
				return info.Path;
			}
		}
		return string.Empty;
	}

	public int GetWindowsCount()
	{
		if (_activeWindows != null)
		{
			return _activeWindows.Count;
		}
		return 0;
	}


	public void OnSceneChanged()
	{
		// Finds an audio source again in the new scene.
		MainAudioSoure = GameObject.FindObjectOfType(typeof(AudioSource)) as AudioSource;
		foreach (var window in _activeWindows)
		{
			Destroy(window.Window);
		}
		_activeWindows.Clear();
		EnableShadow(false);
	}

	public bool IsWindowActive(WindowType windowType)
	{
		var activeWindow = _activeWindows.FirstOrDefault(c => c.Type == windowType);
		// True for any window in the stack, including hidden ones.
		return (activeWindow != null);
	}
	private void PlaySound(bool open)
	{
		// Sounds play only when an audio source is set and the sound option is on.
		if (MainAudioSoure != null && UserDataHolder.Options.Sound)
		{
			if (open)
			{
				MainAudioSoure.PlayOneShot(WindowOpenClip);
			}
			else
			{
				MainAudioSoure.PlayOneShot(WindowCloseClip);
			}
		}

	}

	public void EnableAddWindowsInBackground(bool isEnabled){
		_addWindowsInBackground = isEnabled;
	}
}
