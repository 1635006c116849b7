/*
 * Outcome of advancing a tutorial: whether it ended, plus cells to hint.
 */
using System.Collections.Generic;

public class ShowTutorialResult
{
	public bool TutorialEnds;

	public List<ItemCoords> HintCoords;
}
