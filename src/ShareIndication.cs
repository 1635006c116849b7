/*
 * Shows the progress and outcome of a share. StartShare hides the controls and shows progress.
 * OnShareFinished swaps progress for a success or failure icon, which Update blinks by fading its
 * alpha. When the blinking ends, success notifies the receiver and hides its icon, while failure
 * hides its icon and brings the controls back.
 */
using UnityEngine;

public class ShareIndication : MonoBehaviour 
{
	private const int REPEATS = 2;
	/// <summary>
	/// Alpha change per second, so one full fade out or in takes about half a second.
	/// </summary>
	private const float ALPHA_SPEED = 2f;

	public GameObject Controlls;
	public GameObject ProgressGroup;
	public tk2dSprite Success;
	public tk2dSprite Failed;
	public GUILocalizedText CancelText;
	private bool _isSuccessAnimation;
	private bool _isFailedAnimation;
	private bool _addAlpha;
	private int _animationCounter;
	private IShareReciever _reciever;
	public GameObject ControllsCover;

	public void Init(IShareReciever reciever)
	{
		_reciever = reciever;
	}

	public void StartShare()
	{
		Controlls.SetActive(false);

		// Progress is not shown while a result icon is still visible.
		if (!Success.gameObject.activeInHierarchy && !Failed.gameObject.activeInHierarchy)
			ProgressGroup.SetActive(true);

		if (CancelText != null)
			CancelText.UpdateText(null);

	    if (ControllsCover != null) 
			ControllsCover.SetActive(true);
	}

	public void OnShareFinished(bool result)
	{
		if (result)
		{
			Success.gameObject.SetActive(true);
			Success.color = Color.white;
			_animationCounter = 0;
			_isSuccessAnimation = true;
		}
		else
		{
			Failed.gameObject.SetActive(true);
			Failed.color = Color.white;
			_animationCounter = 0;
			_isFailedAnimation = true;
		}
		ProgressGroup.SetActive(false);
	}

	private void Update()
	{
		SuccessAnimation();
		FailedAnimation();
	}

	/// <summary>
	/// Each completed fade-in counts once, and the blink stops when the count reaches REPEATS.
	/// Starting from a fade-out, two out-and-in cycles take about two seconds.
	/// </summary>
	private void SuccessAnimation()
	{
		if (_isSuccessAnimation)
		{
			if (!_addAlpha)
			{
				if (Success.color.a > 0f)
				{
					Success.color -= new Color(0,0,0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_addAlpha = true;
				}
			}
			else if(Success.color.a < 1f)
			{
				Success.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
			}
			else
			{
				_animationCounter++;
				if (_animationCounter == REPEATS)
				{
					_isSuccessAnimation = false;
					OnSuccessAnimationFinished();
				}
				else
				{
					_addAlpha = false;
				}
			}
		}
	}

	private void FailedAnimation()
	{
		if (_isFailedAnimation)
		{
			if (!_addAlpha)
			{
				if (Failed.color.a > 0f)
				{
					Failed.color -= new Color(0,0,0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_addAlpha = true;
				}
			}
			else if(Failed.color.a < 1f)
			{
				Failed.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
			}
			else
			{
				_animationCounter++;
				if (_animationCounter == REPEATS)
				{
					_isFailedAnimation = false;
					OnFailedAnimationFinished();
				}
				else
				{
					_addAlpha = false;
				}
			}
		}
	}

	/// <summary>
	/// The controls stay hidden after a success; only the receiver is told, if one is set.
	/// </summary>
	private void OnSuccessAnimationFinished()
	{
		if(_reciever != null)
			_reciever.OnShareEnds();
		Success.gameObject.SetActive(false);
	}

	private void OnFailedAnimationFinished()
	{
		Failed.gameObject.SetActive(false);
		Controlls.SetActive(true);
	    if (ControllsCover != null)
	    {
	        ControllsCover.SetActive(false);
	    }
	}
}
