/*
 * Runs the special season tutorial on the map. When every condition holds, Init shows the tutorial
 * root and arrow, moves the season button to ButtonActiveZPosition and locks map scrolling. A
 * later press of that button with a season mode other than None undoes these steps and records the
 * tutorial as passed. CalculateTutoiralSession must have set the static session flag first, or
 * Init never starts the tutorial.
 */
using UnityEngine;

public class MapTutorialsController : BaseModeTutorialController
{
    public GameObject MarchSeasonTutrialRoot;
    public GameObject MarchSeasonArrow;
    public SpecialSeasonButton SpecialSeasonButton;

    public float ButtonActiveZPosition;

    public MapScrollController ScrollController;
    #region private fields
    private Vector3 _buttonDefaultPosition;

    private bool isMarchTutorialAvaliable;

    /// <summary>
    /// Static, so it carries across controller instances for the whole run; nothing here clears it.
    /// </summary>
    private static bool SpecialTutrialSessionReady;
    #endregion



    public bool Init()
    {
        var result = false;

        // Every condition must hold: the complete window not yet shown, the season available now,
        // the tutorial not passed, IsLevelPassed(0, 8, Normal), and the session flag set.
        isMarchTutorialAvaliable = !SpecialSeasonUserDataHolder.IsCompleteWindowShow() &&
                              AppController.GetInstance().SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(Constants.SPECIAL_SEASON_MODE.Key) &&
                              !SpecialSeasonUserDataHolder.IsSeasonTutorialPassed () &&
                              UserDataHolder.IsLevelPassed(0,8,LevelType.Normal) &&
                              SpecialTutrialSessionReady;

        if (isMarchTutorialAvaliable)
        {
            MarchSeasonTutrialRoot.SetActive(true);
            MarchSeasonArrow.SetActive(true);
            // Only z changes, and the original position is kept so the press handler can restore
            // it.
            _buttonDefaultPosition = SpecialSeasonButton.transform.position;
            SpecialSeasonButton.transform.position = new Vector3(_buttonDefaultPosition.x, _buttonDefaultPosition.y, ButtonActiveZPosition);
            ScrollController.OnTutorialModeStart ();
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Sets the flag only when the same IsLevelPassed check succeeds; once set it stays set.
    /// </summary>
    public static void CalculateTutoiralSession()
    {
        if (UserDataHolder.IsLevelPassed(0, 8, LevelType.Normal))
        {
            SpecialTutrialSessionReady = true;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable ();
        SpecialSeasonButton.OnButtonPressed += OnSpecialSeasonButtonPressed;
    }


    protected override void OnDisable()
    {
        base.OnDisable ();
        SpecialSeasonButton.OnButtonPressed -= OnSpecialSeasonButtonPressed;
    }

    private void OnSpecialSeasonButtonPressed(SpecialSeasonButton sender)
    {
        if (sender.GetSeasonMode() != SpecialSeasonMode.None)
        {
            // A press has no tutorial effect unless Init turned the tutorial on.
            if (isMarchTutorialAvaliable)
            {
                MarchSeasonTutrialRoot.SetActive(false);
                MarchSeasonArrow.SetActive(false);
                SpecialSeasonButton.transform.position = _buttonDefaultPosition;
                ScrollController.OnTutorialModeEnd();
                SpecialSeasonUserDataHolder.OnSeasonTutorialPassed();
                SpecialSeasonUserDataHolder.OnMotivationWindowShow ();
            }
        }
    }

    public void OnCheckpointSelected (int level, int season)
    {
    }
}
