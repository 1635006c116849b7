/*
 * Bottle is a collectable that reports damage through OnSingleTileDamaged with true. On Collect it
 * reports itself to the task controller at most once, then destroys its game object.
 */
using UnityEngine;

public class Bottle : CollectableItem
{
    #region implemented abstract members of CollectableItem

    public override void Damage(TilesDestroyer destroyer)
    {
        destroyer.OnSingleTileDamaged(this, true);
    }

    public override void Collect()
    {
		if(!_destroyReported)
		{
			MyFieldController.TaskController.ReportBottleDestroyed(this);
			_destroyReported = true;
		}
        Destroy( gameObject );
    }

    #endregion
}
