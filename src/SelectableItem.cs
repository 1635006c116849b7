/*
 * Adds player selection and a bouncing jump animation to a moving item. Mouse down, and mouse
 * enter while the left button is held, pass the item to the field controller. The jump bobs
 * MainGraphicsTransform between its local origin and 10 units up each frame until it is stopped.
 */
using UnityEngine;

public class SelectableItem : MovingItem
{
    public GameObject SelectionIndicator;
    private bool _isJumpAnimationPlayed;
    private bool _isMoveDown;
    private const float MAX_JUMP = 10.0f;
    private Vector3 _maxJumpPos;
    private Vector3 _defaultJumpPosition;

    private void OnMouseDown()
    {
        // In bonus selection mode only the input lock is checked, since IsCanSelectByBonus is not
        // virtual, and no indicator is shown; otherwise the indicator follows what OnItemSelect
        // returns.
        if (MyFieldController.GetSelectionModeState())
        {
            if (IsCanSelectByBonus())
            {
                MyFieldController.OnItemSelect(this);
            }
        }
        else
        {
            if (IsCanSelect())
            {
                bool selectionState = MyFieldController.OnItemSelect(this);
                EnableSelectionIndicator(selectionState);
            }
        }
    }

    private void OnMouseUp()
    {

    }

    private void OnMouseEnter()
    {
        // Dragging across items with the left button held continues a selection.
        if (Input.GetMouseButton(0) && IsCanSelect())
        {
            MyFieldController.OnSelectableItemMouseEnter(this);
        }
    }

    /// <summary>
    /// Enables or disables thr indicator of a selection
    /// </summary>
    /// <param name="isEnable"></param>
    public virtual void EnableSelectionIndicator(bool isEnable)
    {
        SelectionIndicator.SetActive(isEnable);
    }

    protected virtual bool IsCanSelect()
    {
        return !MyFieldController.GetInputLockedState();
    }

    protected bool IsCanSelectByBonus()
    {
        return !MyFieldController.GetInputLockedState();
    }

    public virtual void StartJumpAnim()
    {
        _isJumpAnimationPlayed = true;
        _isMoveDown = false;
        // The rest position is the local origin, not the current offset.
        _defaultJumpPosition = Vector3.zero;
        _maxJumpPos = _defaultJumpPosition + new Vector3(0, MAX_JUMP, 0);
    }

    public virtual void StopJumpAnim()
    {
        if(_isJumpAnimationPlayed)
        {
            // Snaps back to rest only if a jump was running.
            MainGraphicsTransform.localPosition = _defaultJumpPosition;
        }

        _isJumpAnimationPlayed = false;
    }

    private void JumpAnimUpdate()
    {
        if(_isJumpAnimationPlayed)
        {
            // Upward speed is 750/10 = 75 units per second and downward 750/20 = 37.5; each leg
            // ends within 1 unit of its goal, and the cycle repeats until StopJumpAnim.
            if(_isMoveDown)
            {
                if((MainGraphicsTransform.localPosition - _defaultJumpPosition).magnitude > 1)
                {
                    MainGraphicsTransform.localPosition = Vector3.MoveTowards(MainGraphicsTransform.localPosition, _defaultJumpPosition, Time.deltaTime * 750f / 20);
                }
                else
                {
                    _isMoveDown = false;
                }
            }
            else
            {
                if ((MainGraphicsTransform.localPosition - _maxJumpPos).magnitude > 1)
                {
                    MainGraphicsTransform.localPosition = Vector3.MoveTowards(MainGraphicsTransform.localPosition, _maxJumpPos, Time.deltaTime * 750f / MAX_JUMP);
                }
                else
                {
                    _isMoveDown = true;
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        JumpAnimUpdate();
    }

}
