/*
 * Scrolls the map vertically by mouse drag, and a flick keeps moving as momentum that fades after
 * release. The map's local y is kept between GetMaxHeight, which depends on the friend panel's
 * visibility and the camera height, and zero. Dragging and momentum both pause while any window is
 * open or a tutorial runs. The position is saved on disable and restored by GoToDefaultPosition.
 */
using UnityEngine;

public class MapScrollController : MonoBehaviour
{
	private const float ADD_SPEED_FACTOR = 2.0f;
	private const float BORDER_VISIBLE = 120f;
	private const float BORDER_HIDDEN = 60f;
	private const float BACKGROUND_OFFSET = 60f;

	private bool _isDrag;

	public Transform MainTransform;
	
	private Vector3 _prevMousePosition;

    /// <summary>
    /// Mouse positions are screen fractions from 0 to 1, so this turns a fraction into map units: a
    /// drag over a tenth of the screen height moves the map 120 units.
    /// </summary>
    private float _scrollFactor = 1200;

	private Vector3 _deltaMousePosition;
	
	public tk2dCamera tk2dMainCamera;
	
	public ScrollableFriendPanel Panel;

    /// <summary>
    /// Set by OnPanelChange to 120 or 60; a larger value lowers GetMaxHeight and so gives the map
    /// more room to scroll.
    /// </summary>
    private float _lowPanelHeigth = 60;

	public Transform Background;

	private float _additionalSpeed;

	private Vector3 _deltaChange;
			
	/// <summary>
	/// The panel state is applied before the restore because the restore clamps against
	/// GetMaxHeight, which reads _lowPanelHeigth.
	/// </summary>
	void Start()
    {
	    var isPanelVisible = Panel.IsVisibleNow();
		OnPanelChange(isPanelVisible);
		GoToDefaultPosition();
    }

	private void OnEnable()
	{
		Panel.OnPanelChange += OnPanelChange;
    }

	private void OnDisable()
	{
		Panel.OnPanelChange -= OnPanelChange;
        // Read back by GoToDefaultPosition, where a saved value takes priority.
        UserDataHolder.PreviousMapPosition = MainTransform.localPosition;
	}
    void OnPanelChange(bool isPanelVisibleNow)
    {
	    float factor;
		if(isPanelVisibleNow)
		{
			_lowPanelHeigth = BORDER_VISIBLE;
			factor = BACKGROUND_OFFSET;
		}
		else
		{
			_lowPanelHeigth = BORDER_HIDDEN;
			factor = 0;
		}

	    // The background's position is captured on the first panel change, and each later shift is
	    // set from that base so repeated toggles never pile up the 60-unit offset.
	    if (!_defaultPositionReady)
	    {
		    _defaultBackgroundPosition = Background.localPosition;
		    _defaultPositionReady = true;
	    }
		Background.localPosition = new Vector3(_defaultBackgroundPosition.x, _defaultBackgroundPosition.y + factor,
			_defaultBackgroundPosition.z);

    }
	
	private Vector3 _lastActiveButtonPostiton;
	
	private bool _isTutorialMode;
	private bool _defaultPositionReady;
	private Vector3 _defaultBackgroundPosition;

	void Update()
	{
        if (Input.GetMouseButtonDown(0))
		{
            var mousePos = RecalculateMousePosition();            
			// Presses in the lowest tenth of the screen never start a drag.
			if(IsCanStartDrag(mousePos))
			{							
                _prevMousePosition = mousePos;
				_isDrag = true;
				_additionalSpeed = 0;
				_deltaChange = Vector3.zero;
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			if(_isDrag)
			{
				// The flick speed is the frame-time-weighted recent movement times 1200 and 2: a
				// _deltaChange.y of 0.001 gives 2.4 units per frame.
				_additionalSpeed = _deltaChange.y * _scrollFactor * ADD_SPEED_FACTOR;
			}
			_isDrag=false;
		}

		if(IsCanDrag())
		{
			if(_isDrag)
			{
				var mousePos = RecalculateMousePosition();			
                // Previous minus current, so moving the pointer down gives a positive delta and
                // the map follows the pointer down.
                _deltaMousePosition = _prevMousePosition - mousePos;
				_prevMousePosition = mousePos;				
				_deltaChange += _deltaMousePosition * Time.deltaTime;
				var finalScrollVector = new Vector3(0,_deltaMousePosition.y,0) * _scrollFactor;
				// Each direction checks only the limit it moves toward: a positive delta lowers y
				// and clamps to GetMaxHeight, and a negative one raises y and clamps to zero. Both
				// clamps also reset x to zero.
				if (_deltaMousePosition.y > 0)
				{					
					if (MainTransform.localPosition.y - finalScrollVector.y > GetMaxHeight())
					{
						MainTransform.Translate(-finalScrollVector);
					}
					else
					{
						MainTransform.localPosition = new Vector3(0, GetMaxHeight(), MainTransform.localPosition.z);	
                    }					
				}
                
                if (_deltaMousePosition.y < 0)
                {                                        
					if (MainTransform.localPosition.y - finalScrollVector.y < 0)
                    {
                        MainTransform.Translate(- finalScrollVector);
					}
					else
					{
						MainTransform.localPosition = new Vector3(0, 0, MainTransform.localPosition.z);	
                    }					
                }

				// The accumulator decays every frame while dragging, so only recent motion sets
				// the speed on release.
				_deltaChange = Vector3.Lerp(_deltaChange, Vector3.zero, Time.deltaTime * 10);
			}
			else
			{
				// Momentum is applied until its size falls to 0.1, easing toward zero each frame.
				// While a window or tutorial blocks dragging it is kept, not cleared, and resumes
				// afterwards.
				if(Mathf.Abs(_additionalSpeed)>0.1f)
				{					
					if(_additionalSpeed>0)
					{
						if(MainTransform.localPosition.y - _additionalSpeed > GetMaxHeight())
						{
							MainTransform.localPosition -= new Vector3(0, _additionalSpeed, 0);
						}
	                    else
	                    {
							MainTransform.localPosition = new Vector3(0, GetMaxHeight(), MainTransform.localPosition.z);		
	                    }						
					}
					if(_additionalSpeed<0)
					{
						if(MainTransform.localPosition.y - _additionalSpeed < 0)
						{
							MainTransform.localPosition -= new Vector3(0, _additionalSpeed, 0);
						}
						else
						{
							MainTransform.localPosition = new Vector3(0, 0, MainTransform.localPosition.z);		
						}						
					}
					_additionalSpeed = Mathf.Lerp(_additionalSpeed,0, Time.deltaTime * 2);
				}
			}			
		}		
	}

	/// <summary>
	/// The y value is a 0 to 1 fraction from RecalculateMousePosition.
	/// </summary>
	private bool IsCanStartDrag(Vector3 mousePos)
	{
        if (mousePos.y > 0.1f )
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Dividing pixels by the screen size makes a drag cover the same map distance at any
    /// resolution.
    /// </summary>
    Vector3 RecalculateMousePosition()
    {
        return new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height,0);
    }
	
	private bool IsCanDrag()
	{
		return AppController.GetInstance().WindowsController.GetWindowsCount() == 0 && !_isTutorialMode;
	}
	
	float GetMaxHeight ()
	{
        // Example with a camera height of 1536: with the panel visible, -2239 - 120 + 60 + 1536 =
        // -763, and with it hidden the result is -703.
        var resultSize = -2239 - _lowPanelHeigth + BACKGROUND_OFFSET + tk2dMainCamera.ScreenExtents.height;        
        return resultSize;
	}    
    /// <summary>
    /// Only stored; it takes effect on the next GoToDefaultPosition, and only when no saved map
    /// position exists.
    /// </summary>
    public void ChangePrevPostition(Vector3 lastActiveButtonPostition)
    {
        _lastActiveButtonPostiton = lastActiveButtonPostition;
    }

    /// <summary>
    /// A nonzero saved position is used as is, without clamping. Otherwise the last active button
    /// is brought to mid-screen, y = -button.y + half the screen height, clamped to between
    /// GetMaxHeight and zero; for example, button y 1000 at height 1536 gives -232. If both are
    /// zero the map stays put.
    /// </summary>
    public void GoToDefaultPosition()
	{		
		if(UserDataHolder.PreviousMapPosition!= Vector3.zero)
		{
			MainTransform.localPosition = UserDataHolder.PreviousMapPosition;
		}
		else
		{
			if (_lastActiveButtonPostiton != Vector3.zero)
			{
				var resultposition = new Vector3(0, -_lastActiveButtonPostiton.y + tk2dMainCamera.ScreenExtents.height/2, MainTransform.localPosition.z);
				if (resultposition.y < GetMaxHeight())
				{
					MainTransform.localPosition = new Vector3(0, GetMaxHeight(), MainTransform.localPosition.z);
				}
				else if (resultposition.y < 0)
				{
					MainTransform.localPosition = new Vector3(0, resultposition.y, MainTransform.localPosition.z);
				}
				else
				{
					MainTransform.localPosition = new Vector3(0, 0, MainTransform.localPosition.z);
				}
			}
		}
	}

    /// <summary>
    /// Snaps the map to y zero and blocks dragging until OnTutorialModeEnd.
    /// </summary>
    public void OnTutorialModeStart()
    {
        MainTransform.localPosition = new Vector3(0, 0, MainTransform.localPosition.z);
        _isTutorialMode = true;
    }

    public void OnTutorialModeEnd()
    {
        _isTutorialMode = false;
    }
}
