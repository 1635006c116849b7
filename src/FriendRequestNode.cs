/*
 * A selectable friend row: Init shows the profile name fitted to the row's width, Selected mirrors
 * the checkbox, and a checkbox click raises OnTogglePressed with the checkbox state.
 */
using UnityEngine;

public class FriendRequestNode : MonoBehaviour {
	private const int MAX_CHARS = 17;

	public event System.Action<FriendRequestNode, bool> OnTogglePressed;

	[SerializeField]
	tk2dUIToggleControl checkbox;

	[SerializeField]
	TextMesh nameTextMesh;

	[SerializeField]
	int maxTextLength;

	public bool Selected {
		get {
			return checkbox.IsOn;
		}

		set {
			checkbox.IsOn = value;
		}
	}

	public SocialProfile CurrentProfile { get; private set; }

	void Start () {
	}

	/// <summary>
	/// The name reaches the mesh only through WidthText, which writes each candidate before
	/// measuring it. A name that is too wide is first cut to 17 characters, then loses two
	/// characters per pass until it fits with "..." appended, and that last candidate stays
	/// displayed.
	/// </summary>
	public void Init(SocialProfile socialProfile) {
		CurrentProfile = socialProfile;

		var userName = socialProfile.Name;
		if (WidthText(userName) > maxTextLength) {
			if (userName.Length > MAX_CHARS) {
				userName = userName.Substring(0, MAX_CHARS);
			}
			
			while (WidthText(userName + "...") > maxTextLength) {
				userName = userName.Substring(0, userName.Length - 2);
			}
		}
	}

	float WidthText (string text) {
		nameTextMesh.text = text;
		return nameTextMesh.GetComponent<Renderer>().bounds.size.x;
	}

	void OnEnable() {
		checkbox.uiItem.OnClickUIItem += Checkbox_OnToggle;
	}

	void OnDisable() {
		checkbox.uiItem.OnClickUIItem -= Checkbox_OnToggle;
	}

	void Checkbox_OnToggle (tk2dUIItem obj) {
		if (OnTogglePressed != null) {
			OnTogglePressed(this, checkbox.IsOn);
		}
	}
}
