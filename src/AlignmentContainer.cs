/*
 * Each frame, including in edit mode, shifts _transform along x so that the combined bounds of the
 * listed renderers are centred on the target renderer's bounds; y and z are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AlignmentContainer : MonoBehaviour
{
  [SerializeField]
  private GameObject _target;

  [SerializeField]
  private Transform _transform;  

  [SerializeField]
  private List<Renderer> _renderers = new List<Renderer>();

	private void Update()
	{		
		// A default Bounds has zero extents, so the first renderer replaces it instead of being
		// merged with the origin. An empty list leaves a zero box at the origin.
		var containerBounds = new Bounds();
		foreach(var r in _renderers)
		{
			if (containerBounds.extents == Vector3.zero)
			{
				containerBounds = r.bounds;
			}
				
			containerBounds.Encapsulate(r.bounds);
		}

		var targetBounds = _target.GetComponent<Renderer>().bounds;

		var containerLeft = (containerBounds.center - containerBounds.extents).x; 
		var containerRight = (containerBounds.center + containerBounds.extents).x;

		var targetLeft = (targetBounds.center - targetBounds.extents).x;
		var targetRight = (targetBounds.center + targetBounds.extents).x;

		var leftDif = targetLeft - containerLeft;
		var rightDif = targetRight - containerRight;

		// Averaging the two edge offsets gives the offset between centres. For example, a target
		// spanning 0..4 and a container spanning 1..3 give -1 and 1, so the shift is 0.
		var difference = (leftDif + rightDif)/2.0f;

		_transform.position = new Vector3(_transform.position.x + difference, _transform.position.y, _transform.position.z);
	}
}
