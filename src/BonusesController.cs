/*
 * Drives the in-level bonus panel for three boosters: hoop, dolphin and tornado. A button press
 * goes through CheckAndUse, which uses an owned bonus, buys one with coins, or opens the bank
 * window. PrepareUseBonus then hands control to the Hoop, Dolphin or FieldController selection
 * mode and swaps the button row for a description panel. Once a target is chosen, the start
 * callback charges the bonus or coins through ConsumeBounsOrCoins, and the end callback runs
 * ShowButtons to restore the panel. Tutorial mode, set by StartTutorialMode, skips every check and
 * charges nothing for one use.
 */
using UnityEngine;

public class BonusesController : MonoBehaviour
{	
	public static BonusesController Instance;

	public FieldController FieldController;

	public tk2dUIItem TornadoButton;
	public tk2dUIItem DolphinButton;
	public tk2dUIItem HoopButton;

	public Dolphin Dolphin;
	public Hoop Hoop;

	public TextMesh HoopQuantity;
	public TextMesh DolphinQuantity;
	public TextMesh TornadoQuantity;

	public TextMeshController BonusDescription;

	public GameObject DescriptionGroup;
	public GameObject ButtonsGroup;

	public tk2dSprite DescriptionSprite;

	public GameObject[] AnotherGUI;
	public GameObject[] BonusEnableGUI;

	public tk2dUIItem CancelButton;

	public TextMeshController PriceText;

	public TextMeshController CancelText;

	public GameObject PriceGroup;
	public GameObject QuantityGroup;
	public TextMeshController DesctiptionQuantity;

	public FieldTutorialsContoller TutorialController;

	public tk2dSprite BonusIconHoop;
	public tk2dSprite BonusIconDolphin;
	public tk2dSprite BonusIconTornado;

	public GameObject QuantityHoop;
	public GameObject QuantityDolphin;
	public GameObject QuantityTornado;

	/// <summary>
	/// Unlock flags are set once in Start; a locked bonus ignores its button press and shows a
	/// disabled icon.
	/// </summary>
	private bool _isCanUseHoop;
	private bool _isCanUseDolphin;
	private bool _isCanUseTornado;

	/// <summary>
	/// True from PrepareUseBonus until the bonus is consumed or the cancel button is pressed.
	/// </summary>
	public bool IsBonusSelected
	{
		get
		{
			return _isBonusSelected;
		}
	}
	private bool _tutorialMode = false;
	private bool _isBonusSelected = false;

	public void StartTutorialMode()
	{
		_tutorialMode = true;
	}

	public void EndTutorialMode()
	{
		_tutorialMode = false;
	}

	void Start ()
	{
		// Instance is only assigned here in Start, so it stays null until this component has
		// started.
		Instance = this;
		RefreshQuantityText();

		_isCanUseHoop = true;
		_isCanUseDolphin = true;
		_isCanUseTornado = true;

		AppController appController = AppController.GetInstance();

		// Unlock levels apply only on regular levels with no special mode in season 0; elsewhere
		// all three bonuses stay usable. For example, at level 7 the hoop is usable while the
		// dolphin (needs 8) and the tornado (needs 12) are locked.
		if (appController.currentLevelVersion != LevelType.Bonus && appController.SpecialMode == SpecialSeasonMode.None && appController.currentSeason == 0)
		{
			 if (appController.currentLevel < 5)
			{
				_isCanUseHoop = false;
			}

			if (appController.currentLevel < 8)
			{
				_isCanUseDolphin = false;
			}

			if (appController.currentLevel < 12)
			{
				_isCanUseTornado = false;
			}
		}

		RefreshIcons();
	}

	/// <summary>
	/// Only switches locked bonuses to disabled sprites and hides their counters; it never
	/// re-enables an icon.
	/// </summary>
	private void RefreshIcons()
	{
		if (!_isCanUseHoop)
		{
			BonusIconHoop.SetSprite("booster_02_disabled");
			QuantityHoop.SetActive(false);
		}

		if (!_isCanUseDolphin)
		{
			BonusIconDolphin.SetSprite("booster_01_disabled");
			QuantityDolphin.SetActive(false);
		}

		if (!_isCanUseTornado)
		{
			BonusIconTornado.SetSprite("booster_03_disabled");
			QuantityTornado.SetActive(false);
		}
	}

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable in matching pairs, so disabling and
		// re-enabling does not make one click fire twice.
		TornadoButton.OnClickUIItem += OnTornadoButtonPressed;
		DolphinButton.OnClickUIItem += OnDolphinButtonPressed;
		HoopButton.OnClickUIItem += OnHoopPressed;

		CancelButton.OnClickUIItem += OnCancelButtonClick;
	}
	
	void OnDisable()
	{
		TornadoButton.OnClickUIItem -= OnTornadoButtonPressed;
		DolphinButton.OnClickUIItem -= OnDolphinButtonPressed;
		HoopButton.OnClickUIItem -= OnHoopPressed;

		CancelButton.OnClickUIItem -= OnCancelButtonClick;
	}	

	void OnTornadoButtonPressed(tk2dUIItem obj)
	{
		if (_isCanUseTornado)
		{
			CheckAndUse(BonusTypes.Tornado);
		}
	}

	void OnDolphinButtonPressed(tk2dUIItem obj)
	{
		if (_isCanUseDolphin)
		{
			CheckAndUse(BonusTypes.Dolphin);
		}
	}

	void OnHoopPressed(tk2dUIItem obj)
	{
		if (_isCanUseHoop)
		{
			CheckAndUse(BonusTypes.Hoop);
		}
	}

	bool IsHasMoney(int money)
	{
		return UserDataHolder.GetCoins() > money;
	}

	void CheckAndUse(BonusTypes type)
	{
		// In tutorial mode the input lock, stock and coin checks are skipped and the bonus is
		// prepared as a coin purchase; ConsumeBounsOrCoins then charges nothing.
		if (!_tutorialMode)
		{
			if (FieldController.GetInputLockedState())
			{
				return;
			}

			// An owned bonus is spent before coins; coins are considered only when the stock check
			// fails.
			if	(UserDataHolder.CheckBonus(type))
			{
				PrepareUseBonus(type, false);
			}
			else
			{
				if (UserDataHolder.CheckCoins(UserDataHolder.GetBonusPrice(type)))
				{
					PrepareUseBonus(type, true);
				}
				else
				{
					// The analytics reason is set before the bank window opens, so it names the
					// bonus the user could not afford.
					switch (type)
					{
						case BonusTypes.Hoop:
							AnalyticsSender.Reason = TransactionReason.Hoop;
							break;
						case BonusTypes.Dolphin:
							AnalyticsSender.Reason = TransactionReason.Dolphin;
							break;
						case BonusTypes.Tornado:
							AnalyticsSender.Reason = TransactionReason.Tornado;
							break;
					}

					BankWindow bankWindow = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank) as BankWindow;
					bankWindow.SetReason(BankWindowReason.Items);
				}
			}
		}
		else
		{
			PrepareUseBonus(type, true);
		}
	}

	/// <summary>
	/// The Prepare call only arms selection mode with callbacks; the description panel is shown
	/// straight after, while the user is still choosing a target. The coins flag travels into those
	/// callbacks and decides later what gets charged.
	/// </summary>
	void PrepareUseBonus(BonusTypes type, bool coins)
	{
		switch (type)
		{
			case BonusTypes.Hoop:
				PrepareUseHoop(coins);
			break;
			case BonusTypes.Tornado:
				PrepareUseTornado(coins);
			break;
			case BonusTypes.Dolphin:
				PrepareUseDolphin(coins);
			break;
		}
		TutorialController.OnBonusSelected();
		ShowBonusDescription(type);
		_isBonusSelected = true;
	}

	void PrepareUseHoop(bool coins)
	{
		// The second callback runs when a target is picked and does the charging; the first runs
		// when no target is picked or when the effect ends, and restores the buttons.
		Hoop.Use(() => ShowButtons(), 
		() => 
		{
			ConsumeBounsOrCoins(BonusTypes.Hoop, coins);
		});
	}

	void PrepareUseDolphin(bool coins)
	{
		Dolphin.Use(() => ShowButtons(), () =>
		{
			ConsumeBounsOrCoins(BonusTypes.Dolphin, coins);
		});
	}

	void PrepareUseTornado(bool coins)
	{
		FieldController.PrepareSelectionMode( (BaseItem item) =>
		{

			OnTornadoSelectionFinished(item, coins);
		});
	}

	void OnTornadoSelectionFinished(BaseItem item, bool coins)
	{
		// A null item means the selection ended without a target, so the panel is restored and
		// nothing is charged.
		if (item == null)
		{
			ShowButtons();
			return;
		}
		// Charging happens before the tornado effect starts; ShowButtons runs from the callback
		// passed to UseTornado.
		ConsumeBounsOrCoins(BonusTypes.Tornado, coins);

		FieldController.UseTornado(() => ShowButtons());
	}

	/// <summary>
	/// Calls when user finish using and consumes bonus or conis
	/// </summary>
	void ConsumeBounsOrCoins(BonusTypes type, bool coins)
	{
		// Runs as the start callback, once a target is chosen. Outside tutorial mode it charges
		// either coins or one stocked bonus and sets the matching offer conditions. In tutorial
		// mode it only ends tutorial mode, so just one free use is given.
		if (!_tutorialMode)
		{
			if (coins)
			{
				UserDataHolder.UseBonusWithCoins(type);

				SendUseBonusWithCoinsAnalytics(type);

				OffersShowController.Instance.Conditions.IsUserBoughtBonus = true;
			}
			else
			{
				UserDataHolder.UseBonus(type);

				SendUseBonusAnalytics(type);

				OffersShowController.Instance.Conditions.IsUserUsedBonus = true;

				// Read after UseBonus, so a stock of 1 before use gives 0 here and flags the last
				// bonus as used.
				if (UserDataHolder.GetBonus(type) == 0)
				{
					OffersShowController.Instance.Conditions.IsUserUsedLastBonus = true;
				}
			}
		}
		else
		{
			EndTutorialMode();
		}
		// Cancel is hidden once the charge is made, and the description counter is refreshed to
		// the new stock.
		CancelButton.gameObject.SetActive(false);
		RefreshSingleTextMesh(DesctiptionQuantity.TextMesh, type);

		TutorialController.OnBonuseUseStarted();
		_isBonusSelected = false;
	}

	void SendUseBonusWithCoinsAnalytics(BonusTypes type)
	{
		AppController controller = AppController.GetInstance();
		// No coin-purchase event is sent on bonus levels.
		if (controller.currentLevelVersion == LevelType.Bonus)
		{
			return;
		}
		int price = UserDataHolder.GetBonusPrice(type);
		AnalyticsEvent ev = new AnalyticsEvent();
		ev.event_name = "get item";
		ev.event_category = "purchase";
		ev.screen = "level";
		ev.event_id = "4.2";

		
		switch (type)
		{
		case BonusTypes.Dolphin:
			ev.event_label = "dolphin";
			break;
		case BonusTypes.Hoop:
			ev.event_label = "net";
			break;
		case BonusTypes.Tornado:
			ev.event_label = "tornado";
			break;
		}
		
		// The transaction id is read and then increased, so each event carries a distinct, rising
		// count.
		ev.event_count = controller.AnalyticsSender.GetInnerTransactionId();
		controller.AnalyticsSender.IncreaseInnerTransactionId();
		ev.coin_operations = price;
		ev.item_operations = 1;
		TaskController taskController = FindObjectOfType(typeof(TaskController)) as TaskController;
		if (taskController != null)
		{
			TaskData task = taskController.GetCurrentTask();
			// On time levels, value2 is Terms.Time minus GetCurrentTime and value4 is the time
			// limit; on other levels the same is done with moves. The event is still sent without
			// these values if no TaskController is found.
			if (controller.currentLevelVersion == LevelType.Time)
			{
				ev.value2 = task.Terms.Time - taskController.GetCurrentTime();
				ev.value4 = task.Terms.Time;
			}
			else
			{
				ev.value2 = task.Terms.Moves - taskController.GetCurrentMoves();
				ev.value4 = task.Terms.Moves;
			}
		}
		controller.AnalyticsSender.SendEvent(ev);
	}

	void SendUseBonusAnalytics(BonusTypes type)
	{
		AnalyticsSender sender = AppController.GetAnalyticsSender();
		AnalyticsEvent ev = new AnalyticsEvent();
		ev.event_name = "use item";
		ev.event_category = "spend resource";
		ev.event_id = "4.1";
		ev.screen = "level";
		switch (type)
		{
		case BonusTypes.Dolphin:
			ev.event_label = "dolphin";
			break;
		case BonusTypes.Hoop:
			ev.event_label = "net";
			break;
		case BonusTypes.Tornado:
			ev.event_label = "tornado";
			break;
		}
		ev.event_count = sender.GetConsumeId();
		sender.IncreaseConsumeId();
		ev.item_operations = 1;
		// Unlike the coin event, the branch here is chosen by a positive time limit in the task
		// terms, not by the level type.
		if (FieldController.TaskController.GetCurrentTask().Terms.Time > 0)
		{
			ev.value2 = FieldController.TaskController.UsedTime;
			ev.value4 = FieldController.TaskController.GetCurrentTask().Terms.Time;
		}
		else
		{
			ev.value2 = FieldController.TaskController.UsedSteps;
			ev.value4 = FieldController.TaskController.GetCurrentTask().Terms.Moves;
		}
		sender.SendEvent(ev);
	}

	void RefreshQuantityText()
	{	
		RefreshSingleTextMesh(HoopQuantity, BonusTypes.Hoop);
		RefreshSingleTextMesh(DolphinQuantity, BonusTypes.Dolphin);
		RefreshSingleTextMesh(TornadoQuantity, BonusTypes.Tornado);
	}

	void RefreshSingleTextMesh(TextMesh textMesh, BonusTypes type)
	{
		int quantity = UserDataHolder.GetBonus(type);
		
		// A zero or negative count shows "+" instead of a number, so 0 gives "+" and 3 gives "3".
		if (quantity > 0)
		{
			textMesh.text = quantity.ToString();
		}
		else
		{
			textMesh.text = "+";
		}
	}

	void ShowBonusDescription(BonusTypes type)
	{
		ButtonsGroup.SetActive(false);
		DescriptionGroup.SetActive(true);
		CancelButton.gameObject.SetActive(true);

		switch (type)
		{
			case BonusTypes.Hoop:
				DescriptionSprite.SetSprite("booster_02");				
				BonusDescription.Text = LangManager.GetText(LangElement.HoopDescription);
				BonusDescription.ChangeFont(LangManager.GetCurrentFont());
				BonusDescription.Commit();
			break;
			case BonusTypes.Dolphin:
				DescriptionSprite.SetSprite("booster_01");
				BonusDescription.Text = LangManager.GetText(LangElement.DolphinDescription);
				BonusDescription.ChangeFont(LangManager.GetCurrentFont());
				BonusDescription.Commit();
			break;
			case BonusTypes.Tornado:
				DescriptionSprite.SetSprite("booster_03");
				BonusDescription.Text = LangManager.GetText(LangElement.TornadoDescription);
				BonusDescription.ChangeFont(LangManager.GetCurrentFont());
				BonusDescription.Commit();
			break;
		}

		// With stock, the quantity group shows the count; without it, the price group shows
		// GetBonusPrice, matching the coin purchase that CheckAndUse chose.
		int quantity = UserDataHolder.GetBonus(type);

		if (quantity > 0)
		{
			QuantityGroup.SetActive(true);
			DesctiptionQuantity.Text = quantity.ToString();
			DesctiptionQuantity.Commit();

			PriceGroup.SetActive(false);
		}
		else
		{
			QuantityGroup.SetActive(false);
			PriceGroup.SetActive(true);
			PriceText.Text = UserDataHolder.GetBonusPrice(type).ToString();
			PriceText.Commit();
		}

		EnableAnoterGUI(false);	

		CancelText.Text = LangManager.GetText(LangElement.ButtonLabelCancel);
		CancelText.ChangeFont(LangManager.GetCurrentFont());
		CancelText.Commit();
	}

	void ShowButtons()
	{
		// Counters are refreshed first because a consumed bonus may have changed the stock.
		RefreshQuantityText();
		ButtonsGroup.SetActive(true);
		DescriptionGroup.SetActive(false);
		EnableAnoterGUI(true);

		TutorialController.OnBonusUseEnded();
	}

	void EnableAnoterGUI(bool enabled)
	{
		// The two arrays are always set to opposite states: AnotherGUI is shown only when the
		// description panel is not, and BonusEnableGUI only while it is.
		for (int i = 0; i < AnotherGUI.Length; i++)
		{
			AnotherGUI[i].SetActive(enabled);
		}

		for (int i = 0; i < BonusEnableGUI.Length; i++)
		{
			BonusEnableGUI[i].SetActive(!enabled);
		}

		// Offer status is fired only when the normal GUI returns, not when it is hidden.
		if (enabled)
		{
			UserDataHolder.FireOnOffersStatusChanges();
		}
	}

	/// <summary>
	/// Only clears the selected flag, and leaves selection mode if it is active.
	/// </summary>
	void OnCancelButtonClick(tk2dUIItem obj)
	{
		_isBonusSelected = false;
		if (FieldController.GetSelectionModeState())
		{
			FieldController.EndSelectionMode();
		}
	}
}
