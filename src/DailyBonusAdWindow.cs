/*
 * Offers extra daily-bonus coins for watching a rewarded ad. When the ad's reward token arrives,
 * the coins are granted, this window closes, and the reward window opens and takes over the
 * caller's callback. Closing without watching runs the callback here instead.
 */
using System;
using UnityEngine;

public class DailyBonusAdWindow : BaseInfoWindow
{
    [SerializeField]
    private TextMeshController _count;
    [SerializeField]
    private TextMeshController _message;
    [SerializeField]
    private tk2dUIItem _takeButton;

    private int _coinsCount;
    private Action _callback;

    public void Init(RewardData rewardData, Action callback)
    {
        _callback = callback;
        var reward = rewardData.GetRewards();
        var rewardIsCoins = reward.ContainsKey(RewardType.Coins);
        // A coin reward is doubled, and any other reward offers a flat 50 coins. For example, a
        // 25-coin bonus offers 50 coins, and a dolphin bonus also offers 50.
        _coinsCount = rewardIsCoins ? reward[RewardType.Coins] * 2 : 50;
        _count.SetText(_coinsCount.ToString());
        _message.SetText(rewardIsCoins ? LangElement.DailyBonusRewardAd : LangElement.Coins50DailyBonusRewardAd);
    }

    private void TakeRewardButtonOnClick(tk2dUIItem obj)
    {
        // The handler stays until a reward token arrives or the window is destroyed; it is
        // removed first so repeated presses keep a single subscription.
        AdHelper.OnCustomRewardToken -= OnCustomRewardToken;
        AdHelper.OnCustomRewardToken += OnCustomRewardToken;
        AdHelper.ShowAd(AdShowType.CustomReward);
    }

    private void OnCustomRewardToken()
    {
        // The window is hidden before the reward is granted and the next window is shown.
        gameObject.SetActive(false);
        UserDataHolder.GiveAdRewardFromDailyBonusWindow(_coinsCount);
        OnWindowClose();
        AdHelper.OnCustomRewardToken -= OnCustomRewardToken;
        // The callback is handed to the reward window rather than called here, so the caller
        // resumes only after that window is dismissed.
        DailyBonusAdRewardWindow window = _windowsController.ShowWindow(WindowType.DailyBonusAdReward) as DailyBonusAdRewardWindow;
        window.Init(_coinsCount, _callback);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_takeButton != null)
        {
            _takeButton.OnClickUIItem += TakeRewardButtonOnClick;   
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_takeButton != null)
        {
            _takeButton.OnClickUIItem -= TakeRewardButtonOnClick;
        }
    }

    private void OnDestroy()
    {
        // Drops the static ad subscription so a destroyed window is not called back.
        AdHelper.OnCustomRewardToken -= OnCustomRewardToken;
    }

    protected override void OnButtonClosePressed(tk2dUIItem obj)
    {
        base.OnButtonClosePressed(obj);
        // Runs after the base close so the caller continues once this window has closed.
        InvokeCallback();
    }

    private void InvokeCallback()
    {
        if (_callback != null)
        {
            _callback();   
        }
    }
}
