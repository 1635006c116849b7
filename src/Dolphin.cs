/*
 * Runs the dolphin booster. Use arms field selection mode; on a chosen item, RunDolphin places the
 * dolphin below that column, starts it moving up, and asks FieldController.UseDolphin for the
 * items to destroy. Each frame, Update moves it and DetectItemsCollision reports passed items.
 * Completion needs both the end of the move and OnTilesDestroyed, in either order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dolphin : MonoBehaviour
{
	Transform _transform;
	bool _isNeedMove;

	Vector3 _target;

	System.Action _onMoveFinished;

	public FieldController FieldController;

	List<BaseItem> _destroyList;

	bool _isTileDestroyed;
	bool _isUsePointPassed;

	public void Use (System.Action onEndUse, System.Action onStartUse)
	{
		_isTileDestroyed = false;
		_isUsePointPassed = false;
		FieldController.PrepareSelectionMode ((BaseItem selectedItem) => 
		{
			RunDolphin(selectedItem, onEndUse, onStartUse);
		});
	}

	void RunDolphin(BaseItem item, System.Action onEndUse, System.Action onStartUse)
	{
		if (item == null)
		{
			if (onEndUse != null)
			{
				onEndUse.Invoke();
			}
			return;
		}

		if (onStartUse != null)
		{
			onStartUse.Invoke();
		}

		if (_transform == null)
		{
			_transform = transform;
		}

		SoundManager.PlaySound(SoundType.Plow);

		Vector3 itemPosition = GetPostitionByItemCoords(item.Coords);

		_transform.localPosition = new Vector3 (itemPosition.x, itemPosition.y, _transform.localPosition.z);
		gameObject.SetActive(true);

		_isNeedMove = true;
		// Moves straight up to y 600; from the start height of -860 that is 1460 units at 1500 per
		// second, just under a second.
		_target = new Vector3(_transform.localPosition.x, 600, _transform.localPosition.z);

		_onMoveFinished = onEndUse;

		_destroyList = FieldController.UseDolphin(item.Coords, this);
	}

	void Update () 
	{
		if (_isNeedMove)
		{	
			float magnitude = (_transform.localPosition - _target).magnitude;

			// Stops within 10 units rather than at exact equality; collision is still checked on
			// the final frame.
			if (magnitude > 10)
			{
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * 750 * 2 );
			}
			else
			{
				_isNeedMove = false;
				_isUsePointPassed = true;

				Finish();
				gameObject.SetActive(false);
			}
			DetectItemsCollision();
		}
	}

	void Finish()
	{
		if (_isTileDestroyed && _isUsePointPassed)
		{
			FieldController.ReportDolphinFinished();
			_onMoveFinished();
		}
	}

	public void OnTilesDestroyed()
	{
		_isTileDestroyed = true;
		Finish();
	}

	void DetectItemsCollision()
	{
		BaseItem destroyItem = null;
		// At most one item is reported per frame: the first in list order lying below the dolphin.
		// Removing it from the list stops it being reported again.
		foreach (var item in _destroyList)
		{
			if (item.transform.localPosition.y < _transform.localPosition.y)
			{
				destroyItem = item;
				break;
			}
		}

		if (destroyItem != null)
		{
			_destroyList.Remove(destroyItem);
			FieldController.ReportDolphinCollides(destroyItem);
			if (destroyItem is Fish && (destroyItem as Fish).IsOnCrab())
			{
				Crab crab = FieldController.GetCrab(destroyItem.Coords);
				if (crab != null)
				{
					crab.Stun();
				}
			}
		}
	}

	Vector3 GetPostitionByItemCoords(ItemCoords coords)
	{
		const float OFFSET = -860;
		
		float y = OFFSET;
		float x = coords.I * 80;
		
		return new Vector3(x, y, 0);
	}
}
