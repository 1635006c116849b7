/*
 * Wheel tile that is damaged in one hit, reports its destruction to the task controller at most
 * once, then destroys its object.
 */
using UnityEngine;

public class Wheel : CollectableItem
{
    public override void Damage(TilesDestroyer destroyer)
    {
        destroyer.OnSingleTileDamaged(this, true);
    }

    public override void Collect()
    {
        if (!_destroyReported)
        {
            MyFieldController.TaskController.ReportWheelDestroyed(this);
            _destroyReported = true;
        }

        Destroy(gameObject);
    }
}
