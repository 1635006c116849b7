/*
 * Serializable row of emitter cells, indexed by column within a row.
 */
using System;
using UnityEngine;

[Serializable]
public class EmmiterLine
{
	public EmmiterController[] Cell;
}
