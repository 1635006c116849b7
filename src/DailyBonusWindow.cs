/*
 * Shows the daily bonus as a choice of flowers. Init picks the reward for the given day, shows its
 * first item and reports the view. Picking a flower hides the others and the close button, then
 * Update flies the chosen flower to the opened spot and reveals the reward. While idle, a random
 * flower blinks every two seconds. Taking the reward consumes it, closes the window, and either
 * offers the ad window with the callback or runs the callback at once.
 */
using System;
using UnityEngine;

public class DailyBonusWindow : WindowWithClose
{
    private int _bonusDay;

    [SerializeField]
    private tk2dUIItem[] _flowerButtons;

    [SerializeField]
    private Transform _openedFlower;

    [SerializeField]
    private ParticleSystem[] _emmiters;

    [SerializeField]
    private tk2dUIItem _takeButton;

    private AnimationState _state;
    private Transform _selectedFlowerTransform;
    [SerializeField]
    private DailyRewardNode _rewardNode;
    [SerializeField]
    private AnimationCurve _flowerAnimationCurve;

    private RewardData _rewardData;
    private DailyBonusWindowAnalytics _analytics;

    public void Init(int bonusDay, Action callback)
    {
        _callback = callback;
        _bonusDay = bonusDay;
        _rewardData = DailyBonusRewards.GetRewardAtDay(_bonusDay);
        // Only the first node item of the reward is shown and reported.
        _rewardNode.RefreshNode(_rewardData.ToNodeItems()[0]);
        _analytics = new DailyBonusWindowAnalytics();
        _analytics.SendWindowView(_rewardData, _bonusDay);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (var flower in _flowerButtons) 
        {
            flower.OnClickUIItem += Flower_OnClickUIItem;
        }
        _takeButton.OnClickUIItem += _takeButton_OnClickUIItem;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        foreach (var flower in _flowerButtons)
        {
            flower.OnClickUIItem -= Flower_OnClickUIItem;
        }
        _takeButton.OnClickUIItem -= _takeButton_OnClickUIItem;
    }

    void Flower_OnClickUIItem(tk2dUIItem obj)
    {
        foreach (var flower in _flowerButtons)
        {
            if (flower != obj)
            {
                flower.gameObject.SetActive(false);
            }
        }
        _selectedFlowerTransform = obj.GetComponent<Transform>();
        // Update sees this state on the next frame and starts the fly-in. The close button is
        // hidden so the choice cannot be abandoned mid-animation.
        _state = AnimationState.MoveToOpened;
        _closeButton.gameObject.SetActive(false);
    }

    private void _takeButton_OnClickUIItem(tk2dUIItem obj)
    {
        UserDataHolder.ConsumeDailyBonus(_rewardData);
        OnWindowClose();
        FireOnWindowDestroyEvent();
        _analytics.SendBonusTake(_rewardData, _bonusDay);
        // When an ad can be shown, the callback goes to the ad window and runs from there, not
        // here.
        if (AdHelper.IsAdsAvailable && AdHelper.IsSessionReady())
        {
            DailyBonusAdWindow window = _windowsController.ShowWindow(WindowType.DailyBonusAd) as DailyBonusAdWindow;
            window.Init(_rewardData, _callback);
        }
        else
        {
            InvokeCallback();
        }
    }

    private void InvokeCallback()
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    private void Update()
    {
        // The state starts as Idle, its enum default, so the blink cycle runs from the first frame
        // until a flower is picked.
        if (_state == AnimationState.MoveToOpened)
        {
            var distance = (_selectedFlowerTransform.position - _openedFlower.position).magnitude;
            // The flower moves at 750 units per second and grows toward twice its size at 5 units
            // per second. It counts as arrived once it is within 1 unit.
            if (distance > 1.0f)
            {
                _selectedFlowerTransform.position = Vector3.MoveTowards(_selectedFlowerTransform.position, _openedFlower.position, Time.deltaTime * 750);
                _selectedFlowerTransform.localScale = Vector3.MoveTowards(_selectedFlowerTransform.localScale, new Vector3(2f, 2f, 2f), Time.deltaTime * 5);
            }
            else
            {
                _state = AnimationState.Idle;
                foreach (var emitter in _emmiters)
                {
                    emitter.Play();
                }
                _selectedFlowerTransform.gameObject.SetActive(false);
                _openedFlower.gameObject.SetActive(true);
            }
        }
        else if (_state == AnimationState.Idle)
        {
            // Waits two seconds between blinks.
            if (_waitAnimationTimer < 2f)
            {
                _waitAnimationTimer += Time.deltaTime;
            }
            else
            {
                _waitAnimationTimer = 0;
                _state = AnimationState.FlowerBlink;
                // The upper bound of the integer Random.Range is exclusive, so any index of the
                // flower array can be chosen.
                var index = UnityEngine.Random.Range(0, _flowerButtons.Length);
                _blinkTransform = _flowerButtons[index].GetComponent<Transform>();
            }
        }
        else if (_state == AnimationState.FlowerBlink)
        {
            if (_animationTimer < 1.0f)
            {
                _animationTimer += Time.deltaTime;
                // The blink scale is read from the curve over one second, then reset to 1.
                _blinkTransform.localScale = Vector3.one * _flowerAnimationCurve.Evaluate(_animationTimer);
            }
            else
            {
                _animationTimer = 0;
                _state = AnimationState.Idle;
                _blinkTransform.localScale = Vector3.one;
            }
        }
    }

    private enum AnimationState
    {
        Idle,
        MoveToOpened,
        FlowerBlink
    }

    private float _waitAnimationTimer;
    private float _animationTimer;
    private Transform _blinkTransform;
    private Action _callback;
}
