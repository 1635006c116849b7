/*
 * Opens the buy-lives window, first offering a cached cross-promo banner when the user has no
 * lives and the promo is ready. If the banner shows, the window opens from the banner's close
 * callback, which also logs the promo result; otherwise the window opens at once.
 */
using UnityEngine;

public enum BuyLivesReason
{
	Store,
	Retry,
	Map
}

public class BuyLivesHelper
{
    public static void ShowBuyLivesWindow(BuyLivesReason reason)
    {
        // FindGameObjectWithTag returns null when nothing has the tag; GetComponent is then skipped
        // and promo stays null.
        GameObject promoObject = GameObject.FindGameObjectWithTag("CrossPromo");
        CrossPromo promo = promoObject != null ? promoObject.GetComponent<CrossPromo>() : null;
        CrossPromoShowData showData = UserDataHolder.GetCrossPromoShowData();

        if (promo != null && showData.IsLevelReady() && UserDataHolder.GetLives() == 0)
        {
            bool isShow = promo.ShowCachedBanner((clickPlay, projectSlug) => 
                {
                    OnPopupClosed(reason);
                    CrossPromoAnalytics.SendPopup(clickPlay, projectSlug, CrossPromoSource.Lives);
                });

            // When ShowCachedBanner returns false, nothing was shown and control falls through to
            // the direct open below.
            if (isShow)
            {
                return;
            }
        }

        OnPopupClosed(reason);
    }

    private static void OnPopupClosed(BuyLivesReason reason)
    {
        // Prevents a second buy-lives window when one is already active.
        if (AppController.GetInstance().WindowsController.IsWindowActive(WindowType.BuyLives))
        {
            return;
        }

        BuyLivesWindow window = AppController.GetInstance().WindowsController.ShowWindow<BuyLivesWindow>(WindowType.BuyLives);
        window.Init(reason);
    }
}
