/*
 * Defines what a layout group needs from each child: size, extra offset, visibility, and absolute
 * or relative moves. Enabling or disabling the object raises OnStateChange so listeners can lay
 * out again.
 */
using UnityEngine;

public abstract class BaseUILayoutElement : MonoBehaviour
{
    public event System.Action<BaseUILayoutElement> OnStateChange;

    public abstract void Initalize();

    public abstract Vector3 GetSize();

    public abstract Vector3 GetOffset();

    public abstract void SetPosition(Vector3 localPosition, Vector3 applyFactor);

    public abstract void SetPositionRealtive(Vector3 position);

    public abstract bool GetState();

    protected virtual void OnEnable()
    {
        FireOnStateChangeEvent();
    }

    protected virtual void OnDisable()
    {
        FireOnStateChangeEvent();
    }

    /// <summary>
    /// Half the size plus the offset: size (4,2) with offset (1,0) gives (3,1).
    /// </summary>
    public Vector3 GetTotalOffset()
    {
        return (GetSize() / 2) + GetOffset();
    }

    protected void FireOnStateChangeEvent()
    {
        if (OnStateChange != null)
            OnStateChange(this);
    }
}
