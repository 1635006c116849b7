/*
 * Checks with a remote time source whether the daily bonus can be given. When there is no network,
 * or the remote check fails or times out, it shows a no-connection layout with a retry button. A
 * successful check reports true to the result callback only if the bonus is available at the
 * remote time, then closes and runs the close callback. A failure reports false and leaves the
 * window open. PrepareTest and TestWaitCheck offer a simulated check path.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusCheckWindow : WindowWithClose, ITestWindow
{
    [SerializeField] private BaseAsyncIndication _indication;
    [SerializeField] private GameObject[] _layouts;
    [SerializeField] private tk2dUIItem _retryButton;

    private Action<bool> _checkResultCallback;
    private Action _callback;
    private bool _testMode;
    private bool _testSuccess;
    private bool _testInet;

    public void Init(Action<bool> checkResultCallback, Action callback)
    {
        _checkResultCallback = checkResultCallback;
        _callback = callback;
    }

    void Start()
    {
        StartCheck();
    }

    public void StartCheck() 
    {
        _testMode = false;
        Debug.Log("[DailyBonusCheckWindow] -> StartCheck: check!");
        // Resets to the normal layout so that a retry after a failure hides the no-connection
        // view.
        EnableNoConnection(false);
        
        var haveInternet = Application.internetReachability != NetworkReachability.NotReachable;
        if (_testMode)
        {
            haveInternet = _testInet;
        }

        if (haveInternet)
        {
            if (!_testMode)
            {
                // A new checker is made on each attempt, so a retry gets a fresh handler and does
                // not add a second one to an old checker.
                var checker = new RemoteTimeChecker();
                checker.OnCheckFinished += OnRemoteTimeCheckFinished;
                StartCoroutine(checker.CheckTimeRemote(this));
            }
            else
            {
                StartCoroutine(TestWaitCheck());
            }

            DailyBonusCheckAnalytics.SendInternetAccessCheck(true);
        }
        else
        {
            DailyBonusCheckAnalytics.SendInternetAccessCheck(false);
            EnableNoConnection(true);
        }

        // The async indication is started on both branches, including when there is no connection.
        _indication.ReportOperationStart();
    }

    private void EnableNoConnection(bool isEnabled)
    {
        // The layouts array must hold at least two entries: entry 0 is the normal view and entry 1
        // is the no-connection view.
        _layouts[0].SetActive(!isEnabled);
        _layouts[1].SetActive(isEnabled);
    }

    private void OnRemoteTimeCheckFinished(RemoteTimeCheckResult result, DateTime time)
    {
        Debug.Log("[DailyBonusCheckWindow] -> OnRemoteTimeCheckFinished: result = " + result);
        switch (result)
        {
            case RemoteTimeCheckResult.Success:
                if (UserDataHolder.IsDailyBonusAvaliableRemote(time))
                {
                    // The result callback is called without a null check, so Init must have set
                    // it. It is told true only when the bonus is available at the remote time.
                    _checkResultCallback(true);
                }
                CloseWithEvent();
                DailyBonusCheckAnalytics.SendRemoteCheck(DailyBounsCheckWindowResult.Success);
                break;
            case RemoteTimeCheckResult.InternetDisabled:
            case RemoteTimeCheckResult.Failed:
            case RemoteTimeCheckResult.Timeout:
                EnableNoConnection(true);
                DailyBonusCheckAnalytics.SendRemoteCheck(DailyBounsCheckWindowResult.Failed);
                // Failure keeps the window open with the no-connection layout, so the player can
                // retry.
                _checkResultCallback(false);
                break;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _retryButton.OnClickUIItem += OnRetryButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _retryButton.OnClickUIItem -= OnRetryButtonPressed;
    }

    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        base.tk2dOnCloseButtonPressed(item);
        DailyBonusCheckAnalytics.SendRemoteCheck(DailyBounsCheckWindowResult.Cancel);
    }

    protected override void CloseWithEvent()
    {
        base.CloseWithEvent();
        // The close callback runs after the base close on every close that goes through here,
        // including a successful check.
        if (_callback != null)
        {
            _callback();   
        }
    }

    private void OnRetryButtonPressed(tk2dUIItem item)
    {
        StartCheck();
        SendRetryClick();
    }

    public void PrepareTest(params object[] data)
    {
        _testMode = (bool)data[0];
        _testSuccess = (bool)data[1];
        _testInet = (bool) data[2];
    }

    private IEnumerator TestWaitCheck()
    {
        yield return new WaitForSeconds(1f);

        var result = RemoteTimeCheckResult.Success;
        // The simulated remote time is 24 hours (24 × 60 minutes) ahead of now.
        var time = DateTime.Now + new TimeSpan(0, 24 * 60, 0);
        if (!_testSuccess)
        {
            result = RemoteTimeCheckResult.Failed;
        }

        OnRemoteTimeCheckFinished(result, time);
    }

    private void SendRetryClick()
    {
        AnalyticsSender sender = AppController.GetAnalyticsSender();
        AnalyticsEvent aEvent = new AnalyticsEvent
        {
            event_id = "10.60",
            event_name = "app daily bonus",
            event_category = "click",
            event_label = "retry",
            value4 = UserDataHolder.GetDailyBonusNumber() + 1,
            screen = "daily bonus"
        };
        sender.SendEvent(aEvent);
    }
}
