using UnityEngine;


//helper data class to refresh pool item

public class ScrollableAreaPoolItemData {
    //current index 
    public int Index;
    //whole item offset if item size is chnaged
    public float DefaultOffset;
    //insert here you data class
    public System.Object Data;
    //scroll direction for poisition apply
    public ScrollDirection Direction;
}

//helper class to pool objects in corresponding scroll areas
//this class should be inherited and controlled by corresponding pool area
public class ScrollableAreaPoolItem : MonoBehaviour {

    //item size
    public float Size = 100;

    //save transform for check change position on scroll day
    private Transform _transform;

    //initizalig function
    public virtual void Init() {
        // Refresh and GetPosition use this cached transform, so Init must run first.
        _transform = GetComponent<Transform>();
    }

    //this function will change position of item
    //usually it must be called from pool
    public virtual void Refresh(ScrollableAreaPoolItemData data) {
        switch (data.Direction) {
            case ScrollDirection.Horizontal:
            // Items are laid out from the center of slot 0: DefaultOffset 50 and Size 100 put
            // index 3 at x = 350.
            _transform.localPosition = new Vector3(data.DefaultOffset + Size * data.Index, 0, 0);
            break;
            case ScrollDirection.Vertical:
            // Vertical rows grow downward, so y is negated; index 3 lands at y = -350.
            _transform.localPosition = new Vector3(0, -data.DefaultOffset - Size * data.Index, 0);
            break;
        }
    }

    //to let pool controll transform value change we use simple get
    //user some transform value comparision
    public Vector3 GetPosition() {
        // World position is returned so the pool can convert it into its own space regardless of
        // the content offset.
        return _transform.position;
    }


    //sent to child tooltippers event that this item is requared
    public event System.Action<System.Object> PoolObjectEvent;

    protected void FirePoolItemEvent(System.Object obj) {
        if (PoolObjectEvent != null) {
            PoolObjectEvent(obj);
        }
    }   
}
