/*
 * Runs the social login flow in one window with three layouts, auth choice, progress and success,
 * switched by ChangeLayout. Init either starts login on a given network at once or shows the
 * choice layout, then sends a view event. Login goes through the shared SocialWorker, whose finish
 * event shows success, closes the window, or opens an AuthFailWindow whose retry flag decides
 * whether to log in again. On close the callback gets the stored response, or a cancel response
 * built on the spot. After a first login, closing also opens a reward window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuthWindow : WindowWithClose
{
    [SerializeField]
    private AuthWindowLayout[] _layouts;

	[SerializeField]
	private GameObject _coin;

    private SocialWorker _socialWorker;
    private SocialNetworkType _selectedNetwork;
    
	private bool _authFinished;

    private enum WindowMode
    {
        Auth, Progress, Success
    }

    private Action<LoginResponse> _callback;

    private LoginResponse _response;

	private bool _selectedMode;

    /// <summary>
    /// Seconds to wait after the app resumes before a progress layout that is still showing falls
    /// back to the auth layout.
    /// </summary>
    private int _timeOut = 15;


    public void Init(SocialNetworkType type, Action<LoginResponse> callback, bool isPaywall = false)
    {	
		Debug.Log("[AuthWindow] -> Init: check!");
        _callback = callback;

		// FirstLoad means no network has been chosen yet, so the choice layout is shown instead of
		// starting a login.
		if (type != SocialNetworkType.FirstLoad)
        {
            SelectNetwork(type);
			_selectedMode = true;
        }
        else
        {
            ChangeLayout(WindowMode.Auth);   
        }

		AuthWindowAnalyticsController.SendAuthWindowView();
		
		if(isPaywall)
		{
			// Only the first (auth) layout's text changes, to the paywall message or the standard
			// one.
			_layouts[0].UpdateLangElement(LangElement.PaywallAuthText);
		}
		else
		{
			_layouts[0].UpdateLangElement(LangElement.AuthWindowMessage);
		}
		
		_coin.SetActive(isPaywall);
		
    }

	public bool IsAuthFinished()
	{
		return _authFinished;
	}

	protected override void OnEnable()
    {
        base.OnEnable();

        // The worker is fetched before subscribing, because the login handler is attached to it a
        // few lines below.
        FindSocialWorker();

        for (int i = 0; i < _layouts.Length; ++i)
        {
            _layouts[i].LayoutEvent += OnLayoutEvent;
        }

        _socialWorker.OnLoginFinishedEvent += OnLoginFinished;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        for (int i = 0; i < _layouts.Length; ++i)
        {
            _layouts[i].LayoutEvent -= OnLayoutEvent;
        }
        
        _socialWorker.OnLoginFinishedEvent -= OnLoginFinished;
    }

    private void OnLayoutEvent(object obj)
    {
        // Layouts raise a network type when one is picked; any other payload is treated as a
        // request to finish and close.
        if (obj is SocialNetworkType)
        {
            SelectNetwork((SocialNetworkType)obj);
        }
        else
        {
            // The callback gets the stored response, and the reward window follows only when that
            // response marks a first login.
            CloseWithEvent();
            FireCallback();

            if (_response != null && _response.IsFirstAuth)
            {
                List<RewardNodeItem> rewards = new List<RewardNodeItem>
                {
                    new RewardNodeItem {Type = RewardType.Coins, Quantity = 1000}
                };

                RewardWindow reward = _windowsController.ShowWindow<RewardWindow>(WindowType.Reward);
                reward.Initialze(rewards);
            }
        }
    }
    
    /// <summary>
    /// When the app resumes a timeout starts; if the progress layout is still active when it ends,
    /// the choice layout comes back.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            StartCoroutine(TimeOut());    
        }
    }

    private IEnumerator TimeOut()
    {
        yield return new WaitForSeconds(_timeOut);

        var progress = _layouts[1].gameObject;

        if (progress.activeInHierarchy && progress.activeSelf)
        {
            ChangeLayout(WindowMode.Auth);
        }
    }

    private void SelectNetwork(SocialNetworkType type)
    {
        _selectedNetwork = type;
        
        ChangeLayout(WindowMode.Progress);
        
        _socialWorker.Login(_selectedNetwork);
    }
    
    private void OnLoginFinished(LoginResponse result)
    {
        if (result.Code == FatumResponseCode.OK)
        {
			if(result.IsFirstAuth)
			{
				AuthWindowAnalyticsController.SendAuthRewardTake(_socialWorker.GetCurrentSocialPrefix());
			}

            ChangeLayout(WindowMode.Success);
            // With the close button hidden, the window ends through a layout event, which fires
            // the callback with this OK response.
            _closeButton.gameObject.SetActive(false);
            _response = result;

            return;
        }

        // This code closes the window without showing the fail window.
        if (result.Code == FatumResponseCode.LanmezaTestInviteFailed)
        {
            CloseWithEvent();
        }
        else
        {
            ChangeLayout(WindowMode.Auth);

            AuthFailWindow failWindow = _windowsController.ShowWindow<AuthFailWindow>(WindowType.AuthFail);
            failWindow.Initalize(_selectedNetwork);
            failWindow.OnWindowDestroy += OnFailWindowClose;
        }
    }

    private void OnFailWindowClose(WindowWithClose obj)
    {
        var window = obj as AuthFailWindow;

        // Retry repeats the login on the network remembered from the failed attempt.
        if (window.GetRetryState())
        {
            ChangeLayout(WindowMode.Progress);
            _socialWorker.Login(_selectedNetwork);
        }
        else
        {
            ChangeLayout(WindowMode.Auth);
        }
    }

    private void OnLoginButtonPressed(SocialNetworkType obj)
    {
       ChangeLayout(WindowMode.Progress); 
    }

    private void FindSocialWorker()
    {
        if (_socialWorker == null)
        {
            _socialWorker = AppController.GetInstance().SocialWorker;
        }
    }
    
    private void ChangeLayout(WindowMode mode)
    {
        // The layout whose index equals the mode number is enabled and all others are disabled.
        int index = (int) mode;

        for (int i = 0; i < _layouts.Length; ++i)
        {
            _layouts[i].EnableLayout(LangManager.GetCurrentLanguage(), _selectedNetwork, index == i, _socialWorker.NeverLoginedBefore());
        }
    }

    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        base.tk2dOnCloseButtonPressed(item);
        
        FireCallback();
    }

    private void FireCallback()
    {
        if (_response == null)
        {
            _response = new LoginResponse();
            // No login result was stored, so the callback gets a cancel response with code -13 and
            // the text cancel.
            _response.Code = -13;
            _response.Text = "cancel";
        }

        if (_callback != null)
        {
            _callback(_response);
        }
    }
}
