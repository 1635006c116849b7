/*
 * Drives a free-coins ad button. The button is shown only while an ad session is ready and ads are
 * available, and its click is forwarded as OnButtonPressed. Each frame it pulses highlight sprites
 * along their animation curves. Showing it can also send a paid-ad analytics event.
 */
using UnityEngine;

public class FreeCoinsButtonController : MonoBehaviour {
	
	[SerializeField]
	tk2dSprite[] _blick;

	[SerializeField]
	AnimationCurve[] _blickCurves;

	[SerializeField]
	tk2dUIItem _tk2dButton;

	bool _forceEnableButton;

	float _timer;

	void Start () {
	}

	void OnEnable() {
		_tk2dButton.OnClickUIItem += Ontk2dButtonClick;
	}

	void OnDisable() {
		_tk2dButton.OnClickUIItem -= Ontk2dButtonClick;
	}

	void Ontk2dButtonClick (tk2dUIItem obj) {
		if (OnButtonPressed != null) {
			OnButtonPressed(this);
		}
	}

	void Update () {
		ShowBlickAnimation();
	}

	public event System.Action<FreeCoinsButtonController> OnButtonPressed;

	/// <summary>
	/// _timer climbs by a third of the frame time, so it reaches 1 after about 3 seconds and then
	/// resets to 0. Sprite i takes curve i's value as both its alpha and its uniform scale, so
	/// _blickCurves needs at least as many entries as _blick.
	/// </summary>
	void ShowBlickAnimation () {
		if (_timer < 1f) {
			_timer += Time.deltaTime/3;
		} else {
			_timer = 0;
		}
		for (int i = 0; i < _blick.Length; i++) {
			var alpha = _blickCurves[i].Evaluate(_timer);
			_blick[i].color = new Color(1, 1, 1, alpha);
			_blick[i].scale = new Vector3(alpha, alpha, alpha);
		}
	}

	public void ChangeVisibilityNow (bool withAnalytics = false) {
		var needShowButton =  IsAddFullReady();
		if (needShowButton) {
			if (withAnalytics) {
				SendShowAdButton();
			}
			_tk2dButton.gameObject.SetActive(true);
		} else {
			_tk2dButton.gameObject.SetActive(false);
		}
	}

	void SendShowAdButton () {
		var analyticsEvent = new AnalyticsEvent();

		if (AnalyticsSender.AdSesstionReported) {
			analyticsEvent.event_id = "10.48";
			analyticsEvent.event_label = "show button";
		} else {
			analyticsEvent.event_id = "10.47";
			analyticsEvent.event_label = "show new button";
			AnalyticsSender.AdSesstionReported = true;
		}
		analyticsEvent.event_name = "paid ad";
		analyticsEvent.event_category = "interface";
		analyticsEvent.event_count = AdHelper.GetAdSessions();
		analyticsEvent.screen = "Appodeal";
		AppController.GetInstance().AnalyticsSender.SendEvent(analyticsEvent);
	}

	bool IsAddFullReady () {
		return AdHelper.IsSessionReady() && AdHelper.IsAdsAvailable;
	}
}
