/*
 * Widens a scrollable area at start when the screen is wider than 2:3, scaling the area size and
 * the collider's width and moving the collider center to half the new width.
 */
using UnityEngine;

[RequireComponent(typeof(CustomScrollableArea))]
public class ScrollableAreaResizer : MonoBehaviour {

	CustomScrollableArea _area;

	void Start () {
		float curRatio = (float) Screen.height / Screen.width;		
		// For example, 1920x1080 gives 1.5 / 0.5625 = 2.67 and widens the area, while 1080x1920
		// gives 0.84 and leaves everything unchanged.
		float scaleValue = (3f / 2f) / curRatio;

		if (scaleValue > 1f) {
			_area = GetComponent<CustomScrollableArea>();
			_area.AreaSize = _area.AreaSize * scaleValue;

			BoxCollider boxCollider = _area.GetComponent<BoxCollider>();
			boxCollider.size = GetScaledVector(boxCollider.size, scaleValue);
			boxCollider.center = GetCenter(boxCollider.center, boxCollider.size);
		}
	}

	Vector3 GetScaledVector (Vector3 input, float scaleValue) {
		return new Vector3() {
			x = input.x * scaleValue,
			y = input.y,
			z = input.z
		};
	}

	Vector3 GetCenter (Vector3 input, Vector3 size) {
		return new Vector3() {
			x = size.x / 2,
			y = input.y,
			z = input.z
		};
	}
}
