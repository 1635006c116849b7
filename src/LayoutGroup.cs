/*
 * Returns a serialized vertical size only while this object is active in the hierarchy, and
 * otherwise 0. Moves the object by local position, looking up its Transform once and caching it.
 */
using UnityEngine;

public class LayoutGroup : MonoBehaviour {
	[SerializeField]
	private float _verticalSize;
	private Transform _transform;

	public virtual float GetVerticalSize() {
		if(gameObject.activeInHierarchy) {
			return _verticalSize;
		}
		return 0f;
	}

	public virtual void ChangeLocalPosition(Vector3 position) {
		if(_transform == null) {
			_transform = GetComponent<Transform>();
		}
		_transform.localPosition = position;
	}
}
