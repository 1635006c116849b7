/*
 * Shared base for map screens: Start caches the app and windows controllers and places the window
 * anchor and background loading parent, while OnEnable and OnDisable pair the exit and buy-lives
 * button handlers. Subclasses override Start, OnEnable, OnDisable and Escape, and an override that
 * skips the base call loses these steps.
 */
using UnityEngine;

public class BaseMapController : MonoBehaviour {
	// common fields
	public Transform WindowPoint;
	public tk2dUIItem ExitButton;
	public tk2dUIItem BuyLivesWindow;
	public Transform BackgroundParent;

	protected AppController _ac;
	protected WindowsController _wc;

	// MonoBehaviour
	protected virtual void Start() {
		_ac = AppController.GetInstance();
		_wc = _ac.WindowsController;

		ApplyCommonPoints();
	}

	protected void ApplyCommonPoints () {
		_ac.WindowsController.SetWindowPoint(WindowPoint.transform.position);
		_ac.SetBackgroundLoadingPoint(BackgroundParent, true);
	}

	protected virtual void OnEnable() {
		ExitButton.OnClickUIItem += OnExitButtonPressed;
		BuyLivesWindow.OnClickUIItem += OnLivesButtonPressed;
	}

	protected virtual void OnDisable() {
		ExitButton.OnClickUIItem -= OnExitButtonPressed;
		BuyLivesWindow.OnClickUIItem -= OnLivesButtonPressed;
	}
	// ~ MonoBehaviour

	void OnExitButtonPressed(tk2dUIItem obj) {
		Escape();
	}

	/// <summary>
	/// Leaves for the menu scene only when no window is open, so pressing exit while a window is
	/// shown does nothing here.
	/// </summary>
	protected virtual void Escape () {
		if (AppController.GetInstance().WindowsController.GetWindowsCount() == 0) {
			AppController.GetInstance().LoadSceneAsync("menu");
		}
	}

	void OnLivesButtonPressed (tk2dUIItem obj) {
		if (!UserDataHolder.GetUnlimitedState()) {
			BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Store);
		}
	}
}
