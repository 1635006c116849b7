/*
 * Purchase reward node that shows a quantity label only for amounts above one, except steps. Coins
 * show the bare number at one position; other types show an "x" prefix at another.
 */
using System;
using UnityEngine;
using System.Text;

public class RewardNodePurchase : BaseRewardNode
{
    [SerializeField]
    private Vector3 _simpleTextPosition;
    [SerializeField]
    private Vector3 _coinsTextPosition;

    public override void RefreshNode(RewardNodeItem item)
    {
        base.RefreshNode(item);

        // For example, 5 tornadoes shows "x5", 100 coins shows "100", and a quantity of 1 hides
        // the label.
        if(item.Quantity > 1 && item.Type != RewardType.Steps)
        {
            _quantityMesh.gameObject.SetActive(true);
            StringBuilder text = new StringBuilder();
            if(item.Type == RewardType.Coins)
            {
                _quantityMesh.transform.localPosition = _coinsTextPosition;
            }
            else
            {
                _quantityMesh.transform.localPosition = _simpleTextPosition;
                text.Append("x");
            }
            text.Append(item.Quantity.ToString());
            _quantityMesh.SetText(text.ToString());
        }
        else
        {
            _quantityMesh.gameObject.SetActive(false);
        }
    }

}
