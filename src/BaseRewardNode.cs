/*
 * Displays one reward. RefreshNode activates the node and sets its icon from the reward type,
 * leaving quantity text to subclasses; Deactivate hides the node.
 */
using System;
using UnityEngine;

public class BaseRewardNode : MonoBehaviour
{
    [SerializeField]
    protected TextMeshController _quantityMesh;
    [SerializeField]
    protected tk2dBaseSprite _icon;

    public virtual void RefreshNode(RewardNodeItem item)
    {
        gameObject.SetActive(true);
        _icon.SetSprite(SpriteHelper.GetRewardSpriteName(item.Type));
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
