/*
 * Adds a Completed state to the base state controller. Setting State also passes the value to the
 * base as a UIElementState. Inactive and Active show the button and hide the completed marker,
 * while Completed does the reverse. Null objects are skipped.
 */
using UnityEngine;

public class UIStateCompleteController : UIStateController
{
	[SerializeField] protected GameObject Button;
	[SerializeField] protected GameObject Completed;

	protected UIElementCompleteState _state;
	public UIElementCompleteState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			// The cast keeps the underlying number. If the base switch has no case for that
			// number, the base only stores it.
			base.State = (UIElementState)value;
			switch (_state)
			{
				case UIElementCompleteState.Inactive:
					if (Button!=null)
					{
						Button.SetActive(true);
					}
					if (Completed!=null)
					{
						Completed.SetActive(false);
					}
					break;
				case UIElementCompleteState.Active:
					if (Button!=null)
					{
						Button.SetActive(true);
					}
					if (Completed!=null)
					{
						Completed.SetActive(false);
					}
					break;
				case UIElementCompleteState.Completed:
					if (Button!=null)
					{
						Button.SetActive(false);
					}
					if (Completed!=null)
					{
						Completed.SetActive(true);
					}
					break;
			}
		}
	}
}
