/*
 * Offers a reward for watching an ad. Init reads the reward data to choose the header text, icon
 * and count, and picks which ad kind the window waits for. The ad button asks AdHelper to show
 * that ad kind and sends the click event stored by Init. While enabled, the window listens to both
 * AdHelper reward events but reacts only to the one matching its ad kind, then calls the callback
 * with true and closes. The close button calls the callback with false instead.
 */
using System;
using UnityEngine;

public class AdWindowController : BaseInfoWindow
{
    public tk2dUIItem AdButton;
    public TextMeshController Header;
    public TextMeshController Count;
	
	public tk2dSprite Icon;

	private AdShowType _adType;

	private Action<bool> _callback;
	
	
	private RewardType _rewardType;
	private TaskController _taskController;
    private AnalyticsEvent _videoClickEvent;

	public void Init(RewardData data, AnalyticsEvent clickEvent, Action<bool> callback = null) 
	{
		// Coin rewards keep this default ad kind; step and time rewards switch it to the custom
		// kind.
		_adType = AdShowType.DefaultCoinsReward;
		
		var dict = data.GetRewards();
		// Each pair overwrites the header, icon, count and reward type, so with several rewards
		// the last one iterated wins.
		foreach(var pair in dict)
		{
			switch(pair.Key)
			{
				case RewardType.Coins:
                    Header.Text = LangManager.GetText(LangElement.AdWindowHeader);
					Icon.SetSprite("lot_01");
					break;

				case RewardType.Steps:
					Header.Text = LangManager.GetText(LangElement.VideoWindowFreeMoves);
					Icon.SetSprite("icon_moves");
					_adType = AdShowType.CustomReward;
					break;
				case RewardType.Time:
					Header.Text = LangManager.GetText(LangElement.VideoWindowFreeTime);
					Icon.SetSprite("icon_time");
					_adType = AdShowType.CustomReward;
					break;
				// An unsupported reward type logs an error and returns before _callback and
				// _videoClickEvent are assigned by this call.
				default: 
				{
					UnityEngine.Debug.LogError("cannot change window for reward: " + pair.Key); 
					return;
				}
			}
			
			Header.ChangeFont(LangManager.GetCurrentFont());
            Header.Commit();

            Count.ChangeFont(LangManager.GetCurrentFont());
            Count.Text = pair.Value.ToString();
            Count.Commit();
			
			_rewardType = pair.Key;
		}

		_callback = callback;
        _videoClickEvent = clickEvent;
	}

	#region Unity and tk2d events
	protected override void OnEnable() 
	{
		base.OnEnable();
		
		AdButton.OnClickUIItem += OnAdButtonPressed;

		AdHelper.OnCustomRewardToken += OnCustomRewardToken;
		AdHelper.OnCoinRewardToken += OnCoinsRewardToken;
	}
	
	protected override void OnDisable() 
	{
		base.OnDisable();
		
		AdButton.OnClickUIItem -= OnAdButtonPressed;

		AdHelper.OnCustomRewardToken -= OnCustomRewardToken;
		AdHelper.OnCoinRewardToken -= OnCoinsRewardToken;
	}
	#endregion
	
	#region Private methods
	private void OnCustomRewardToken()
	{
		// Both reward events reach this window, so this ad kind check keeps a coin reward from
		// closing a moves or time offer.
		if (_adType == AdShowType.CustomReward)
		{
			if (_callback != null)
			{
				_callback(true);
			}

		    OnWindowClose();
		}
	}

	private void OnCoinsRewardToken()
	{
		if (_adType == AdShowType.DefaultCoinsReward)
		{
			if (_callback != null)
			{
				_callback(true);
			}
			
		    OnWindowClose();
		}
	}
	
    private void OnAdButtonPressed(tk2dUIItem obj) 
	{
		AdHelper.ShowAd(_adType);
        SendClickAnalytics();
	}

	protected override void OnButtonClosePressed(tk2dUIItem obj)
	{
		if (_callback != null)
		{
			_callback(false);
		}

		base.OnButtonClosePressed(obj);
	}

    private void SendClickAnalytics()
    {
        // Init may receive a null click event, in which case nothing is sent on click.
        if(_videoClickEvent != null)
        {
            AppController.GetAnalyticsSender().SendEvent(_videoClickEvent);
        }
    }
	#endregion
}
