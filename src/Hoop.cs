/*
 * Runs the hoop booster. Use arms field selection mode; on a chosen item, RunHoop calls the start
 * callback, lets FieldController.PrepareHoop set up, and moves the hoop to that cell before
 * triggering its animation. OnUseAnimation destroys the item through UseHoop, and EndHoop is
 * called only after both it and OnTileDestroyed have run, in either order. OnAnimationEnds hides
 * the hoop and runs the end callback.
 */
using UnityEngine;


public class Hoop : MonoBehaviour {

	public FieldController FieldController;

	private BaseItem _itemToDestroy;

	bool _isNeedMove;
	
	Transform _transform;
	
	Vector3 _target;
	
	System.Action _onMoveFinished;

	System.Action _callback;

	public Animator Animator;

	bool _isTileDestroyed;
	bool _isUsePointPassed;

	public void Use(System.Action onEndUse, System.Action onStartUse)
	{	
		FieldController.PrepareSelectionMode( (BaseItem selectedItem) => 
		{	
			RunHoop(selectedItem, onEndUse, onStartUse);
		});
	}

	void RunHoop(BaseItem item, System.Action onEndUse, System.Action onStartUse)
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

		_callback = onEndUse;

		gameObject.SetActive(true);

		FieldController.PrepareHoop(item, this);

		Vector3 target = GetPostitionByItemCoords(item.Coords);

		_target = new Vector3(target.x, target.y, _transform.localPosition.z);
		_itemToDestroy = item;

		// Flags are reset before the move so that flags left over from a previous use cannot
		// satisfy Finish.
		_isTileDestroyed = false;
		_isUsePointPassed = false;
		StartMove( () =>
		{
			StartAnimation();
		});
	}
	
	void Update () 
	{
		if (_isNeedMove)
		{
			float magnitude = (_transform.localPosition - _target).magnitude;
			
			// Uses the same speed and 10-unit stop rule as the dolphin; the completion action runs
			// once because _isNeedMove is cleared first.
			if (magnitude > 10)
			{
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _target, Time.deltaTime * 750 * 2 );
			}
			else
			{
				_isNeedMove = false;
				_onMoveFinished();
			}
		}
	}

	void StartMove(System.Action onMoveFinished)
	{
		_isNeedMove = true;
		_onMoveFinished = onMoveFinished;
	}

	void StartAnimation()
	{
		SoundManager.PlaySound(SoundType.Pithchfork);

		Animator.SetTrigger("isPlayed");
	}

	public void OnAnimationEnds()
	{
		gameObject.SetActive(false);
		_callback();
	}

	public void OnUseAnimation()
	{
		FieldController.UseHoop(_itemToDestroy);
		_isUsePointPassed = true;
		Finish();
	}

	public void OnTileDestroyed()
	{
		_isTileDestroyed = true;
		Finish();
	}

	void Finish()
	{
		if (_isTileDestroyed && _isUsePointPassed)
		{
			FieldController.EndHoop();
		}
	}

	Vector3 GetPostitionByItemCoords(ItemCoords coords)
	{
		float x = coords.I * 80;
		// Rows go downward, so row J maps to negative y; I = 2, J = 3 gives (160, -240).
		float y = -(coords.J * 80);
		
		return new Vector3(x, y, 0);
	}

}
