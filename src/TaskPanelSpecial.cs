using UnityEngine;

//Helper class to control task panel and it's childs
public class TaskPanelSpecial : MonoBehaviour {
    //panel childs
    [SerializeField]
    private TaskPanelNode[] _nodes;
    //node offset for change panel width
    [SerializeField]
    private Vector3 _nodeOffset;
    //node parent
    [SerializeField]
    private Transform _nodesParent;
    //default panel position - panel should be centered
    private Vector3 _defaultParentPosition;
    [SerializeField]
    private GameObject _allCompletedLabel;
    private bool _initalized = false;

    public virtual void Init(TaskData data, bool allComplete) {
        // With no label set, all-complete state does not hide the nodes.
        if (_allCompletedLabel != null) {
            if (allComplete) {
                _allCompletedLabel.SetActive(true);
                _nodesParent.gameObject.SetActive(false);
            } else {
                _allCompletedLabel.SetActive(false);
                _nodesParent.gameObject.SetActive(true);
            }
        }
        // The centered position is saved once, so later calls offset from the original layout
        // rather than accumulating shifts.
        if (!_initalized) {
            _defaultParentPosition = _nodesParent.localPosition;
            _initalized = true;
        }
        int count = 0;
        //deactivate all nodes
        foreach (var node in _nodes) {
            node.Deactivate();
        }
        //show tasks
        foreach (var task in data.Tasks) {
            // Tasks beyond the node count are dropped.
            if (count < _nodes.Length) {
                _nodes[count].Init(task.Key, task.Value, task.Value);
                count++;
            }
        }
        //calculate offset
        float offset = (_nodes.Length - count) / 2f;
        _nodesParent.localPosition = _defaultParentPosition + _nodeOffset * offset;
    }
}
