/*
 * Payment offer window that shows the time left before the offer switches off, written after Init
 * and then rewritten about once a second from Update.
 */
using UnityEngine;
using I2.Loc;

public class TimerOfferWindow : PaymentOfferWindow
{
    [SerializeField]
    private TextMeshController _timerText;
    private float _timer;

    public override void Init(BaseOfferWindowInitData data, System.Action callback)
    {
        base.Init(data, callback);
        RefreshTimer();
    }

    private void RefreshTimer()
    {
        var localizedMessage = LangManager.GetText(LangElement.Whale2016OfferWindowMessage);
        var formattedTime = TimerHelper.FormatTimerHours(OfferUserDataHolder.GetAutoDisableTimerToEnd(_data.OfferId));
        var message = string.Format(localizedMessage, formattedTime);
        _timerText.Text = message;
        _timerText.Commit();
    }

    void Update()
    {
        // Frame times add up until they reach 1 second, and the next frame resets and redraws;
        // with 0.4 s frames the sum goes 0.4, 0.8, 1.2, and the fourth frame refreshes and drops
        // the extra 0.2.
        if (_timer < 1)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            _timer = 0;
            RefreshTimer();
        }
    }
}
