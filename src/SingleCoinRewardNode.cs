/*
 * Shows a reward node as a single coin icon with its quantity followed by the localized word for
 * coins, in the current language font.
 */
using UnityEngine;

public class SingleCoinRewardNode : BaseRewardNode {

    //show quantity by formating with corresponding icon
    public override void RefreshNode(RewardNodeItem item) {
        gameObject.SetActive(true);
        _icon.SetSprite("coin_reward_single");
        _quantityMesh.ChangeFont(LangManager.GetCurrentFont());
        _quantityMesh.SetText(item.Quantity + " " + LangManager.GetText(LangElement.Coins));
    }
}
