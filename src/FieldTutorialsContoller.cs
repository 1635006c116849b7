/*
 * Chooses which tutorial, if any, belongs to the current level and forwards game events to that
 * FieldTutorial. Init matches the level against a fixed table, shows the first step, scales it and
 * asks the field to hint that step's cells. Later reports hide the current step or advance to the
 * next one, requesting new hints until the tutorial ends, and then briefly show its closing
 * message. These reports cover a finished step, a swap, and bonus selection and use.
 * _isTutorialComplete gates every advance, and Tutorials is indexed by the FieldTutorialType
 * value.
 */
using System.Collections;
using UnityEngine;

public class FieldTutorialsContoller : MonoBehaviour
{
	public Transform TutorialMasksParent;

	public TextMeshController[] TutorialText;

	public GameObject YourselfGroup;

	public TextMeshController YourselfText;

	public GameObject[] BonusSelectMask;

	public TextMeshController[] BonusSelectText;

	public BonusesController BonusesController;

	public FieldTutorial[] Tutorials;

	[SerializeField]
	private FieldController _fc;

	private FieldTutorialType _currentTutorial;

	private TutorialLevelData[] _fieldTutorialData;

	/// <summary>
	/// Starts true so that every report method does nothing before Init or on a level without a
	/// tutorial.
	/// </summary>
	private bool _isTutorialComplete = true;

	private int _bonusTutorialType = -1;

	public TutorialInitResult Init(float fieldScale, int season, int level, LevelType sublevel, SpecialSeasonMode mode)
	{
		_currentTutorial = FieldTutorialType.None;
		TutorialInitResult result = new TutorialInitResult();
		// Each entry names a tutorial type, and IsHaveTutorial decides whether it applies to the
		// given season, level, sublevel and mode.
		_fieldTutorialData = new TutorialLevelData[]
		{
			new TutorialLevelData(1, FieldTutorialType.ThreeInLine, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(1, FieldTutorialType.JarLevel, LevelType.Jar, SpecialSeasonMode.None),
			new TutorialLevelData(1, FieldTutorialType.TimeLevel, LevelType.Time, SpecialSeasonMode.None),
			new TutorialLevelData(2, FieldTutorialType.FourInLine, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(3, FieldTutorialType.FiveInLine, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(6, FieldTutorialType.BonusSingle, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(8, FieldTutorialType.Down, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(9, FieldTutorialType.BonusLine, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(13, FieldTutorialType.Mixer, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(20, FieldTutorialType.Aquarium, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(28, FieldTutorialType.Conch, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(91, FieldTutorialType.Oil, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(201, FieldTutorialType.Explosive, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(801, FieldTutorialType.Coral, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(921, FieldTutorialType.Turtle, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(1121, FieldTutorialType.Crab, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(1241, FieldTutorialType.Actinia, LevelType.Normal, SpecialSeasonMode.None),
			new TutorialLevelData(1361, FieldTutorialType.Eel, LevelType.Normal, SpecialSeasonMode.None)
		};
		TutorialLevelData[] fieldTutorialData = _fieldTutorialData;
		// The loop does not stop at a match, so when several entries match, the last one in the
		// table wins.
		foreach (TutorialLevelData tutorialLevelData in fieldTutorialData)
		{
			if (tutorialLevelData.IsHaveTutorial(season, level, sublevel, mode))
			{
				_currentTutorial = tutorialLevelData.GetTutorialType();
			}
		}
		if (_currentTutorial != FieldTutorialType.None)
		{
			_isTutorialComplete = false;
			// Tutorials is indexed by the enum's numeric value, so its inspector order must follow
			// FieldTutorialType.
			ShowTutorialResult showTutorialResult = Tutorials[(int)_currentTutorial].ShowNextStep();
			Tutorials[(int)_currentTutorial].SetScale(fieldScale);
			// If the tutorial has no steps, ShowNextStep ends it at once, and no hints are
			// requested and bonus mode is not started.
			if (!showTutorialResult.TutorialEnds)
			{
				if (IsBonusTutoral(_currentTutorial))
				{
					// Bonus tutorials put the bonuses controller into tutorial mode.
					// FieldTutorial.EndTutorial and a skipped OnBonusSelected take it out again.
					BonusesController.StartTutorialMode();
				}
				result.Exist = true;
				_fc.ForceHintItems(showTutorialResult.HintCoords);
			}
		}
		return result;
	}

	private bool IsBonusTutoral(FieldTutorialType type)
	{
		// Only these three types advance through OnBonusSelected and OnBonusUseEnded.
		return type == FieldTutorialType.BonusSingle || type == FieldTutorialType.BonusLine || type == FieldTutorialType.Mixer;
	}

	public void OnTaskPanelFinished()
	{
		if (_currentTutorial != FieldTutorialType.None)
		{
			Tutorials[(int)_currentTutorial].OnTaskPanelFinished();
		}
	}

	public void ReportSwapEnded()
	{
		if (!_isTutorialComplete)
		{
			// A swap hides the visible step and the skip button without advancing, and a later
			// report shows the next step.
			Tutorials[(int)_currentTutorial].HideCurrentStep();
			Tutorials[(int)_currentTutorial].HideSkipButton();
		}
	}

	private IEnumerator WaitAndHideYourselfGroup()
	{
		// The closing message stays on screen for two seconds.
		yield return new WaitForSeconds(2f);
		YourselfGroup.SetActive(false);
	}

	public void OnBonusSelected()
	{
		// Once the player has skipped, choosing a bonus takes the bonuses controller out of
		// tutorial mode.
		if (_currentTutorial != FieldTutorialType.None && Tutorials[(int)_currentTutorial].IsSkipped)
		{
			BonusesController.EndTutorialMode();
		}
		if (!_isTutorialComplete && IsBonusTutoral(_currentTutorial))
		{
			ShowTutorialResult showTutorialResult = Tutorials[(int)_currentTutorial].ShowNextStep();
			// The skip button is hidden right after the step is shown, even if RefreshCurrentStep
			// turned it on.
			Tutorials[(int)_currentTutorial].HideSkipButton();
			if (showTutorialResult.TutorialEnds)
			{
				if (!Tutorials[(int)_currentTutorial].IsSkipped)
				{
					// On a normal finish the closing PostMessage is shown, localized and in the
					// current font, and the coroutine hides it later.
					YourselfGroup.SetActive(true);
					YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
					YourselfText.ChangeFont(LangManager.GetCurrentFont());
					YourselfText.Commit();
					StartCoroutine(WaitAndHideYourselfGroup());
				}
				_isTutorialComplete = true;
			}
			else if (!Tutorials[(int)_currentTutorial].IsSkipped)
			{
				_fc.ForceHintItems(showTutorialResult.HintCoords);
			}
			else
			{
				// A skipped tutorial is marked complete without further hints.
				_isTutorialComplete = true;
			}
		}
	}

	public void OnBonusUseEnded()
	{
		if (!_isTutorialComplete && IsBonusTutoral(_currentTutorial))
		{
			ShowTutorialResult showTutorialResult = Tutorials[(int)_currentTutorial].ShowNextStep();
			if (showTutorialResult.TutorialEnds)
			{
				if (!Tutorials[(int)_currentTutorial].IsSkipped)
				{
					YourselfGroup.SetActive(true);
					YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
					YourselfText.ChangeFont(LangManager.GetCurrentFont());
					YourselfText.Commit();
					StartCoroutine(WaitAndHideYourselfGroup());
				}
				_isTutorialComplete = true;
			}
			else if (!Tutorials[(int)_currentTutorial].IsSkipped)
			{
				// Advancing after a bonus use requests the hint cells of the next step.
				_fc.ForceHintItems(showTutorialResult.HintCoords);
			}
			else
			{
				_isTutorialComplete = true;
			}
		}
	}

	public void OnBonuseUseStarted()
	{
		if (!_isTutorialComplete)
		{
			// Starting a bonus hides the step, and OnBonusUseEnded then shows the next one.
			Tutorials[(int)_currentTutorial].HideCurrentStep();
		}
	}

	public void ReportStepFinished()
	{
		if (!_isTutorialComplete)
		{
			ShowTutorialResult showTutorialResult = Tutorials[(int)_currentTutorial].ShowNextStep();
			if (showTutorialResult.TutorialEnds)
			{
				if (!Tutorials[(int)_currentTutorial].IsSkipped)
				{
					YourselfGroup.SetActive(true);
					YourselfText.Text = LangManager.GetText(Tutorials[(int)_currentTutorial].PostMessage);
					YourselfText.ChangeFont(LangManager.GetCurrentFont());
					YourselfText.Commit();
					StartCoroutine(WaitAndHideYourselfGroup());
				}
				else
				{
					// When skipped, only the skip button still needs hiding, and no closing
					// message is shown.
					Tutorials[(int)_currentTutorial].HideSkipButton();
				}
				_isTutorialComplete = true;
			}
			else if (!Tutorials[(int)_currentTutorial].IsSkipped)
			{
				_fc.ForceHintItems(showTutorialResult.HintCoords);
			}
			else
			{
				_isTutorialComplete = true;
			}
		}
	}

	public bool GetTutorialState()
	{
		// True once the tutorial has ended or been skipped, and also when the level has no
		// tutorial.
		return _isTutorialComplete;
	}
}
