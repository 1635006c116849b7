/*
 * Seaweed boss that waits for every play button to finish its reset animation before firing the
 * callback. A reset tells each button to reset and sets the countdown to the number of buttons.
 * Another animation can hold the callback back through AnoterAnimationRequred and release it
 * through AnoterAnimationReady. The callback fires when the countdown reaches zero and that flag
 * is set, whichever happens last.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapSeaweed : BaseSpecialSeasonMapBoss
{
	[SerializeField]
	SpecialSeasonPlayButtonWithAnimation[] _buttons;

	int target;

	private bool _anotherReady = true;

	public override void ResetSpecialSeasonWithAnimation(Action callback)
	{
		base.ResetSpecialSeasonWithAnimation(callback);
		foreach(SpecialSeasonPlayButtonWithAnimation button in _buttons)
		{
			button.ReportReset();
		}

		target = _buttons.Length;
	}


	void OnEnable()
	{
		foreach(SpecialSeasonPlayButtonWithAnimation button in _buttons)
		{
			button.OnAnimationFinished += OnAnimationFinished;
		}
	}


	void OnDisable()
	{
		foreach(SpecialSeasonPlayButtonWithAnimation button in _buttons)
		{
			button.OnAnimationFinished -= OnAnimationFinished;
		}
	}

	/// <summary>
	/// With three buttons, the third finished event brings target from 3 to 0. If the flag is false
	/// at that moment, AnoterAnimationReady fires the callback later.
	/// </summary>
	void OnAnimationFinished(string obj)
	{
		target--;
		if(target == 0 && _anotherReady)
		{
			FireCallback();
		}
	}


    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1.0f);
        FireCallback();
    }


    public override void AnoterAnimationRequred()
    {
        _anotherReady = false;
    }

    public override void AnoterAnimationReady()
    {
        _anotherReady = true;
        if(target == 0)
        {
            FireCallback();
        }
    }
}
