using UnityEngine;


//helper class to controll pool of scrollable items
//correctly calculates contnet size and correctly send item back to pool
public class ScrollableAreaWithPool : CustomScrollableArea {
    //pool items
    //it will be used as pool so the count should be reasonable high
    [SerializeField]
    private ScrollableAreaPoolItem[] _items;

    //max count of displayed items
    [SerializeField]
    protected int _maxCount;

    //transform for comparision
    private Transform _transform;
    //helper data for check move
    private int[] _indexes;
    private int _count;
    private float _defaultOffset;

    //item default offset - area have hardcoded value of 100
    //it might be changed independently of items
    private float _itemOffset = 100;

    //save transform for check change position on scroll day
    //recalculate content size
    //and send pool data to childs
    public override void InitArea() {
        base.InitArea();
        // Offsets come from the first item only, so all pooled items are expected to share one
        // size.
        _defaultOffset = _items[0].Size / 2;
        _itemOffset = _items[0].Size;
        if (_transform == null) {
            _transform = GetComponent<Transform>();
        }
        RefreshArea();
    }

    //save transform for check change position on scroll day
    //recalculate content size
    //and send pool data to childs
    protected void RefreshArea() {
        _count = _items.Length;
        // Saved indexes are reused on later refreshes, so the list keeps its scroll state unless
        // this is the first setup.
        bool firstIndexSet = _indexes == null;
        if (firstIndexSet) {
            _indexes = new int[_count];
            for (int i = 0; i < _count; i++) {
                _indexes[i] = i;
            }
        }
        // Content length is the data count times the item size, not the pool size; 12 entries of
        // 100 give 1200.
        ContentLength = _itemOffset * _maxCount;
        // If the list has shrunk so the content sits past the new end, it is reset to the start
        // and indexes restart from zero.
        if (GetVectorValuleWithDirection(_content.localPosition) < GetMaxScrollValue()) {
            firstIndexSet = true;
            ApplyPosition(new Vector3(0, 0));
        }
        for (int i = 0; i < _count; i++) {
            _items[i].Init();
            if (i < _maxCount) {
                _items[i].gameObject.SetActive(true);
                // Pool items beyond _maxCount are hidden, so a short list uses only its first
                // slots.
                ApplyIndexToItem(i, firstIndexSet ? i : _indexes[i]);
            } else {
                _items[i].gameObject.SetActive(false);
            }
        }
    }

    //override check content move behaviour
    protected override void OnContentMove(bool increase) {
        ChangeItems(increase);
    }

    //chaeck all items in area
    private void ChangeItems(bool increase) {
        float checkValue = _defaultOffset;
        int step = 1;
        if (increase) {
            // When scrolling forward, items past the far edge (AreaSize plus the half-slot offset)
            // jump back by the pool size; when scrolling back, items more than one item before the
            // start jump forward.
            checkValue += AreaSize;
            step = -1;
        } else {
            checkValue -= _itemOffset;
        }
        for (int i = 0; i < _count; i++) {
            bool changeItem = false;

            if (increase) {
                changeItem = GetCompareValue(i) >= checkValue;
            } else {
                changeItem = GetCompareValue(i) <= checkValue;
            }
            if (changeItem) {
                // An item moves a whole pool length, so a pool of 8 turns index 2 into 10 or back;
                // indexes outside 0.._maxCount-1 are left alone.
                int newIndex = _indexes[i] + _count * step;
                if (newIndex >= 0 && newIndex < _maxCount) {
                    ApplyIndexToItem(i, newIndex);
                }
            }
        }
    }

    //calculate compare value
    private float GetCompareValue(int index) {
        // Item world positions are taken into this area's own space, so content scrolling is
        // reflected in the comparison.
        Vector3 localPositoin = _transform.InverseTransformPoint(_items[index].GetPosition());
        switch (_direction) {
            case ScrollDirection.Horizontal:
            return localPositoin.x;
            case ScrollDirection.Vertical:
            // Vertical positions are negated to match the scroll value convention.
            return -localPositoin.y;
        }
        return 0;
    }

    //set index to poolable item
    private void ApplyIndexToItem(int i, int indexCandidate) {
        _indexes[i] = indexCandidate;
        ScrollableAreaPoolItemData data = new ScrollableAreaPoolItemData();
        // Data is fetched by the item's list index, so subclasses must return something for every
        // index below _maxCount.
        data.Data = GetDataObject(_indexes[i]);
        data.Index = _indexes[i];
        data.DefaultOffset = _defaultOffset;
        data.Direction = _direction;
        _items[i].Refresh(data);
    }

    //you might override this function to update your item
    protected virtual System.Object GetDataObject(int index) {
        return null;
    }

    //subsribe events
    protected override void OnEnable() {
        base.OnEnable();
        int count = _items.Length;
        for (int i = 0; i < count; i++) {
            _items[i].PoolObjectEvent += OnPoolItemEvent;
        }
    }

    //unsubsribe events
    protected override void OnDisable() {
        base.OnDisable();
        int count = _items.Length;
        for (int i = 0; i < count; i++) {
            _items[i].PoolObjectEvent -= OnPoolItemEvent;
        }
    }

    //you might override this function to show tooltips depending on current item
    protected virtual void OnPoolItemEvent(System.Object obj) { }
}
