/*
 * Handles the settings button. In the scene named menu it opens the settings window itself;
 * elsewhere it raises OnClickSettingsButton for any listeners.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsPanelController : MonoBehaviour
{
	public tk2dUIItem SettingsButton;
	public event Action<tk2dUIItem> OnClickSettingsButton;

    private void Start()
    {}

	private void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable stops handlers from stacking across
		// enable cycles.
		SettingsButton.OnClickUIItem += OnSettingsButtonPressed;
	}

	private void OnDisable()
	{
		SettingsButton.OnClickUIItem -= OnSettingsButtonPressed;
	}

	private void OnSettingsButtonPressed(tk2dUIItem obj)
	{
		if (SceneManager.GetActiveScene().name == "menu")
		{
			AppController.GetInstance().WindowsController.ShowWindow<SettingsWindow>(WindowType.Settings).Initalize(false);
		}
		else if (OnClickSettingsButton != null)
		{
			OnClickSettingsButton(obj);
		}
	}
}
