/*
 * Lines up child elements in a row or column along the chosen anchor and skips children whose
 * state is off. Layout runs again whenever any child reports a state change. Children are
 * initialized once before the first layout, and centered anchors then shift the run back by half
 * the cursor distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILayoutGroup : MonoBehaviour
{
    [SerializeField]
    private List<BaseUILayoutElement> _elements;

    [SerializeField]
    private UILayoutGroupAnchor _anchor;

    private bool _isCenter;

    private bool _isInitalized;

    /// <summary>
    /// Set by CalclulateAnchor: one axis is plus or minus one and the other zero, which picks both
    /// the axis SetPosition writes and the direction the run grows.
    /// </summary>
    private Vector3 _anchorFactor;

    private void Start()
    {
        Initalize();
        RefreshLayout();
    }

    public void Initalize()
    {
        if (!_isInitalized)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].Initalize();
            }
            _isInitalized = true;
        }
    }

    /// <summary>
    /// Left anchor, three active widths 2, 4 and 2, zero offsets: the centers land at 1, 4 and 7
    /// and the cursor ends at 6. HorizontalCenter then shifts each by -3, giving -2, 1 and 4.
    /// </summary>
    public void RefreshLayout()
    {
        CalclulateAnchor();
        var currentposition = new Vector3 ();
        // The last active entry never advances the cursor, so currentposition ends at the start of
        // the final visible element's slot.
        int lastElementIndex = _elements.Count;
        // Steps back past trailing inactive elements; with none active the result is zero and
        // nothing is placed.
        while (lastElementIndex > 0 && !_elements[lastElementIndex - 1].GetState())
        {
            lastElementIndex--;
        }
        for (int i = 0; i < _elements.Count; i++)
        {
            if(_elements[i].GetState())
            {
                var relativePosition = Vector3.zero;
                relativePosition = Vector3.Scale(_elements[i].GetSize() / 2, _anchorFactor);
                _elements[i].SetPosition(currentposition+relativePosition, _anchorFactor);

                var resultTotalSize = Vector3.Scale(_elements[i].GetTotalOffset(), _anchorFactor);
                if (i != lastElementIndex - 1)
                {
                    currentposition += resultTotalSize + relativePosition;
                }
            }            
        }

        // The shift covers every element up to the last active one, inactive ones included, since
        // no state check is made here.
        if(_isCenter)
        {
            for (int i = 0; i < lastElementIndex; i++)
            {
                _elements[i].SetPositionRealtive(-currentposition / 2);
            }
        }
    }

    /// <summary>
    /// An anchor outside these six cases leaves the previous factor and centering, which start as
    /// zero and false.
    /// </summary>
    private void CalclulateAnchor()
    {
        switch (_anchor)
        {
            case UILayoutGroupAnchor.HorizontalRight:
                _anchorFactor = new Vector2(-1, 0);
                _isCenter = false;
                break;
            case UILayoutGroupAnchor.HorizontalLeft:
                _anchorFactor =new Vector2(1, 0);
                _isCenter = false;
                break;
            case UILayoutGroupAnchor.HorizontalCenter:
                _anchorFactor = new Vector2(1, 0);
                _isCenter = true;
                break;
            case UILayoutGroupAnchor.VerticalTop:
                _anchorFactor = new Vector2(0, -1);
                _isCenter = false;
                break;
            case UILayoutGroupAnchor.VerticalBottom:
                _anchorFactor = new Vector2(0, 1);
                _isCenter = false;
                break;
            case UILayoutGroupAnchor.VerticalCenter:
                _anchorFactor = new Vector2(0, 1);
                _isCenter = true;
                break;
        }
    }

    /// <summary>
    /// Start runs after OnEnable, so children are initialized here too, and the guard flag keeps
    /// that to once.
    /// </summary>
    private void OnEnable()
    {
        Initalize();
        for (int i = 0; i < _elements.Count; i++)
        {
           _elements[i].OnStateChange += OnElementStateChange;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < _elements.Count; i++)
        {
            _elements[i].OnStateChange -= OnElementStateChange;
        }
    }

    private void OnElementStateChange(BaseUILayoutElement obj)
    {
        RefreshLayout();
    }
}
