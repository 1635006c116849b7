/*
 * Fills a help message with a device identifier and the app's bundle version, and sends a support
 * email from a button. When there is no connection, it shows an info window instead.
 */
using System;
using UnityEngine;

public class ServiceGroup : MonoBehaviour {
	[SerializeField]
	private tk2dUIItem _sendMailButton;
	[SerializeField]
	private TextMeshController _message;

	// Use this for initialization
	void Start () {
		string text = string.Empty;
		_message.ChangeFont(LangManager.GetCurrentFont());

		// Android uses the analytics bridge's Android id. Other platforms use Unity's
		// deviceUniqueIdentifier. Both are formatted into the same localized template.
		if(Application.platform == RuntimePlatform.Android) {
			text = String.Format(LangManager.GetText(LangElement.HelpWindowMessage3), AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID(), AppController.GetInstance().AnalyticsSender.bundle_version);
		} else {
			text = String.Format(LangManager.GetText(LangElement.HelpWindowMessage3), SystemInfo.deviceUniqueIdentifier, AppController.GetInstance().AnalyticsSender.bundle_version);
		}
		_message.Text = text;
		_message.Commit();
	}

	private void OnEnable() {
		_sendMailButton.OnClickUIItem += OnSendButtonPressed;
	}

	private void OnDisable() {
		_sendMailButton.OnClickUIItem -= OnSendButtonPressed;
	}

	private void OnSendButtonPressed (tk2dUIItem obj) {
		// Reachability only reports whether a network route exists, not that a send will succeed.
		// Offline, the user sees the no-internet window instead of the mail composer.
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			string subject, body;
			// Russian gets Russian wording. Every other language falls back to English.
			switch(LangManager.GetCurrentLanguage()) {
			case LangType.RU:
				subject = "Опишите вашу проблему: ";
				body = "Mermaid - Техническая поддержка";
				break;
			default:
				subject = "Describe your problem: ";
				body = "Mermaid - Technical support";
				break;
			}
			EmailHelper.SendEmail(body, subject);
		} else {
			InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow<InfoWindow>(WindowType.Info);
			window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
		}
	}
}
