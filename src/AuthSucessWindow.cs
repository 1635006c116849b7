/*
 * Shows the login success message in the current language's font, and shows the first-login group
 * only when Init is told this was the first login.
 */
using UnityEngine;

public class AuthSucessWindow : BaseInfoWindow 
{
	public TextMeshController Message;

	public GameObject FirstAuthGroup;
	
	public void Init(bool isFirstAuth)
	{
		Message.Text = LangManager.GetText(LangElement.AuthSuccessMessage);
		
		Message.ChangeFont(LangManager.GetCurrentFont());
		Message.Commit();
		
		FirstAuthGroup.SetActive(isFirstAuth);
	}
}
