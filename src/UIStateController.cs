/*
 * Gives a UI element an active or inactive look by changing alpha only, never RGB. Inactive
 * disables the click handler, sets sprite and sliced-sprite alpha to 0.3, sets text alpha to
 * _activeTextAlphaColor and makes the text effect transparent. Active enables the handler and sets
 * every alpha back to 1. A null handler, null list entries and a null text controller are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStateController : MonoBehaviour {
	[SerializeField] protected tk2dUIItem ClickHandler;
	[SerializeField] protected List<tk2dSprite> Sprites;
	[SerializeField] protected List<tk2dSlicedSprite> SlicedSprites;
	[SerializeField] protected TextMeshController TextController;
	
	
	protected UIElementState _elementState;
	public UIElementState State
	{
		get
		{
			return _elementState;
		}
		set
		{
			_elementState = value;
			switch (_elementState)
			{
				case UIElementState.Inactive:
					if (ClickHandler!=null)
					{
						ClickHandler.enabled = false;
					}
					foreach(tk2dSprite sprite in Sprites)
					{
						if (sprite != null)
						{
							sprite.color = SetInactive(sprite.color);
						}
					}
					foreach(tk2dSlicedSprite SlicedSprite in SlicedSprites)
					{
						if (SlicedSprite != null)
						{
							SlicedSprite.color = SetInactive(SlicedSprite.color);
						}
					}
					if(TextController != null)
					{
						// The inactive text alpha comes from _activeTextAlphaColor, which defaults
						// to 0.5.
						TextController.TextMesh.color = SetAlfa(TextController.TextMesh.color, _activeTextAlphaColor);
						TextController.EffectColor = SetAlfa(TextController.EffectColor, 0);
						// The effect color set above takes effect once it is pushed to the text
						// here.
						TextController.RefreshEffectColor();
					}
					break;
				case UIElementState.Active:
					if (ClickHandler!=null)
					{
						ClickHandler.enabled = true;
					}
					foreach(tk2dSprite sprite in Sprites)
					{
						if (sprite != null)
						{
							sprite.color = SetActive(sprite.color);
						}
					}
					foreach(tk2dSlicedSprite SlicedSprite in SlicedSprites)
					{
						if (SlicedSprite != null)
						{
							SlicedSprite.color = SetActive(SlicedSprite.color);
						}
					}
					if(TextController != null)
					{
						TextController.TextMesh.color = SetActive(TextController.TextMesh.color);
						TextController.EffectColor = SetActive(TextController.EffectColor);
						TextController.RefreshEffectColor();
					}
					break;
			}
		}
	}

	[SerializeField]
	protected float _activeTextAlphaColor = 0.5f;

	public static Color SetInactive(Color clr)
	{
		return SetAlfa(clr, 0.3f);
	}
	public static Color SetActive(Color clr)
	{
		return SetAlfa(clr, 1);
	}
	/// <summary>
	/// Color is a struct, so this changes a copy and the caller must assign the result back.
	/// </summary>
	public static Color SetAlfa(Color clr, float a)
	{
		clr.a = a;
		return clr;
	}
}
