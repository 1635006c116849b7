/*
 * Pushes its two panel flags to PanelsController when enabled and hides both panels when disabled,
 * only in the "game" and "map" scenes that controller handles; PanelsController.Instance has to be
 * set by then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelsSwitcher : MonoBehaviour
{
	[SerializeField] private bool _isShowLivesPanel;
	[SerializeField] private bool _isShowCoinsPanel;

	private void OnEnable ()
	{
		if (!(SceneManager.GetActiveScene().name == "game" || SceneManager.GetActiveScene().name == "map"))
		{
			return;
		}

		PanelsController.Instance.SwitchPanels(_isShowLivesPanel, _isShowCoinsPanel);
	}

	private void OnDisable ()
	{
		if (!(SceneManager.GetActiveScene().name == "game" || SceneManager.GetActiveScene().name == "map"))
		{
			return;
		}

		PanelsController.Instance.SwitchPanels(false, false);
	}
}
