/*
 * Runs a batch of item moves and fires one callback once every started move has reported back.
 * Callers use Prepare, then AddItemToMove per item, then StartMove. Each item gets this controller
 * in Move and reports through OnItemMoveFinihed. While a batch runs, those three calls are
 * ignored.
 */
using System;
using System.Collections.Generic;

public class ItemsMoveController
{
    int _itemToMove;
    int _movedItems;
    System.Action _callback;
    List<MoveInfo> _list;
    bool _isMoved;

    public void Prepare()
    {
        if (!_isMoved)
        {
            // Prepare must run before AddItemToMove, which adds to this list.
            _list = new List<MoveInfo>();
            _movedItems = 0;
            _itemToMove = 0;
        }
    }

    public void AddItemToMove(MoveInfo info)
    {
        if (!_isMoved)
        {
            _list.Add(info);
            _itemToMove++;
        }
    }

    public void StartMove(Action onMoveFinished)
    {
        if (!_isMoved)
        {
            if (_itemToMove == 0)
            {
                // If there is no items to move we catch callback immediately
                onMoveFinished();
                return;
            }

            _isMoved = true;
            _callback = onMoveFinished;

            foreach (var item in _list)
            {
                item.Item.Move(item.Position, this);
            }
        }
    }

    public void OnItemMoveFinihed()
    {
        _movedItems++;
        // With three items queued, the third report ends the batch and fires the callback.
        if (_itemToMove == _movedItems)
        {
            _isMoved = false;
            _itemToMove = 0;
            if (_callback != null)
            {
                _callback();
            }
        }
    }

    public bool GetMoveState()
    {
        return _isMoved;
    }
}
