/*
 * Shows the app update prompt. Initialize fills the current and new version texts and the changes
 * message, sizes the scroll area to the message, records the show time with AppUpdateController
 * and sends a screen-view event. The download button opens the store through AppUpdateController.
 * The stored callback runs when the window object is destroyed. The call reason is used only to
 * pick the screen value sent with analytics events.
 */
using System;
using UnityEngine;

public class AppUpdateWindow : BaseWindow
{
    [SerializeField]
    private TextMeshController _currentVersion;

    [SerializeField]
    private TextMeshController _newVersion;

    [SerializeField]
    private TextMeshController _message;

    [SerializeField]
    private tk2dUIItem _downloadButton;

    [SerializeField]
    private tk2dUIScrollableArea _scrollableArea;

    private Action _callback;
    private AppUpdateCallReason _callReason;
    
    public void Initialize(AppUpdateCallReason callReason, Action callback)
    {
        _callReason = callReason;
        _callback = callback;

        // The click handler is subscribed by Initialize itself, so the download button does
        // nothing until Initialize runs.
        _downloadButton.OnClickUIItem += DownloadButtonOnClick;
        _currentVersion.SetText(string.Format(LangManager.GetText(LangElement.NewVersionCodeText), AppController.GetAnalyticsSender().bundle_version));
        _newVersion.SetText(string.Format(LangManager.GetText(LangElement.NewVersionUpdateButtonText), AppUpdateController.Instance.NewVersion));
        _message.SetText(AppUpdateController.Instance.ChangesMessage);

        // Renderer bounds extents are half-sizes, so doubling y gives the full text height used as
        // the scroll content length; the message text is set first so the bounds match it.
        _scrollableArea.ContentLength = _message.GetComponent<Renderer>().bounds.extents.y*2;

        AppUpdateController.Instance.WriteLastShowTimeForUpdateWindow();

        SendUpdateWindowScreenViewEvent();
    }

    private void DownloadButtonOnClick(tk2dUIItem tk2dUiItem)
    {
        // The reason passed here is fixed and does not depend on _callReason.
        AppUpdateController.Instance.OpenMarket(AppUpdateCallReason.FromSwitchToMap);
    }

    /// <summary>
    /// The callback runs on destroy rather than on a button press, so it fires however the window
    /// goes away.
    /// </summary>
    private void OnDestroy()
    {
        if(_callback != null)
        {
            _callback();
        }
    }

    private void SendUpdateWindowScreenViewEvent()
    {
        AnalyticsEvent gaEvent = new AnalyticsEvent();

        gaEvent.event_id = "10.65";
        gaEvent.event_name = "update window";
        gaEvent.event_category = "screen view";
        gaEvent.screen = GetScreenValueForEvents();

        AppController.GetInstance().AnalyticsSender.SendEvent(gaEvent);
    }

    private void SendUpdateWindowClickEvent()
    {
        AnalyticsEvent gaEvent = new AnalyticsEvent();

        gaEvent.event_id = "10.67";
        gaEvent.event_name = "update window";
        gaEvent.event_category = "click";
        gaEvent.screen = GetScreenValueForEvents();

        AppController.GetInstance().AnalyticsSender.SendEvent(gaEvent);
    }

    /// <summary>
    /// Unhandled reasons are logged and fall back to the same value that FromUnpauseApp returns.
    /// </summary>
    private string GetScreenValueForEvents()
    {
        switch(_callReason)
        {
            case AppUpdateCallReason.FromSwitchToMap: return "exit to map";
            case AppUpdateCallReason.FromUnpauseApp: return "appstart";
            default:
                Debug.Log("No implementation for " + _callReason);
                break;
        }

        return "appstart";
    }

}
