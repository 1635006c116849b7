/*
 * Shows a map button for the PaperBoat2016 offer while a level check passes and the offer's
 * remaining auto-disable time is positive but shorter than its configured days. Visibility is
 * rechecked every second and on app unpause. Clicking opens the offer window with the offer's
 * data.
 */
using UnityEngine;
using System.Collections;

public class PaperBoat2016OfferMapButton : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem _button;

    private void OnEnable()
    {
        _button.OnClickUIItem += ButtonOnClick;
        StartCoroutine(TimerCoroutine());
    }

    private void OnDisable()
    {
        _button.OnClickUIItem -= ButtonOnClick;
        StopAllCoroutines();
    }

    private IEnumerator TimerCoroutine()
    {
        while (true)
        {
            UpdateTimer();
            yield return new WaitForSeconds(1f);
        }
    }

    private void UpdateTimer()
    {
        var time = OfferUserDataHolder.GetAutoDisableTimerToEnd("PaperBoat2016");
        float autoDisableDays = OfferUserDataHolder.GetOfferData("PaperBoat2016").GetAutoDisableDays();
        // Example: with 3 auto-disable days the limit is 259200 seconds, so the button shows only
        // while less than that remains.
        bool isEnable = UserDataHolder.IsLevelPassed(0, 9, LevelType.Normal) && time.TotalSeconds > 0 &&
                        time.TotalSeconds < autoDisableDays*24*3600;
        if (gameObject.activeSelf != isEnable)
        {
            gameObject.SetActive(isEnable);
        }
    }

    private void ButtonOnClick(tk2dUIItem obj)
    {
        var window = AppController.GetInstance().WindowsController.ShowWindow<PaperBoat2016OfferWindow>(WindowType.PaperBoat2016);
        var data = new BaseOfferWindowInitData();
        data.OfferId = "PaperBoat2016";
        data.OfferData = OfferUserDataHolder.GetOfferData(data.OfferId);
        window.Init(data, null);
    }

    private void OnApplicationUnpause()
    {
        UpdateTimer();
    }

    /// <summary>
    /// Subscribed in Awake rather than OnEnable, so an unpause can reactivate the button after
    /// UpdateTimer hid it; hiding the button stops its per-second coroutine.
    /// </summary>
    private void Awake()
    {
        AppController.GetInstance().OnApplicationUnpause += OnApplicationUnpause;
    }

    private void OnDestroy()
    {
        AppController.GetInstance().OnApplicationUnpause -= OnApplicationUnpause;
    }
}
