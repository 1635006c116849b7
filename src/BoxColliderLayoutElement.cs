/*
 * Lays out an element whose size is read from the BoxCollider on the same object and whose extra
 * offset comes from an inspector field. Only x and y are used, and z is always zero.
 */
using UnityEngine;

public class BoxColliderLayoutElement : BaseUILayoutElement
{
    [SerializeField]
    private Vector2 _offset;

    private BoxCollider _boxCollider;

    private Transform _transform;

    /// <summary>
    /// Must run before the size and move methods, which read the cached collider and transform.
    /// </summary>
    public override void Initalize()
    {
        _boxCollider = GetComponent<BoxCollider>();
        _transform = GetComponent<Transform>();
    }

    public override Vector3 GetSize()
    {
        return new Vector3(_boxCollider.size.x,_boxCollider.size.y);
    }

    public override Vector3 GetOffset()
    {
        return new Vector3(_offset.x, _offset.y);
    }

    /// <summary>
    /// Only axes with a nonzero factor are overwritten, so a horizontal factor (1,0) writes x and
    /// keeps the current y and z.
    /// </summary>
    public override void SetPosition(Vector3 localPosition, Vector3 applyFactor)
    {
        var resultPosition = _transform.localPosition;
        if(applyFactor.x!=0)
        {
            resultPosition.x = localPosition.x;
        }
        if(applyFactor.y!=0)
        {
            resultPosition.y = localPosition.y;
        }
        _transform.localPosition = resultPosition;
    }

    public override void SetPositionRealtive(Vector3 position)
    {
        _transform.localPosition += position;
    }

    public override bool GetState()
    {
        return gameObject.activeSelf;
    }
}
