/*
 * FieldAnchor is a collectable that reports damage through OnSingleTileDamaged with true. On
 * Collect it reports itself to the task controller once, then destroys its game object.
 */
using UnityEngine;

public class FieldAnchor : CollectableItem
{
	#region implemented abstract members of CollectableItem

	public override void Damage(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, true);
	}

	public override void Collect()
	{
		// The _destroyReported flag keeps an anchor collected more than once from being reported
		// to the task controller again.
		if(!_destroyReported)
		{
			MyFieldController.TaskController.ReportAnchorDestroyed(this);
			_destroyReported = true;
		}
		Destroy(gameObject);
	}

	#endregion
}
