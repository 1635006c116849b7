/*
 * Coral is a board item with no behaviour beyond BaseItem.
 */
using UnityEngine;

public class Coral : BaseItem
{
}
