/*
 * Rating prompt with a row of star buttons whose backgrounds pulse in a wave. The rate button
 * stays hidden and the later button centered until a star is picked; picking star n lights stars 1
 * to n and remembers n. Rate sends players with fewer than 4 stars to a feedback email and others
 * to the store page, or shows a no-internet window; every exit closes the window and sends an
 * event through RateWindowAnalytics.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class RateWindow : WindowWithClose
{

    [SerializeField] private tk2dUIItem _rateButton;
    [SerializeField] private tk2dUIItem _laterButton;
    [SerializeField] private List<StarButton> _starsButtons;
    [SerializeField] private float _animationSpeed = 7f;

    /// <summary>
    /// Index 0 is the centered spot (x = 0), and index 1 the position the button had when the
    /// window was enabled.
    /// </summary>
    private List<Vector3> _laterButtonPositions;
    private float _timer;
    private bool _isAnimationEnabled;
    private RateWindowAnalytics _analytics;
    /// <summary>
    /// Starts at 5, so a rate with no star press counts as five stars.
    /// </summary>
    private int _activeStarsCount = 5;

    void Start()
    {
        _isAnimationEnabled = true;
        _analytics = new RateWindowAnalytics();
        _analytics.SendView();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _laterButtonPositions = new List<Vector3>();
        var temp = _laterButton.transform.localPosition;
        _laterButtonPositions.Add(new Vector3(0,temp.y,temp.z));
        _laterButtonPositions.Add(temp);
        _rateButton.OnClickUIItem += OnRateButtonClick;
        _laterButton.OnClickUIItem += OnLaterButtonPressed;
        foreach (var star in _starsButtons)
        {
            star.OnStarButtonPressed += OnStarButtonPressed;
        }
        _laterButton.transform.localPosition = _laterButtonPositions[0];
        _rateButton.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Restores the original spot so that the next OnEnable records the real position instead
        // of the centered one.
        _laterButton.transform.localPosition = _laterButtonPositions[1];
        _rateButton.OnClickUIItem -= OnRateButtonClick;
        _laterButton.OnClickUIItem -= OnLaterButtonPressed;
        foreach (var star in _starsButtons)
        {
            star.OnStarButtonPressed -= OnStarButtonPressed;
        }
    }

    void Update()
    {
        if (_isAnimationEnabled)
        {
            // The timer climbs to 2π and then wraps to 0; at the default speed of 7 one wave takes
            // about 0.9 seconds.
            if (_timer < Mathf.PI * 2)
            {
                _timer += Time.deltaTime * _animationSpeed;
            }
            else
            {
                _timer = 0;
            }
            for (var i = 0; i < _starsButtons.Count; i++)
            {
                // Each star lags the one before by π/5, and alpha runs from 0.30 to 1.00; for
                // example star 0 at timer 0 gets 0.65 + 0.35 = 1.00.
                var temp = 0.65f + Mathf.Cos(_timer - i * Mathf.PI / 5) * 0.35f;
                _starsButtons[i].ApplyBackgroundAnimation(Mathf.Max(0.25f, temp));
            }
        }
    }

    private void OnStarButtonPressed(StarButton obj)
    {
        // Example: tapping the third star gives index 2 and count 3, and lights stars 0 to 2.
        var index = _starsButtons.IndexOf(obj);
        _activeStarsCount = index + 1;
        for (var i = 0; i < _starsButtons.Count; i++)
        {
            _starsButtons[i].SetActiveStarState(i <= index);
        }

        // Only the first star press reveals the rate button and moves the later button back; later
        // presses just change the count.
        if (!_rateButton.gameObject.activeInHierarchy)
        {
            _rateButton.gameObject.SetActive(true);
            _laterButton.transform.localPosition = _laterButtonPositions[1];
        }
    }

    private void OnRateButtonClick(tk2dUIItem obj)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ViralController.ReportAppRatePressed();
            // One to three stars opens the feedback email, four or five the store page.
            if (_activeStarsCount < 4)
            {
               RateEmail();
            }
            else
            {
                RateSimple();
            }
            CloseWithEvent();
        }
        else
        {
            var window = _windowsController.ShowWindow(WindowType.Info) as InfoWindow;
            window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
            CloseWithEvent();
        }

        _analytics.SendRateClick(_activeStarsCount + 1);
    }

    /// <summary>
    /// Opens the App Store page on iOS and the Android market page on other platforms.
    /// </summary>
    private void RateSimple()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
        }
        else
        {
            Application.OpenURL("market://details?id=com.example.mermaid");
        }
    }

    private void RateEmail()
    {
        string subject, message;

        var lang = LangManager.GetCurrentLanguage();
        // Russian users get a Russian subject and message; the return keeps the English email from
        // being sent as well.
        if (lang == LangType.RU)
        {
            message = "Расскажите что вам не понравилось в нашей игре: ";
            subject = "Mermaid - Отзыв об игре";
            EmailHelper.SendEmail(subject, message);
            return;
        }

        message = "Describe, what you didn't like in the game: ";
        subject = "Mermaid - Game feedback";
        EmailHelper.SendEmail(subject, message);

    }

    private void OnLaterButtonPressed(tk2dUIItem obj)
    {
        CloseWithEvent();
        ViralController.ReportAppRatePressed();
        _analytics.SendClose(true);
    }

    /// <summary>
    /// Reports the close to ViralController before the base close runs, then sends the close event
    /// with later set to false.
    /// </summary>
    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        ViralController.ReportAppRateClosePressed();
        base.tk2dOnCloseButtonPressed(item);
        _analytics.SendClose(false);
    }
}
