/*
 * Shows itself on Activate. It calls the callback and hides once a 2-second timer period has
 * passed and ReportFieldMixed has been called; a mix report that comes later finishes at once.
 */
using UnityEngine;

public class Tornado : MonoBehaviour {

	const float TIME = 2;

	float _timer;

	bool _isFieldMixed;
	bool _isRotationDone;

	System.Action _callback;

	public void Activate(System.Action callback)
	{
		gameObject.SetActive(true);
		_isFieldMixed = false;
		_callback = callback;

		_isRotationDone = false;
	}

	public void ReportFieldMixed()
	{
		_isFieldMixed = true;
		Finish();
	}

	void Update () 
	{
		if (_timer < TIME)
		{	
			_timer += Time.deltaTime;
		}
		else
		{
			_isRotationDone = true;
			Finish();

			_timer = 0;
		}
	}

	void Finish()
	{
		if (_isFieldMixed && _isRotationDone)
		{
			_callback();
			gameObject.SetActive(false);
		}
	}
}
