using UnityEngine;

// Class to control scrolling content with area limitation
// Usually area is represented by collider and content scrolls using mouse input
public class CustomScrollableArea : MonoBehaviour {

    [SerializeField]
    private tk2dUIItem _mainButton;
    [SerializeField]
    protected Transform _content;
    [SerializeField]
    protected ScrollDirection _direction;

    private Vector3 _startPosition;
    private bool _isDrag;
    private Camera _viewCamera;
    private float _scrollSpeed;

    public float ContentLength;
    public float AreaSize;

    // Initialize area
    // Find camera that renders the main button
    public virtual void InitArea() {
        if (_viewCamera == null) {
            _viewCamera = tk2dUIManager.Instance.GetUICameraForControl(_mainButton.gameObject);
        }
    }

    // On enable item Event subscribe
    protected virtual void OnEnable() {
        _mainButton.OnReleaseUIItem += OnReleaseUIItem;
        _mainButton.OnDownUIItem += OnDownUIItem;
    }

    // On disable item Event unsubscribe
    protected virtual void OnDisable() {
        _mainButton.OnReleaseUIItem -= OnReleaseUIItem;
        _mainButton.OnDownUIItem -= OnDownUIItem;
    }

    // Item unpressed
    // Set drag token false
    private void OnReleaseUIItem(tk2dUIItem obj) {
        _isDrag = false;
    }

    // Item pressed
    // Save start position
    // Reset speed
    // Set drag token true
    private void OnDownUIItem(tk2dUIItem obj) {
        _isDrag = true;
        _startPosition = RecalculateMousePosition();
        _scrollSpeed = 0;
    }

    // local Update is needed for correct position and speed calcualtion during drag
    protected virtual void Update() {
        DragUpdate();
    }

    // Logic of scrolling
    // Recalculate position
    // Calculate diff
    // Pass value to internal method
    private void DragUpdate() {
        // With content no longer than the area there is nothing to scroll, so drag and inertia are
        // both ignored.
        if (ContentLength <= AreaSize) {
            return;
        }
        if (_isDrag) {
            // The start point is re-read every frame, so diff is the movement since the last
            // frame, not since the press, and that frame delta becomes the inertia speed on
            // release.
            Vector3 diff = RecalculateMousePosition() - _startPosition;
            _startPosition = RecalculateMousePosition();
            switch (_direction) {
                case ScrollDirection.Horizontal:
                    diff.y = 0;
                    _scrollSpeed = diff.x;
                    break;
                case ScrollDirection.Vertical:
                    diff.x = 0;
                    _scrollSpeed = diff.y;
                    break;
            }
            ApplyPositionDiff(diff);
        } else if (_scrollSpeed > 2 || _scrollSpeed < -2) {
            // Lerp is active
            _scrollSpeed = Mathf.Lerp(_scrollSpeed, 0, Time.deltaTime * 5);
            Vector3 diff = new Vector3();
            switch (_direction) {
                case ScrollDirection.Horizontal:
                    diff.x = _scrollSpeed;
                    break;
                case ScrollDirection.Vertical:
                    diff.y = _scrollSpeed;
                    break;
            }
            ApplyPositionDiff(diff);
        }
    }

    // Apply position diff
    // Calculate new position
    // Pass candidate to inner method
    protected void ApplyPositionDiff(Vector3 diff) {
        Vector3 positionCandidate = _content.localPosition + diff;
        ApplyPosition(positionCandidate);
    }

    // If content does not go out of the bounds of area then we can safely apply content position
    // Otherwise we set speed 0 and set position to border
    protected void ApplyPosition(Vector3 positionCandidate) {
        float valueCandidate = GetVectorValuleWithDirection(positionCandidate);
        // Valid positions lie strictly between GetMaxScrollValue() (negative once content exceeds
        // area) and 0. For AreaSize 500 and ContentLength 800 the range is (-300, 0).
        if (valueCandidate < 0 && valueCandidate > GetMaxScrollValue()) {
            _content.localPosition = positionCandidate;
            if (_scrollSpeed != 0) {
                // OnContentMove is skipped when speed is zero, which is always true on the first
                // frame after a press because OnDownUIItem zeroes it.
                OnContentMove(GetIncrease(_scrollSpeed));
            }
        } else {
            Vector3 resultPosition = _content.localPosition;
            // A positive or zero candidate snaps to 0, the start border; a negative one is past
            // the far end and snaps to the max scroll value.
            float setValue = 0;
            if (valueCandidate < 0) {
                setValue = GetMaxScrollValue();
            }
            switch (_direction) {
                case ScrollDirection.Horizontal:
                    resultPosition.x = setValue;
                    break;
                case ScrollDirection.Vertical:
                    // Vertical values are stored negated by GetVectorValuleWithDirection, so the
                    // sign is flipped back here.
                    resultPosition.y = -setValue;
                    break;
            }
            _scrollSpeed = 0;
            _content.localPosition = resultPosition;
        }
    }

    // Calcualte max scroll value
    public float GetMaxScrollValue() {
        // Negative whenever content is longer than the area; this is the most negative allowed
        // scroll value.
        return AreaSize - ContentLength;
    }

    // Get Vector value with corresponding direction
    // For vertical movement we need "-y" value
    public float GetVectorValuleWithDirection(Vector3 input) {
        switch (_direction) {
            case ScrollDirection.Horizontal:
                return input.x;
            case ScrollDirection.Vertical:
                return -input.y;
            default:
                return 0;
        }
    }

    // Override to react on content move
    protected virtual void OnContentMove(bool increase) { }

    // Check if content moves in increasing direction
    private bool GetIncrease(float speed) {
        if (_direction == ScrollDirection.Vertical) {
            // Vertical values are mirrored, so a negative y speed means moving toward increasing
            // scroll values.
            return speed < 0;
        }
        return speed > 0;
    }

    // Convert screen position to world
    private Vector3 RecalculateMousePosition() {
        Vector2 originalMousePosition = Input.mousePosition;
        // Needs InitArea to have set _viewCamera first; a press before InitArea has nothing to
        // convert with.
        return _viewCamera.ScreenToWorldPoint(originalMousePosition);
    }
}
