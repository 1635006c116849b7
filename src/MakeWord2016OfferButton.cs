/*
 * Map button for the word offer. It is shown only while the offer is available, its tutorial is
 * done, the player has no unlimited state and the Lily2016 season is not active. These are
 * re-checked on start, on app pause or resume, and when the offer window reports new data.
 */
using UnityEngine;
using System;

public class MakeWord2016OfferButton : MonoBehaviour
{
	[SerializeField]
	private TextMeshController _timer;
	[SerializeField]
	private tk2dUIItem _button;

	private AppController _ac;

	private void Start()
	{
		// A static single callback: the latest button replaces any earlier one, and OnDestroy
		// clears it.
		MakeWord2016OfferWindow.OnDataUpdated = OnDataUpdated;
		_ac = AppController.GetInstance();
		RefreshButton();
	}

	private void RefreshButton()
	{
		bool buttonActivity = 
			!_ac.SpecialSeasonChecker.IsSpecialSeasonAvaliableNow(SpecialSeasonMode.Lily2016) &&
			!UserDataHolder.GetUnlimitedState() && 
			!PlayerPrefsSaver.ReadMakeWord2016OfferData().IsTutorialRequired && 
			OfferUserDataHolder.GetOfferData("MakeWord2016").IsOfferAvaliable(DateTime.Now);

		_button.gameObject.SetActive(buttonActivity);
	}

	protected virtual void OnEnable()
	{
		_button.OnClickUIItem += Ontk2dButtonPressed;
	}

	protected virtual void OnDisable()
	{
		_button.OnClickUIItem -= Ontk2dButtonPressed;
	}

	private void Ontk2dButtonPressed(tk2dUIItem obj)
	{
		_ac.WindowsController.ShowWindow(WindowType.MakeWord2016);
	}

	private void OnDataUpdated()
	{
		RefreshButton();
	}

	private void OnDestroy()
	{
		MakeWord2016OfferWindow.OnDataUpdated = null;
	}

	private void OnApplicationPause (bool isPaused)
	{
		RefreshButton();
	}
}
