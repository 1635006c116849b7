using UnityEngine;


/// <summary>
/// The opened sprite and the particle emitter always switch together.
/// </summary>
public class ChestController : MonoBehaviour {
	public tk2dSprite MainSprite;
	public GameObject Emmiter;

	
	public void ChangeChestState(bool isActive)
	{
		if (isActive)
		{
			MainSprite.SetSprite("chest_opened");
		}
		else
		{
			MainSprite.SetSprite("chest_closed");
		}
		Emmiter.SetActive(isActive);
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
