using UnityEngine;

//task panel with variable backround size

public class TaskPanelWithBackround : TaskPanelSpecial {
    //backround sprite reference
    [SerializeField]
    private tk2dSlicedSprite _background;
    //size of the icon
    [SerializeField]
    private float _taskIconSize = 110;


    public override void Init(TaskData data, bool allComplete) {
        base.Init(data, allComplete);
	    if(!allComplete){
        // Background width is task count times icon size, unclamped by the node count; 3 tasks at
        // 110 give 330.
        _background.dimensions = new Vector2(_taskIconSize *data.Tasks.Count, _background.dimensions.y);
	    }
	    else{
	    _background.gameObject.SetActive(false);
	    }
    }
}
