/*
 * Each frame, also in the editor, sets this object's x to the right edge of the target renderer's
 * bounds plus Offset.x, keeping y and z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OffsetContainer : MonoBehaviour
{
    public Transform TargetTransform;
    public Vector3 Offset;

    private Transform _transform;

    private void Start()
    {
        _transform = GetComponent<Transform>();
    }

    private void Update()
    {
        Bounds r = TargetTransform.gameObject.GetComponent<Renderer>().bounds;
        _transform.position = new Vector3((r.center + (r.size / 2) + Offset).x, _transform.position.y, _transform.position.z);
    }
}
