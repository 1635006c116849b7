/*
 * Stacks the configured layout groups downward from _defaultPosition, grows the background
 * sprite's height by each group's vertical size, and moves the layout so the stack is centered.
 */
using UnityEngine;

public class SettingsWindowLayoutHelper : MonoBehaviour
{
	[SerializeField]
	LayoutGroup[] _groups;

	[SerializeField]
	private tk2dSlicedSprite _sprite;

	[SerializeField]
	private Vector3 _defaultPosition;

	[SerializeField]
	private float _defaultSize;

	[SerializeField]
	private Transform _layout;

	public void OnLayoutChanged(){
		float currentSize = _defaultSize;
		Vector3 currentPosition = _defaultPosition;
		for(int i = 0; i < _groups.Length; i++){
			float groupSize = _groups[i].GetVerticalSize();
			_groups[i].ChangeLocalPosition(currentPosition);
			currentSize += groupSize;
			currentPosition += new Vector3(0, -groupSize, 0); 
		}

		_sprite.dimensions = new Vector2(_sprite.dimensions.x, currentSize);
		// Example: a start y of 0 with groups of 40 and 60 ends at y = -100, so the layout moves
		// to y = 50.
		_layout.localPosition = new Vector3(_layout.localPosition.x, - currentPosition.y / 2, _layout.localPosition.z);

	}
}
