/*
 * Lays out an element by its box collider, but counts it as visible by the friend panel's shown
 * state rather than by the object being active. Each panel change re-reads that state and makes
 * its layout group run again.
 */
using UnityEngine;

[RequireComponent(typeof(ScrollableFriendPanel))]
public class ScrollableFriendPanelLayoutElement : BoxColliderLayoutElement
{
	private ScrollableFriendPanel _panel;
	private bool _currentState;

    public override bool GetState()
    {
        return _currentState;
    }

    public override void Initalize()
    {
        base.Initalize();
        _panel = GetComponent<ScrollableFriendPanel>();
		_currentState = _panel.IsVisibleNow();
        _panel.OnPanelChange += OnPanelChange;       
    }

    private void OnPanelChange(bool obj)
    {
		_currentState = _panel.IsVisibleNow();
        FireOnStateChangeEvent();
    }
}
