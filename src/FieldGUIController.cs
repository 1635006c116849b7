/*
 * Wires the field screen's exit and settings buttons and the Escape key to the app's windows
 * controller. On start it registers this screen's window anchor and loading-background point with
 * the app controller, hides the loading indicator, and tells the task panel whether any offer is
 * available. Button handlers are attached in OnEnable and detached in OnDisable. Exit requests
 * open the level-exit window only when no other window is open.
 */
using DG.Tweening;
using UnityEngine;

public class FieldGUIController : MonoBehaviour
{
    public tk2dUIItem ExitButton;
    public Transform WindowPoint;
    public tk2dUIItem SettingsButton;

    [SerializeField] private TaskPanelController taskPanelController;

    [SerializeField] private Transform _loadingBackgroundPoint;

    private AppController _appController;

    /// <summary>
    /// _appController is assigned here and used by every handler below, so they depend on Start
    /// having run before the first click or key press.
    /// </summary>
    private void Start()
    {
        _appController = AppController.GetInstance();
        ApplyCommonPoints();
        _appController.SetActiveLoading(false);
        taskPanelController.ReportActionEnabled(UserDataHolder.IsAnyOfferAvaliable());
    }


    private void ApplyCommonPoints()
    {
        _appController.WindowsController.SetWindowPoint(WindowPoint.position);
        _appController.SetBackgroundLoadingPoint(_loadingBackgroundPoint, false);
    }

   

    private void OnEnable()
    {
        ExitButton.OnClickUIItem += ExitButton_OnClickUIItem;
        SettingsButton.OnClickUIItem += OnSettingsButtonPressed;
    }

    /// <summary>
    /// Removing exactly the handlers added in OnEnable keeps re-enabling from subscribing them a
    /// second time.
    /// </summary>
    private void OnDisable()
    {
        ExitButton.OnClickUIItem -= ExitButton_OnClickUIItem;
        SettingsButton.OnClickUIItem -= OnSettingsButtonPressed;
    }

    private void OnLivesButtonPressed(tk2dUIItem obj)
    {
        if (!UserDataHolder.GetUnlimitedState())
        {
            BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Store);
        }
    }

    private void OnSettingsButtonPressed(tk2dUIItem obj)
    {
        SettingsWindow window = _appController.WindowsController.ShowWindow<SettingsWindow>(WindowType.Settings);
        window.Initalize(true);
    }
    private void ExitButton_OnClickUIItem(tk2dUIItem obj)
    {
        TryExit();
    }

    /// <summary>
    /// Escape and the exit button share TryExit, so both obey the same open-window check.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            TryExit();
        }
    }

    private void TryExit()
    {
        // With Settings or any other window open the count is non-zero, so the request is ignored
        // rather than stacking an exit window.
        if (_appController.WindowsController.GetWindowsCount() == 0)
        {
            _appController.WindowsController.ShowWindow(WindowType.LevelExit);
        }
    }
    
    /// <summary>
    /// Opens at most one offer window. The flags are checked in a fixed order (first, second, VIP),
    /// and the first set flag decides which purchase type the Action window is initialised with.
    /// </summary>
    private bool ShowActionsWindows()
    {
        WindowsController wc = _appController.WindowsController;
        bool avaliable = false;

        if (UserDataHolder.IsAnyOfferAvaliable())
        {
            if (UserDataHolder.GetFirstAction())
            {
                var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
                window.Init(PurchaseType.Action3, null);
            }
            else if (UserDataHolder.GetSecondAction())
            {
                var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
                window.Init(PurchaseType.Action4, null);
            }
            else if (UserDataHolder.GetVipAction())
            {
                var window = wc.ShowWindow(WindowType.Action) as ActionWindow;
                window.Init(PurchaseType.ActionVip2, null);
            }
        }
        return avaliable;
    }

    private void OfferButton_OnButtonPressed()
    {
        ShowActionsWindows();
    }
}
