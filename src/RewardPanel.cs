/*
 * Fills reward nodes in order from a list and centers the filled set by shifting their parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardPanel : MonoBehaviour
{
    [SerializeField]
    private BaseRewardNode[] _nodes;
    [SerializeField]
    private Vector3 _nodeOffset;
    [SerializeField]
    private Transform _nodesParent;

    private bool _initalized;
    private Vector3 _defaultParentPosition;

    public void RefreshPanel(List<RewardNodeItem> rewards)
    {
        // The default position is captured once, so repeated refreshes don't accumulate the
        // offset.
        if (!_initalized)
        {
            _defaultParentPosition = _nodesParent.localPosition;
            _initalized = true;
        }

        int activeNodes = 0;
        foreach(BaseRewardNode node in _nodes)
        {
            node.Deactivate();
        }

        foreach (RewardNodeItem item in rewards)
        {
            if(activeNodes < _nodes.Length)
            {
                _nodes[activeNodes].RefreshNode(item);
                activeNodes++;
            }
        }

        // For example, 4 nodes and 2 rewards give a coefficient of 1, so the parent moves one
        // _nodeOffset from its recorded position. Rewards beyond the node count are dropped.
        float _offsetCoef = (_nodes.Length - activeNodes) / 2.0f;

        _nodesParent.localPosition = _defaultParentPosition + _nodeOffset * _offsetCoef;
    }
}
