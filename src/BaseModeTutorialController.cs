/*
 * Shows a one-step mode-selection tutorial, but only for the first level of the first season. It
 * shows the jar-mode tip while that mode is incomplete, and otherwise the time-mode tip while that
 * tutorial is incomplete. The caller gets the tip's z position to place its button, and both Play
 * and Skip hide every tip and the skip button.
 */
using UnityEngine;

public class BaseModeTutorialController : MonoBehaviour {

	public GameObject[] GameObjects;
	public TextMeshController[] Tips;
	public tk2dUIItem SkipTutorialButton;
	
	private bool _isSkipped;

	/// <summary>
	/// Returns true only when a tip was shown, and otherwise leaves zButtonPosition at 0. Index 0
	/// of GameObjects and Tips is the jar-mode tip and index 1 is the time-mode tip.
	/// </summary>
	public bool OnModeSelectionStart(int season, int level, out float zButtonPosition)
	{
		zButtonPosition = 0f;
		_isSkipped = false;
		if (season != 0 || level != 0) {
			return false;
		}

		bool result = false;
		if (!UserDataHolder.IsJarModeCompleted())
		{
			GameObjects[0].SetActive(true);
			Tips[0].ChangeFont(LangManager.GetCurrentFont());
			Tips[0].Text = LangManager.GetText(LangElement.LevelWindowTutorial1);
			SkipTutorialButton.gameObject.SetActive(true);
			Tips[0].Commit();
			zButtonPosition = Tips[0].transform.position.z;
			result = true;
		}

		else if (!UserDataHolder.IsTimeModeTutorialComplete())
		{
			GameObjects[1].SetActive(true);
			Tips[1].ChangeFont(LangManager.GetCurrentFont());
			Tips[1].Text = LangManager.GetText(LangElement.LevelWindowTutorial2);
			SkipTutorialButton.gameObject.SetActive(true);
			Tips[1].Commit();
			zButtonPosition = Tips[1].transform.position.z;
			result = true;
		}
		return result;
	}

	public void OnPlayButtonPressed (int season, int level)
	{
		foreach (var item in GameObjects) {
			item.SetActive(false);
		}
		SkipTutorialButton.gameObject.SetActive(false);
	}

	#region MonoBehaviour
	protected virtual void OnEnable()
	{
		SkipTutorialButton.OnClickUIItem += OnSkipButtonClick;
	}

	protected virtual void OnDisable()
	{
		SkipTutorialButton.OnClickUIItem -= OnSkipButtonClick;
	}
	#endregion

	private void OnSkipButtonClick(tk2dUIItem obj) {
		OnPlayButtonPressed(0, 0);
		SkipTutorialButton.gameObject.SetActive(false);
		_isSkipped = true;
	}
}
