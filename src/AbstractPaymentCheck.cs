/*
 * Base component for payment verifiers: subclasses check an item, then report the outcome to every
 * subscriber through OnPaymentCheckFinished.
 */
using System;
using UnityEngine;

public abstract class AbstractPaymentCheck : MonoBehaviour
{
	public event Action<IPaymentCheckResult> OnPaymentCheckFinished;
	
	protected void FireOnPaymentCheckFinishedEvent(IPaymentCheckResult result)
	{
		if (OnPaymentCheckFinished != null)
			OnPaymentCheckFinished(result);
	}
	
	public abstract void Init ();
	
	public abstract void CheckPayment (IPaymentCheckItem data, bool validate = true);
}
