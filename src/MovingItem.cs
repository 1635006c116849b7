/*
 * Base for field items that glide to a grid position: Move stores the target and the controller,
 * Update steps toward the target each frame, and on arrival OnMoveFinished resets the speed boost
 * and notifies that controller. Deactivate parks the item hidden under a parent, and Activate
 * shows it again and calls ClearType so subclasses can reset their state.
 */
using UnityEngine;

public class MovingItem : BaseItem
{
    protected Vector3 _localPosTarget;
    protected bool _isNeedMove = false;

    private ItemsMoveController _currentController;

    protected bool _destroyReported = false;
    protected float _additionalSpeed = 0.0f;
    
    protected override void Start ()
    {
        base.Start();
	}

    public virtual void Move(ItemCoords target, ItemsMoveController currentController)
    {
        _localPosTarget = GetLocalPosition(target);
        _isNeedMove = true;

        _currentController = currentController;
    }

    protected virtual void Update()
    {
        MoveUpdate();
    }

    private Vector3 _guiTarget = Vector3.zero;
    private bool _isNeedMoveGUI = false;

    private void MoveUpdate()
    {
        if (_isNeedMove)
        {
            
            float dist = (_transform.localPosition - _localPosTarget).magnitude;
            if (dist > 0)
            {
                // Speed is 750 times (0.5 plus boost) units per second, the boost growing by 3 per
                // second until it reaches 1: it starts at 375 and is about 1125 after a third of a
                // second. MoveTowards lands exactly on the target, so the distance reaches 0 and
                // the move ends.
                _transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _localPosTarget, Time.deltaTime * 750 * (0.5f + _additionalSpeed));
                if (_additionalSpeed < 1.0f)
                {
                    _additionalSpeed += Time.deltaTime * 3.0f;
                }
            }
            else
            {
                _isNeedMove = false;
                OnMoveFinished();
            }
        }
    }

    protected virtual void OnMoveFinished()
    {
        _additionalSpeed = 0.0f;
        _currentController.OnItemMoveFinihed();
    }

    public void Deactivate(Transform parent)
    {
        GetTransform();
        _transform.parent = parent;
        _transform.position = Vector3.zero;
        
        gameObject.SetActive(false);
        // Cleared so a reused item can report its destruction again.
        _destroyReported = false;
        MainSprite.color = Color.white;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        ClearType();
    }

    protected virtual void ClearType()
    {
        
    }

    public override void Damage(TilesDestroyer destroyer)
    {
        
    }
}
