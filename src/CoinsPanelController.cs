/*
 * Shows the player's coin count and keeps it current by listening to UserDataHolder.OnCoinsChanged
 * while enabled. Clicking the coins button opens the bank window with the open-store reason,
 * unless that window is already active.
 */
using UnityEngine;

public class CoinsPanelController : MonoBehaviour
{
    public TextMeshController CoinsText;
    public tk2dUIItem CoinsButton;

    private void Start()
    {
        RefreshCoinsText();
    }

    private void RefreshCoinsText()
    {
        CoinsText.Text = UserDataHolder.GetCoins().ToString();
        CoinsText.Commit();
    }

    private void OnEnable()
    {
        CoinsButton.OnClickUIItem += OnCoinsButtonPressed;
        UserDataHolder.OnCoinsChanged += OnCoinsChanged;
    }

    private void OnDisable()
    {
        CoinsButton.OnClickUIItem -= OnCoinsButtonPressed;
        UserDataHolder.OnCoinsChanged -= OnCoinsChanged;
    }

    private void OnCoinsButtonPressed(tk2dUIItem obj)
    {
        if (AppController.GetInstance().WindowsController.IsWindowActive(WindowType.Bank))
        {
            return;
        }

        // The analytics reason is set before the window opens. If ShowWindow returns something
        // other than a BankWindow, the as-cast yields null and SetReason throws.
        AnalyticsSender.Reason = TransactionReason.Simple;
        (AppController.GetInstance().WindowsController.ShowWindow(WindowType.Bank) as BankWindow).SetReason(BankWindowReason.OpenStore);
    }

    private void OnCoinsChanged()
    {
        RefreshCoinsText();
    }
}
