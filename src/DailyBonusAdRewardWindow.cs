/*
 * Shows the coins earned from a daily-bonus ad. The caller's callback runs whenever the window is
 * disabled, so closing it with the button also hands control back.
 */
using System;
using UnityEngine;

public class DailyBonusAdRewardWindow : BaseInfoWindow
{
    [SerializeField]
    private TextMeshController _coins;
    [SerializeField]
    private tk2dUIItem _excellentButton;
    [SerializeField]
    private Transform _coinsGroup;

    private Action _callback;

    public void Init(int coinsCount, Action callback)
    {
        _callback = callback;
        _coins.SetText(coinsCount.ToString());
        // The coin group shifts right when the amount has three or more characters. For example,
        // "80" is placed at x 148 and "100" at x 177.
        _coinsGroup.transform.localPosition = _coins.Text.Length < 3 ? new Vector3(148, 260, 0) : new Vector3(177, 260, 0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _excellentButton.OnClickUIItem += ExcellentButtonOnClick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _excellentButton.OnClickUIItem -= ExcellentButtonOnClick;
        // The callback fires on every disable, not only on the button press, so any way the window
        // goes away resumes the caller.
        InvokeCallback();
    }

    private void ExcellentButtonOnClick(tk2dUIItem obj)
    {
        OnWindowClose();
    }

    private void InvokeCallback()
    {
        if (_callback != null)
        {
            _callback();   
        }
    }
}
