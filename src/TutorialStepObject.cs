/*
 * Inspector data for one tutorial step: root object, localized tip, hint cells, and children
 * excluded from scaling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialStepObject
{
	public GameObject Root;

	public TextMeshController TextMesh;

	public LangElement Tip;

	public List<Transform> Unscale;

	public List<ItemCoords> HintCoords;

	public bool IsBonusSelect;
}
