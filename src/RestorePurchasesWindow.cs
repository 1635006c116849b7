/*
 * Runs a purchase restore and shows a busy indicator until the payment controller reports the
 * inventory query. Success swaps the indicator for a success object, and failure closes the
 * window. OnEnable subscribes before Start issues the restore, because Unity enables an object
 * before its Start runs, so the result cannot be missed. Adding windows in the background is
 * enabled while the restore runs and switched off again in CloseWithEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestorePurchasesWindow : WindowWithClose
{
	[SerializeField]
	private GameObject _successGameObject;

	[SerializeField]
	private GameObject _indicator;

	private PaymentController _paymentController;

	private void Start()
	{
		FindPaymentController();
		_paymentController.RestorePurchases();
		_successGameObject.SetActive(false);
		_indicator.SetActive(true);
		// Enabled here and disabled again in CloseWithEvent, so the two calls must stay paired.
		_windowsController.EnableAddWindowsInBackground(true);
		if (Application.isEditor)
		{
			// In the editor, Test opens three single-coin reward windows one second apart and then
			// reports success itself.
			StartCoroutine(Test());
		}
	}

	private void FindPaymentController()
	{
		if (_paymentController == null)
		{
			_paymentController = AppController.GetInstance().PaymentController;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		FindPaymentController();
		_paymentController.OnQueryInventorySucceded += OnQueryInventorySucceded;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_paymentController.OnQueryInventorySucceded -= OnQueryInventorySucceded;
	}

	private void OnQueryInventorySucceded(bool success)
	{
		// A failed query closes the window through CloseWithEvent, which also turns background
		// windows back off.
		if (!success)
		{
			CloseWithEvent();
			return;
		}
		_indicator.SetActive(false);
		_successGameObject.SetActive(true);
	}

	private IEnumerator Test()
	{
		yield return new WaitForSeconds(1f);
		RewardWindow window = _windowsController.ShowWindow<RewardWindow>(WindowType.Reward);
		List<RewardNodeItem> list = new List<RewardNodeItem>();
		list.Add(new RewardNodeItem
		{
			Type = RewardType.Coins,
			Quantity = 10
		});
		window.Initialze(list);
		yield return new WaitForSeconds(1f);
		RewardWindow window2 = _windowsController.ShowWindow<RewardWindow>(WindowType.Reward);
		list = new List<RewardNodeItem>();
		list.Add(new RewardNodeItem
		{
			Type = RewardType.Coins,
			Quantity = 10
		});
		window2.Initialze(list);
		yield return new WaitForSeconds(1f);
		RewardWindow window3 = _windowsController.ShowWindow<RewardWindow>(WindowType.Reward);
		list = new List<RewardNodeItem>();
		list.Add(new RewardNodeItem
		{
			Type = RewardType.Coins,
			Quantity = 10
		});
		window3.Initialze(list);
		OnQueryInventorySucceded(true);
	}

	protected override void CloseWithEvent()
	{
		base.CloseWithEvent();
		_windowsController.EnableAddWindowsInBackground(false);
	}
}
