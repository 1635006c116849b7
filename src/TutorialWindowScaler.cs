/*
 * Stretches a tutorial window's background and a second sprite to fit its text, once per
 * component, on Start or OnEnable, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialWindowScaler : MonoBehaviour 
{
	public bool ScaleByText = true;
	public bool DontScaleDown = true;
	
	public bool ManualAsLowerLimit;
	
	public float ManualScale = 1f;

    public Transform BGsprite;
    public Transform MMsprite;
	
    public TextMesh TutorialText;
	
	float coeff = 2600f;
	
	bool _isScaleFinished;
	
	void Start()
	{
		ApplyScale();
	}
	
	void OnEnable()
	{
		ApplyScale();
	}
	
	/// <summary>
	/// Scale is fontSize × characterSize / 2600 × line count; for size 52, character size 10 and 5
	/// lines that is 520 / 2600 × 5 = 1. The two lower limits apply next, and the flag stops later
	/// enables from scaling again.
	/// </summary>
	void ApplyScale()
	{
		if(!_isScaleFinished)
		{
            float scale = 1;
            if (this.ScaleByText && this.TutorialText != null)
                scale = TutorialText.fontSize * TutorialText.characterSize / coeff * TutorialText.text.Split('\n').Length;
            else
                scale = ManualScale;
					
			if (DontScaleDown && scale < 1) 
				scale = 1;

			if (ManualAsLowerLimit && scale < ManualScale)
				scale = ManualScale;

			if (BGsprite != null)
				BGsprite.localScale = new Vector3(BGsprite.localScale.x, scale, 1);

			if (MMsprite != null)
				MMsprite.localScale = new Vector3(scale, 1, 1);
			
			_isScaleFinished = true;
        }
    }
}
