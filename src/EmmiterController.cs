/*
 * Caches its transform in Start to report its world position, and forwards lighting playback
 * requests with their clamp and size arrays to LightingController.
 */
using UnityEngine;

public class EmmiterController : MonoBehaviour {

	Transform _transform;

	public LightingEffectController LightingController;
	
	void Start () 
	{
		_transform = transform;
	}

	public Vector3 GetPos()
	{
		return _transform.position;
	}

	public void PlayLighting(LightType type, int[] clamp, int[] maxSize)
	{
		LightingController.Play(type, clamp, maxSize);
	}
}
