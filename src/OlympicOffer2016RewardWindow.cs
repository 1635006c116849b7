/*
 * Shows a reward window that, for hoop or tornado rewards, first plays a Spine intro animation and
 * then a loop. The main reward layout appears one second after the intro ends, or at once when
 * skip is pressed. Initialze must run before Start, since Start reads the stored rewards to choose
 * the animation names.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using UnityEngine;
using Spine.Unity;

// ReSharper disable once CheckNamespace
// ReSharper disable once InconsistentNaming
public class OlympicOffer2016RewardWindow : RewardWindow
{
    [SerializeField]
    private SkeletonAnimation _skeletonAnimation;
    [SerializeField]
    private GameObject _mainLayout;
    [SerializeField]
    private tk2dUIItem _skipButton;

    private bool _isSkipped;
    private string _startAnimation;
    private string _loopAnimation;
    private List<RewardNodeItem> _rewards;

    public override void Initialze(List<RewardNodeItem> rewards)
    {
        base.Initialze(rewards);
        _rewards = rewards;
    }

    private void Start()
    {
        var isNeedAnimation = CalcluateAnimationNames(_rewards);

        if (isNeedAnimation)
        {
            EnableMainLayout(false);
            _skeletonAnimation.state.SetAnimation(0, _startAnimation, false);
            _skeletonAnimation.state.Complete += OnSkeletonAnimationComplete;
        }
        else
        {
            EnableMainLayout(true);    
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _skipButton.OnClickUIItem += OnSkipButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _skipButton.OnClickUIItem -= OnSkipButtonPressed;
    }

    /// <summary>
    /// When several rewards match, the last hoop or tornado in the list sets the names. With
    /// neither, the start name stays unset and Start shows the layout directly.
    /// </summary>
    private bool CalcluateAnimationNames(List<RewardNodeItem> rewards)
    {
        foreach (var item in rewards)
        {
            switch (item.Type)
            {
                case RewardType.Hoop:
                    _startAnimation = "StartingBonus3";
                    _loopAnimation = "LoopBonus3";
                    break;
                case RewardType.Tornado:
                    _startAnimation = "StartingBonus2";
                    _loopAnimation = "LoopBonus2";
                    break;
            }
        }

        return !string.IsNullOrEmpty(_startAnimation);
    }

    /// <summary>
    /// After a skip, later completions are ignored so the loop is not started; completions of the
    /// loop itself do not match the start name, so they change nothing.
    /// </summary>
    private void OnSkeletonAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (_isSkipped)
        {
            return;
        }

        if (state.GetCurrent(0).animation.name == _startAnimation)
        {
            _skeletonAnimation.state.SetAnimation(0, _loopAnimation, true);
            StartCoroutine(Wait());
        }
    }

    private void OnSkipButtonPressed(tk2dUIItem obj)
    {
        _isSkipped = true;
        EnableMainLayout(true);
    }

    /// <summary>
    /// Unsubscribed here because Start subscribes once for the object's lifetime, not per enable.
    /// </summary>
    public void OnDestroy()
    {
        _skeletonAnimation.state.Complete -= OnSkeletonAnimationComplete;
    }

    /// <summary>
    /// The main layout and the skeleton are always shown one at a time.
    /// </summary>
    private void EnableMainLayout(bool isEnabled)
    {
        _mainLayout.gameObject.SetActive(isEnabled);
        _skeletonAnimation.gameObject.SetActive(!isEnabled);
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(1f);
        EnableMainLayout(true);
    }
}
