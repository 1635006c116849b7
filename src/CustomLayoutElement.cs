/*
 * Lays out an element whose size and offset come straight from serialized fields. Placing follows
 * the same per-axis rule as the box collider element.
 */
using UnityEngine;

public class CustomLayoutElement : BaseUILayoutElement
{
    [SerializeField]
    private Vector2 _size;
    [SerializeField]
    private Vector3 _offset;

    private Transform _transform;

    public override void Initalize()
    {
        _transform = GetComponent<Transform>();
    }

    public override Vector3 GetOffset()
    {
        return _offset;
    }

    public override Vector3 GetSize()
    {
        // The serialized Vector2 converts to a Vector3 with z zero.
        return _size;                
    }

    public override bool GetState()
    {
        return gameObject.activeSelf;
    }

    public override void SetPosition(Vector3 localPosition,Vector3 applyFactor)
    {
        var resultPosition = _transform.localPosition;
        if (applyFactor.x != 0)
        {
            resultPosition.x = localPosition.x;
        }
        if (applyFactor.y != 0)
        {
            resultPosition.y = localPosition.y;
        }
        _transform.localPosition = resultPosition;
    }

    public override void SetPositionRealtive(Vector3 position)
    {
        // Unlike SetPosition, this shift is added to the world position, so a scaled or rotated
        // parent changes how far the element moves in local terms.
        _transform.position += position;
    }
}
