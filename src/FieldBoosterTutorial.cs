/*
 * Extends the field tutorial so that on the step numbered _boosterStepIndex, the booster button's
 * z is set to that step's root z minus _buttonZOffset; for example, root z 5 with offset 21 gives
 * -16. The old position is saved and restored on any later step or when the tutorial ends.
 */
using UnityEngine;

public class FieldBoosterTutorial : FieldTutorial 
{
	[SerializeField]
	private Transform _boosterButtonTransform;
	[SerializeField]
	private int _boosterStepIndex;
	[SerializeField]
	private float _buttonZOffset = 21;

	private Vector3 _defaultBoosterPosition;

	private bool _boosterStepShowed;
	
	protected override void RefreshCurrentStep(ShowTutorialResult result)
	{
		if (_currentStep == _boosterStepIndex)
		{
			_defaultBoosterPosition = _boosterButtonTransform.localPosition;
			_boosterButtonTransform.localPosition = new Vector3()
			{
				x = _boosterButtonTransform.localPosition.x,
				y = _boosterButtonTransform.localPosition.y,
				z = Steps[_currentStep].Root.transform.localPosition.z - _buttonZOffset
			};

			_boosterStepShowed = true;
		}
		else
		if (_boosterStepShowed)
		{
			ResetBoosterPosition();
		}
		base.RefreshCurrentStep(result);
	}
	
	protected override void EndTutorial(tk2dUIItem obj = null)
	{
		base.EndTutorial(obj);
		
		if (_boosterStepShowed)
		{
			ResetBoosterPosition();
		}
	}

	void ResetBoosterPosition()
	{
		_boosterStepShowed = false;
		_boosterButtonTransform.localPosition = _defaultBoosterPosition;
	}
}
