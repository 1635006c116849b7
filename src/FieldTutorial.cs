/*
 * Steps through one tutorial's prepared step objects in order, showing one root at a time with
 * localized tip text. _currentStep always points at the next step to show, so the visible step is
 * _currentStep - 1. The tip text and skip button stay hidden until OnTaskPanelFinished, and ending
 * or skipping deactivates every step and this object.
 */
using UnityEngine;

public class FieldTutorial : MonoBehaviour
{
	public TutorialStepObject[] Steps;

	public tk2dUIItem SkipButton;

	public LangElement PostMessage = LangElement.TutorialYourself;

	protected int _currentStep;

	public bool IsSkipped;

	private bool _taskPanelFinished;

	public void SetScale(float scale)
	{
		TutorialStepObject[] steps = Steps;
		foreach (TutorialStepObject step in steps)
		{
			if (!step.IsBonusSelect)
			{
				// The inverse scale on Unscale children cancels the root scale. For example, a
				// root scale of 0.8 gives children 1.25, so they keep their size. Bonus-select
				// steps are left unscaled.
				step.Root.transform.localScale = new Vector3(scale, scale, 1f);
				foreach (Transform item in step.Unscale)
				{
					item.localScale = new Vector3(1f / scale, 1f / scale, 1f);
				}
			}
		}
	}

	private void OnEnable()
	{
		SkipButton.OnClickUIItem += EndTutorial;
	}

	private void OnDisable()
	{
		SkipButton.OnClickUIItem -= EndTutorial;
	}

	public void OnTaskPanelFinished()
	{
		if (!_taskPanelFinished)
		{
			int lastStepIndex = _currentStep - 1;
			// Before the first step is shown the index is -1, so nothing is revealed and the flag
			// stays false for a later call.
			if (lastStepIndex >= 0 && lastStepIndex < Steps.Length)
			{
				_taskPanelFinished = true;
				Steps[lastStepIndex].TextMesh.transform.parent.gameObject.SetActive(true);
				SkipButton.gameObject.SetActive(true);
			}
		}
	}

	public ShowTutorialResult ShowNextStep()
	{
		ShowTutorialResult showTutorialResult = new ShowTutorialResult();
		if (_currentStep < Steps.Length)
		{
			RefreshCurrentStep(showTutorialResult);
		}
		else
		{
			EndTutorial();
			showTutorialResult.TutorialEnds = true;
		}
		return showTutorialResult;
	}

	protected virtual void RefreshCurrentStep(ShowTutorialResult result)
	{
		if (!IsSkipped)
		{
			// A skipped tutorial never shows the skip button again.
			SkipButton.gameObject.SetActive(_taskPanelFinished);
		}
		if (_currentStep > 0)
		{
			Steps[_currentStep - 1].Root.SetActive(false);
		}
		Steps[_currentStep].Root.SetActive(true);
		Steps[_currentStep].TextMesh.Text = LangManager.GetText(Steps[_currentStep].Tip);
		Steps[_currentStep].TextMesh.ChangeFont(LangManager.GetCurrentFont());
		Steps[_currentStep].TextMesh.Commit();
		if (!_taskPanelFinished)
		{
			// The tip text stays hidden until the task panel has finished, and OnTaskPanelFinished
			// reveals it.
			Steps[_currentStep].TextMesh.transform.parent.gameObject.SetActive(false);
		}
		result.HintCoords = Steps[_currentStep].HintCoords;
		_currentStep++;
		result.TutorialEnds = false;
	}

	protected virtual void EndTutorial(tk2dUIItem obj = null)
	{
		// Only the skip button's click passes an item, so a non-null argument marks the tutorial
		// as skipped. Internal calls made after the last step do not.
		if (obj != null)
		{
			IsSkipped = true;
		}
		BonusesController bonusesController = Object.FindObjectOfType<BonusesController>();
		if (bonusesController != null)
		{
			bonusesController.EndTutorialMode();
		}
		// Deactivating this object also runs OnDisable, which unsubscribes from the skip button.
		base.gameObject.SetActive(false);
		HideSkipButton();
		for (int i = 0; i < Steps.Length; i++)
		{
			Steps[i].Root.SetActive(false);
		}
	}

	public void HideSkipButton()
	{
		SkipButton.gameObject.SetActive(false);
	}

	public void HideCurrentStep()
	{
		if (_currentStep > 0)
		{
			Steps[_currentStep - 1].Root.SetActive(false);
			SkipButton.gameObject.SetActive(false);
		}
	}
}
