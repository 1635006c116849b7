/*
 * Scene-wide singleton that shows or hides the lives and coins panels and opens the buy-lives
 * window from the lives button. SwitchPanels toggles the panels' active state in the "game" scene
 * and moves them along z in the "map" scene; any other scene is ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelsController : MonoBehaviour
{
    private static PanelsController _instance;
    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one wins.
    /// </summary>
    public static PanelsController Instance { get { return _instance; } }

    [SerializeField]
    private LivesPanelController _livesPanel;
    [SerializeField]
    private CoinsPanelController _coinsPanel;
    [SerializeField]
    private tk2dUIItem _livesButton;

    public void SwitchPanels(bool isShowLivesPanel, bool isShowCoinsPanel)
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "game":
                if (_livesPanel != null)
                {
                    _livesPanel.gameObject.SetActive(isShowLivesPanel);
                }
                if (_coinsPanel != null)
                {
                    _coinsPanel.gameObject.SetActive(isShowCoinsPanel);
                }
                break;
            case "map":
                if (_livesPanel != null)
                {
                    // Only z changes, -155 when the panel should show and 0 otherwise, while x and
                    // y are kept.
                    _livesPanel.transform.localPosition = new Vector3(_livesPanel.transform.localPosition.x, _livesPanel.transform.localPosition.y, isShowLivesPanel ? -155 : 0);
                }
                if (_coinsPanel != null)
                {
                    _coinsPanel.transform.localPosition = new Vector3(_coinsPanel.transform.localPosition.x, _coinsPanel.transform.localPosition.y, isShowCoinsPanel ? -155 : 0);
                }
                break;
        }
    }

    private void Awake()
    {
        _instance = this;

        // The lives button is wired only in the game scene, so it has to be assigned in that
        // scene.
        if (SceneManager.GetActiveScene().name == "game")
        {
            _livesButton.OnClick += LivesPanelOnClick;
        }
    }

    private void LivesPanelOnClick()
    {
        // Ignores the tap while a buy-lives window is already up, so repeated taps don't stack
        // windows.
        if (AppController.GetInstance().WindowsController.IsWindowActive(WindowType.BuyLives))
        {
            return;
        }

        // Players in the unlimited state get no window.
        if (!UserDataHolder.GetUnlimitedState())
        {
            BuyLivesHelper.ShowBuyLivesWindow(BuyLivesReason.Store);
        }
    }
}
