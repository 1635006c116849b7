/*
 * Starts from the base vertical size and subtracts a fixed step for each listed child that is
 * inactive in the hierarchy, returning 0 once the total drops below zero.
 */
using UnityEngine;

public class LayoutGroupParent : LayoutGroup {
	[SerializeField]
	private float _perTransformSize;
	[SerializeField]
	private Transform[] _targetChilds;
	
	public override float GetVerticalSize() {
		float size = base.GetVerticalSize();
		if(size > 0) {
			for(int i = 0; i < _targetChilds.Length; i++) {
				if(!_targetChilds[i].gameObject.activeInHierarchy) {
					size -= _perTransformSize;
				}
				// Example: base 100, step 40, three inactive children gives 60, then 20, then -20,
				// so the result is 0.
				if(size < 0) {
					return 0f;
				}
			}
		}
		return size;
	}
}
