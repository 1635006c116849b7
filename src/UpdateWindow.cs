/*
 * Update prompt. Initialize shows the running app version in the current language's font and the
 * given change log, and sizes the scroll area to fit the log. The update button opens the store
 * page, one for iPhone and another for every other platform, and then closes the window with the
 * destroy event.
 */
using System;
using UnityEngine;

public class UpdateWindow : WindowWithClose
{
	[SerializeField]
	private TextMeshController _currentVersionTextMesh;

	[SerializeField]
	private TextMeshController _changeLogTextMesh;

	[SerializeField]
	private tk2dUIScrollableArea _area;

	[SerializeField]
	private tk2dUIItem _updateButton;

	public void Initialize(string updateVersion, string changeLog)
	{
		Font currentFont = LangManager.GetCurrentFont();

		_currentVersionTextMesh.ChangeFont(currentFont);
		string text = LangManager.GetText(LangElement.UpdateWindowCurrentVersion);
		// Application.version fills the localized format text.
		_currentVersionTextMesh.Text = string.Format(text, Application.version.ToString());
		_currentVersionTextMesh.Commit();

		_changeLogTextMesh.Text = changeLog;
		_changeLogTextMesh.Commit();
		// Read after Commit, so the renderer bounds match the new text. The scroll length equals
		// the log's world height.
		_area.ContentLength = _changeLogTextMesh.GetComponent<Renderer>().bounds.size.y;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		_updateButton.OnClickUIItem += new Action<tk2dUIItem>(OnUpdateButtonPressed);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_updateButton.OnClickUIItem -= new Action<tk2dUIItem>(OnUpdateButtonPressed);
	}

	void OnUpdateButtonPressed(tk2dUIItem obj)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			Application.OpenURL("itms-apps://itunes.apple.com/app/idAPP_STORE_ID");
		} else {
			Application.OpenURL("market://details?id=PLAY_STORE_PACKAGE_ID");
		}
		CloseWithEvent();
	}
}
