/*
 * Motivation window with a countdown to the end of the special season. Start sets the text and
 * shows the timer only when fewer than three days remain, and Update rewrites the text about once
 * a second. Here play switches the special mode and loads the special season scene instead of
 * starting a battle, then sends the start analytics.
 */
using UnityEngine;

public class MotivationWindowSpecial : BaseMotivationWindowSpecial
{
    [SerializeField]
    private TextMeshController _timerTextMesh;

    private float _timer;

    private bool _timerEnabled;

    private void Start()
    {
        RefreshTimer();

        // The end timer is read as seconds. For example, 200000 s is about 2.3 days, which is
        // under 3, so the timer is shown.
        if(new System.TimeSpan(0,0, AppController.GetInstance().SpecialSeasonChecker.GetToEndTimer(Constants.SPECIAL_SEASON_MODE.Key)).TotalDays < 3)
        {
            _timerEnabled = true;
            _timerTextMesh.gameObject.SetActive(true);
        }
        else
        {
            _timerEnabled = false;
            _timerTextMesh.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(_timer < 1.0f)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            _timer = 0;
            RefreshTimer();
        }
    }

   

    private void RefreshTimer()
    {
        _timerTextMesh.Text = AppController.GetInstance().SpecialSeasonChecker.GetTimerText(Constants.SPECIAL_SEASON_MODE.Key);
        _timerTextMesh.Commit();
    }

    protected override void OnPlayButtonPressed(tk2dUIItem obj)
    {
        AppController.GetInstance().SpecialMode = Constants.SPECIAL_SEASON_MODE.Key;
        AppController.GetInstance().LoadSceneAsync("special_season");
        SendStartAnalytics();
    }
}
