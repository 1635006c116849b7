/*
 * Promotes another app: the close button and the play button both mark this promo as consumed and
 * close the window, then report false or true to the callback. Play uses the Android package
 * manager to launch the promoted app when it is installed, and otherwise opens a store page.
 * Refresh picks a localized play-button sprite when the window starts.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class CrossPromoWindow : BaseWindow
{

	public tk2dUIItem CloseButton;
    public tk2dUIItem PlayButton;

    public tk2dSprite PlayButtonGraphics;
    public tk2dSprite BackgroundGraphics;

    public string GooglePlayURL;
    public string AppStoreURL;

    public string CustomSchemeUrl;
    private Action<bool> _callback;

    [SerializeField]
    private CrossPromoType crossPromoType;

    private bool _isAppPaused;

    private void Start ()
    {
        Refresh ();
    }

    public void SetCallback (Action<bool> callback)
    {
        _callback = callback;
    }


    private void OnEnable ()
	{
		CloseButton.OnClickUIItem += OnCloseButtonPressed;
        PlayButton.OnClickUIItem += OnPlayButtonPressed;
	}

	private void OnDisable ()
	{
		CloseButton.OnClickUIItem -= OnCloseButtonPressed;
        PlayButton.OnClickUIItem -= OnPlayButtonPressed;
	}

	private void OnCloseButtonPressed (tk2dUIItem obj)
	{
	    UserDataHolder.ConsumeCrossPromo(crossPromoType);
        OnWindowClose ();
        if (_callback != null)
        {
            _callback.Invoke(false);
        }
	}

    private  void OnPlayButtonPressed (tk2dUIItem obj)
    {
        bool needStore = false;
        string uri = CustomSchemeUrl;

        // The Android activity is reached through JNI. Every Java object made here is disposed
        // once the launch or store decision is done.
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = unityActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject intent = null;
        try
        {
            // CustomSchemeUrl is passed as the package name. A thrown exception or a null intent
            // both mean the app cannot be launched, so the store is opened instead.
            intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", uri);
        }
        catch (Exception)
        {
            needStore = true;
        }

        if (intent == null)
        {
            needStore = true;
        }

        if (needStore)
        { 
            // The Google Play link is used on Android, and the App Store link on every other
            // platform.
            Application.OpenURL(Application.platform == RuntimePlatform.Android
                         ? GooglePlayURL
                         : AppStoreURL);
        }
        else
        {
            unityActivity.Call ("startActivity", intent);
        }
        
        
        UnityPlayer.Dispose();
        unityActivity.Dispose();
        packageManager.Dispose();
        if (intent != null)
        {
            intent.Dispose();
        }

        // The promo is consumed whether the app was launched or the store was opened, and the
        // callback then receives true.
        UserDataHolder.ConsumeCrossPromo(crossPromoType);
        OnWindowClose ();
        if (_callback != null)
        {
            _callback.Invoke(true);
        }
    }


    public virtual void Refresh ()
    {
        if (PlayButtonGraphics != null)
        {
           
            // Russian gets its own play-button sprite, and every other language gets the default
            // one.
            switch (LangManager.CurrentLanguage)
            {
                case LangType.RU:
                    PlayButtonGraphics.SetSprite("Play_button_ru");
                    break;
                default:
                    PlayButtonGraphics.SetSprite("Play_button");
                    break;
            }
        }
    }

    public void SetPromoPicture ( tk2dSpriteCollectionData collection )
    {
        // The first sprite of the collection is set and its renderer is shown.
        BackgroundGraphics.SetSprite(collection, 0);
        BackgroundGraphics.GetComponent<MeshRenderer>().enabled = true;
    }
}
