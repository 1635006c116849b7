/*
 * Outcome of tutorial setup. Exist is true when a first step was shown.
 */
using System.Collections.Generic;

public class TutorialInitResult
{
	public List<ItemCoords> Coords;

	public bool Exist;
}
