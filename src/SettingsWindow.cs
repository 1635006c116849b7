/*
 * Runs the settings window. On enable it finds the menu controller and the social worker, attaches
 * the button handlers and redraws the view. On disable it removes the same handlers. Initalize
 * hides the map-only panels in small mode, lays out the row of toggle buttons, and shows the
 * game-center and restore buttons as the platform and payment controller allow. The music and
 * sound toggles write to UserDataHolder.Options and save before redrawing. The login and logout
 * callbacks hide the menu's busy indicator, re-enable the buttons and refresh the account block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingsWindow : BaseWindow
{

	public tk2dUIItem CloseButton;
	public tk2dUIItem ExitButton;
	public tk2dUIItem LangButton;
	public tk2dUIItem SoundButton;
	public tk2dUIItem MusicButton;
	public tk2dUIItem SocialIcon;
	public tk2dUIItem GameCenterButton;
	public tk2dUIItem RestorePurchasesButton;

	public TextMeshController SocialProfileMesh;
	public GameObject SocialAvatar;

	MenuGUIController _menuGuiController;

	SocialWorker _socialWorker;

	public GameObject MusicLine;
	public GameObject SoundLine;
	public Transform SettingsPanelTransform;
	[SerializeField]
	private SettingsWindowLayoutHelper _layoutHelper;
	PaymentController _pc;

	public GameObject[] MapHiddenPanels;

	/// <summary>
	/// When true, RefreshIsAuthed stops after the music and sound lines and leaves the social
	/// account block as it is.
	/// </summary>
	bool _isSmall;

	public void Initalize(bool isSmall = false)
	{
		_isSmall = isSmall;
		if(isSmall){
			foreach(var obj in MapHiddenPanels){
				obj.SetActive(false);
			}
		}
		RefreshButton();
		
	}
	void RefreshButton(){
		
		List<Transform> buttons = new List<Transform>();
		buttons.Add(MusicButton.transform);
		buttons.Add(SoundButton.transform);
		buttons.Add(LangButton.transform);
		// The buttons go at x = 0, 108, 216, and at 324 when the game-center button is shown.
		float buttonOffset = 108f;
		if(GameCenterInitailzer.IsGameCenterAvaliabeOnPlatform()){
			GameCenterButton.gameObject.SetActive(true);
			buttons.Add(GameCenterButton.transform);
		} else {
			GameCenterButton.gameObject.SetActive(false);
		}
		for(int i = 0; i< buttons.Count; i++){
			buttons[i].localPosition = new Vector3(i * buttonOffset, 0, buttons[i].localPosition.z);
		}
		// Shifts the panel left by half the row width so the row is centered: 4 buttons give
		// -(3*108)/2 = -162, and 3 buttons give -108.
		SettingsPanelTransform.localPosition = new Vector3(-(buttons.Count - 1) * buttonOffset / 2, SettingsPanelTransform.localPosition.y, SettingsPanelTransform.localPosition.z);
		// Fetched here as well as in OnEnable, so this works whichever runs first.
		if(_pc == null){
			_pc = AppController.GetInstance().PaymentController;
		}
		bool restoreAvaliable = _pc.IsRestoreAvaliable();
		RestorePurchasesButton.gameObject.SetActive(restoreAvaliable);
		// The layout is restacked after the visibility changes so the background fits the groups.
		_layoutHelper.OnLayoutChanged();
	}
	void OnEnable()
	{

		// Can be null. OnCloseButtonClick checks for null before using it.
		_menuGuiController = (MenuGUIController)UnityEngine.Object.FindObjectOfType(typeof(MenuGUIController));
		_socialWorker = AppController.GetInstance().SocialWorker;
		
		CloseButton.OnClickUIItem += OnCloseButtonClick;
		MusicButton.OnClickUIItem += OnMusicButtonPressed;
		SoundButton.OnClickUIItem += OnSoundButtonPressed;
		ExitButton.OnClickUIItem += OnExitButtonPressed;
		LangButton.OnClickUIItem += OnLangButtonPressed;

		// Every subscription here is removed in OnDisable, so re-enabling the window does not
		// attach a handler twice.
		AppController.GetInstance().AvatarLoader.OnAvatarLoaded += OnUserAvatarLoaded;
		GameCenterButton.OnClickUIItem +=GameCenterButton_OnClickUIItem;
		RestorePurchasesButton.OnClickUIItem += OnRestoreButtonPressed;
		if(_pc == null){
			_pc = AppController.GetInstance().PaymentController;
		}
		RefreshGraphics();
	}

	void OnDisable()
	{
		CloseButton.OnClickUIItem -= OnCloseButtonClick;
		MusicButton.OnClickUIItem -= OnMusicButtonPressed;
		SoundButton.OnClickUIItem -= OnSoundButtonPressed;
		ExitButton.OnClickUIItem -= OnExitButtonPressed;
		LangButton.OnClickUIItem -= OnLangButtonPressed;

		AppController.GetInstance().AvatarLoader.OnAvatarLoaded -= OnUserAvatarLoaded;
		GameCenterButton.OnClickUIItem -=GameCenterButton_OnClickUIItem;
		RestorePurchasesButton.OnClickUIItem -= OnRestoreButtonPressed;
	}

	void OnRestoreButtonPressed (tk2dUIItem obj)
	{
		// When offline, an info window is shown instead of the restore window, and no analytics
		// event is sent.
		if (Application.internetReachability == NetworkReachability.NotReachable) { 
			var infoWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
			infoWindow.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);

		} else {
			_windowsController.ShowWindow(WindowType.RestorePurchase);
			OnRestoreButtonClickAnalytics();
		}
	}





	void OnCloseButtonClick(tk2dUIItem obj)
	{
		if (_menuGuiController != null){
			_menuGuiController.RefreshLocalization();
		}
		OnWindowClose();
	}
	void GameCenterButton_OnClickUIItem (tk2dUIItem obj)
	{
		_windowsController.ShowWindow(WindowType.GameCenter);

		OnWindowClose();
	}



	void OnMusicButtonPressed(tk2dUIItem obj)
	{


		// The flag is toggled, saved and reported to AppController before the redraw. The sound
		// toggle below skips the report.
		UserDataHolder.Options.Music = !UserDataHolder.Options.Music;
		UserDataHolder.SaveOptions();
		AppController.GetInstance().ReportMusicSettingsChanges();
		RefreshGraphics();
	}
	void OnSoundButtonPressed(tk2dUIItem obj)
	{
		UserDataHolder.Options.Sound = !UserDataHolder.Options.Sound;
		UserDataHolder.SaveOptions();
		RefreshGraphics();	
	}
	void OnExitButtonPressed(tk2dUIItem obj)
	{
		// Logout runs only for a previously logged-in user, but the account block and the menu's
		// social button are refreshed either way. OnLogoutFinished refreshes them again.
		if (_socialWorker.WasLoginedBefore()) {
			_socialWorker.Logout(OnLogoutFinished);
		}

		RefreshIsAuthed();
		_menuGuiController.RefreshFacebookButton();
	}

	void OnHelpButtonPressed(tk2dUIItem obj)
	{
		_windowsController.ShowWindow(WindowType.Help);
	}

	void OnLangButtonPressed(tk2dUIItem obj)
	{
		_windowsController.ShowWindow(WindowType.Language);

		OnWindowClose();

	}


	void RefreshGraphics()
	{
		string spriteName = "flag_" + LangManager.GetCurrentLanguageISO();
		if(LangManager.GetCurrentLanguage() == LangType.RU){
			SetRussianStyle();
		} else {
			SetEnglishStyle();
		}
		LangButton.GetComponentInChildren<tk2dSprite>().SetSprite(spriteName);
		RefreshIsAuthed();
	}

	void SetEnglishStyle()
	{
	}

	void SetRussianStyle()
	{
	}

	void RefreshIsAuthed()
	{
		

		// A strike line is shown over an option that is switched off.
		MusicLine.SetActive(!UserDataHolder.Options.Music);
		SoundLine.SetActive(!UserDataHolder.Options.Sound);


		if(_isSmall){
			return;
		}
		SocialProfile profile = _socialWorker.GetCurrentSocialProfile();
		// The exit button is made visible first and is hidden again in the else branch when nobody
		// has logged in.
		ExitButton.gameObject.SetActive(true);
		if (_socialWorker.WasLoginedBefore()) {
			if (profile != null){
				SocialProfileMesh.Text = profile.Name;
				SocialProfileMesh.ChangeFont(LangManager.GetCurrentFont());
				SocialProfileMesh.Commit();
				AppController.GetInstance().AvatarLoader.LoadAvatar(new LoadAvatarData(profile, false));
			}
			_layoutHelper.OnLayoutChanged();
			ExitButton.GetComponent<BoxCollider>().enabled = true;
			SocialIcon.gameObject.SetActive(true);

			// Any network type without a case below keeps this default icon.
			string imgName = "vk_icon";
			switch(_socialWorker.GetCurrentType()) {
			case SocialNetworkType.Facebook:
			{
				imgName = "Fb_icon";
				break;
			}
			case SocialNetworkType.OK:
			{
				imgName = "ok_icon";
				break;

			}
			case SocialNetworkType.VK:
			{
				imgName = "vk_icon";
				break;
			}
			case SocialNetworkType.Lanmeza:
			{
				imgName = "Vb_icon";
				break;
			}
			}
			SocialIcon.GetComponentInChildren<tk2dSprite>().SetSprite(imgName);
		}
		else {
			ExitButton.gameObject.SetActive(false);
			_layoutHelper.OnLayoutChanged();
		}
	}


	void AuthBy(SocialNetworkType type, System.Action callback)
	{
		// Only the close, music, sound and language colliders are turned off while the login runs.
		DisableAllButtons();
		AuthWindowAnalyticsController.SetAuthWindowSource(AuthWindowSource.Settings);
		_socialWorker.Login(type,(LoginResponse response) => {
			OnLoginFinished(response);
			// The extra callback runs only when the response code is above zero.
			if (callback != null && response.Code > 0)
				callback();
			RefreshIsAuthed();
			});
		
		_menuGuiController.Indicator.SetActive(true);
	}

	void OnLoginFinished(LoginResponse response)
	{
		Debug.Log("On Login Finished");
		_menuGuiController.Indicator.SetActive(false);
		RefreshIsAuthed();
		_menuGuiController.RefreshFacebookButton();
		EnableAllButtons();
		// Marks the login as made from the menu and clears the stored season (-1) and map position
		// (zero).
		MapGUIController.AuthInMenu = true;
		UserDataHolder.PreviousSeason = -1;
		UserDataHolder.PreviousMapPosition = Vector3.zero;

	}
	void OnLogoutFinished()
	{	
		// The avatar is hidden and the buttons are re-enabled only while the busy indicator is
		// showing.
		if (_menuGuiController.Indicator.activeSelf) {
			Debug.Log("On Logout Finished");
			_menuGuiController.Indicator.SetActive(false);
			SocialAvatar.SetActive(false);
			EnableAllButtons();
		}
		RefreshIsAuthed();
		_menuGuiController.RefreshFacebookButton();
	}

	/// <summary>
	/// Waits the given number of seconds, then runs the same logout completion as the real
	/// callback.
	/// </summary>
	IEnumerator StartLogoutTimeout(int seconds)
	{
		yield return new WaitForSeconds(seconds);
		OnLogoutFinished();
	}


	void OnUserAvatarLoaded(LoadedAvatarData data)
	{
		// A null texture hides the avatar object.
		if (data.Texture != null) {
			SocialAvatar.SetActive(true);
			SocialAvatar.GetComponent<Renderer>().material.mainTexture = data.Texture;
		} else {
			SocialAvatar.gameObject.SetActive(false);
		}
	}



	void DisableAllButtons()
	{
		CloseButton.GetComponent<BoxCollider>().enabled = false;
		MusicButton.GetComponent<BoxCollider>().enabled = false;
		SoundButton.GetComponent<BoxCollider>().enabled = false;
		LangButton.GetComponent<BoxCollider>().enabled = false;


	}

	void EnableAllButtons()
	{
		CloseButton.GetComponent<BoxCollider>().enabled = true;
		MusicButton.GetComponent<BoxCollider>().enabled = true;
		SoundButton.GetComponent<BoxCollider>().enabled = true;
		LangButton.GetComponent<BoxCollider>().enabled = true;

	}

	/// <summary>
	/// Builds a restore analytics event with fixed id, name and screen and sends it through the
	/// app's analytics sender.
	/// </summary>
	private void OnRestoreButtonClickAnalytics()
	{
		AnalyticsEvent analytics = new AnalyticsEvent();
		analytics.event_id = "10.55";
		analytics.event_name="transaction restore";
		analytics.screen="not level";
		AppController.GetAnalyticsSender().SendEvent(analytics);
	}

}
