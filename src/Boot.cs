/*
 * Boot is a collectable that reports its damage through OnSingleTileDamaged with false. When
 * collected, it reports itself to the task controller and destroys its game object.
 */
using UnityEngine;

public class Boot : CollectableItem
{
	#region implemented abstract members of CollectableItem

	public override void Damage(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, false);
	}

	public override void Collect()
	{
		// _destroyReported keeps repeated Collect calls from reporting the boot twice.
		if(!_destroyReported)
		{
			MyFieldController.TaskController.ReportBootDestroyed(this);
			_destroyReported = true;
		}
		Destroy(gameObject);
	}

	#endregion
}
