/*
 * Adds an abstract Collect step to selectable items; each subclass decides what collecting does.
 */
using UnityEngine;

public abstract class CollectableItem : SelectableItem
{
	public abstract void Collect();
}
