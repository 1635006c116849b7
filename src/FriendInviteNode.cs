/*
 * One row of a friend invite list: Load writes a profile's names and the localized invite label,
 * remembers the profile id and asks the shared avatar loader for the picture. The loader reports
 * every avatar to every listener, so the handler keeps only results whose id matches this row.
 * SetActive switches the action button between usable and greyed out.
 */
using UnityEngine;

public class FriendInviteNode : MonoBehaviour {
	public tk2dUIItem ActionButton;

	public GameObject PersonPicture;
	public GameObject DefaultPicture;
	public TextMeshController FirstName;
	public TextMeshController LastName;
	public TextMeshController InviteButtonText;

	//current person in node
	string _id;

	bool _isActive = true;

	public void Load(SocialProfile profile) {
		Debug.Log("[FriendInviteNode] -> Load: check!");
		FirstName.Text = profile.FirstName;
		RefreshTextMesh(FirstName.TextMesh);
		FirstName.Commit();
		
		LastName.Text = profile.LastName;
		RefreshTextMesh(LastName.TextMesh);
		LastName.Commit();

		if (InviteButtonText != null) {
			InviteButtonText.Text = LangManager.GetText(LangElement.ButtonLabelInvite);
			RefreshTextMesh(InviteButtonText.TextMesh);
			InviteButtonText.Commit();
		}
		
		_id = profile.Uid;
		AppController.GetInstance().AvatarLoader.
					LoadAvatar(new LoadAvatarData(profile, false));
	}

	/// <summary>
	/// Swaps in the current language font and its mask material only when the mesh still uses
	/// another font, so repeated loads do not reassign materials.
	/// </summary>
	void RefreshTextMesh(TextMesh textMesh) {
		if (textMesh.font != LangManager.GetCurrentFont()) {
			textMesh.font = LangManager.GetCurrentFont();
			textMesh.GetComponent<Renderer>().material = LangManager.LocalizedFontMaskMaterial;
		}
	}

	void OnEnable() {
		AppController.GetInstance().AvatarLoader.OnAvatarLoaded += AvatarLoader_OnAvatarLoaded;
	}

	void OnDisable() {
		AppController.GetInstance().AvatarLoader.OnAvatarLoaded -= AvatarLoader_OnAvatarLoaded;
	}

	/// <summary>
	/// The handler is subscribed only while the row is enabled, so an avatar that finishes loading
	/// while it is disabled is never shown. A null texture keeps the default picture.
	/// </summary>
	void AvatarLoader_OnAvatarLoaded (LoadedAvatarData obj) {
		if (obj.Texture != null && _id == obj.Id) {
			PersonPicture.SetActive(true);
			DefaultPicture.SetActive(false);
			PersonPicture.GetComponent<Renderer>().material.mainTexture = obj.Texture; 
		}
	}

	public void SetActive (bool isActive) {
		_isActive = isActive;
		ActionButton.GetComponent<BoxCollider>().enabled = isActive;

		if (!isActive) {
			ActionButton.GetComponentInChildren<tk2dSprite>().SetSprite("Grey_long");
			ActionButton.GetComponentInChildren<TextMeshController>().EffectColor = new Color(0.5f,0.5f,0.5f);
			ActionButton.GetComponentInChildren<TextMeshController>().RefreshEffect();
		} else {
			ActionButton.GetComponentInChildren<tk2dSprite>().SetSprite("Friend_button");
		}
	}

	public bool IsActive () {
		return _isActive;
	}

	public string GetId () {
		return _id;
	}
}
