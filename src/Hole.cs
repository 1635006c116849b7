/*
 * Field item that adds nothing to BaseItem and has an empty constructor.
 */
using UnityEngine;

public class Hole : BaseItem
{
		public Hole ()
		{
		}
}
