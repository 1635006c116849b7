/*
 * Letter chip for the word offer. While closed it shows a sprite for its type; once opened it
 * shows the sprite named by its character. OpenCoroutine flips it open with DOTween, Shake and
 * Scale play named animations, and clicks on closed chips are passed to OnClickAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class MakeWord2016OfferChip : MonoBehaviour
{
	#region fields
	private const float OPENED_CHIP_SCALE = 1.3f;
	private const float SOCIAL_CHIP_SCALE = 1.2f;
	private Dictionary<MakeWord2016OfferChipType, string> _spritesNames =  new Dictionary<MakeWord2016OfferChipType, string>
	{
		{ MakeWord2016OfferChipType.Default, "chip-close up" },
		{ MakeWord2016OfferChipType.Free, "chip-clear" },
		{ MakeWord2016OfferChipType.Fb, "FB" },
		{ MakeWord2016OfferChipType.Ok, "OK" },
		{ MakeWord2016OfferChipType.Vk, "VK" }
	};
	#endregion

	#region serialize fields
	[SerializeField]
	private tk2dSprite _sprite;	
	[SerializeField]
	private Animation _animation;
	#endregion

	#region public fields
	public System.Action<MakeWord2016OfferChip> OnClickAction;
	#endregion

	#region private fields
	private bool _isClosed = true;
	private string _char;
	private MakeWord2016OfferChipType _chipType;
	private bool _inWord;
	#endregion

	#region public properties
	public string Char
	{
		get
		{
			return _char;
		}
		set
		{
			_char = value;
		}
	}

	public MakeWord2016OfferChipType ChipType
	{
		get
		{
			return _chipType;
		}
	}
	#endregion

	#region public methods

	public void Initialize(string @char, bool isClosed, bool inWord, MakeWord2016OfferChipType chipType)
	{
		_char = @char;
		_isClosed = isClosed;
		_chipType = chipType;
		_inWord = inWord;
		UpdateChip();
	}
	
	public IEnumerator OpenCoroutine()
	{
		if (!_isClosed)
		{
			yield break;
		}

		// Flip: the sprite is squeezed to zero width, swapped while edge-on, then widened to 1.3.
		// UpdateChip(false) keeps the current near-zero X scale, so the sprite does not jump
		// before the second tween.
		_sprite.transform.DOScaleX(0f, 0.2f).SetEase(Ease.InCubic);
		yield return new WaitForSeconds(0.2f);
		_isClosed = false;
		UpdateChip(false);
		_sprite.transform.DOScaleX(OPENED_CHIP_SCALE, 0.2f).SetEase(Ease.OutCubic);
		// The wait outlasts the 0.2-second tween by 0.1 seconds, so callers resume after the flip.
		yield return new WaitForSeconds(0.3f);
	}

	public void Shake()
	{
		_animation.Play("ChipShakeAnimation");
	}

	public void Scale()
	{
		_animation.Play("ChipScaleAnimation");
	}
	#endregion

	#region private methods
	private void UpdateChip(bool isUpdateXScale = true)
	{
		string spriteName = _isClosed? _spritesNames[_chipType] : _char;
		_sprite.SetSprite(spriteName);

		if (_isClosed)
		{
			// Closed social-network chips are drawn at 1.2; other closed chips are drawn at 1.
			if (_chipType == MakeWord2016OfferChipType.Vk ||
			    _chipType == MakeWord2016OfferChipType.Fb || 
			    _chipType == MakeWord2016OfferChipType.Ok)
			{
				_sprite.transform.localScale = new Vector3(SOCIAL_CHIP_SCALE,SOCIAL_CHIP_SCALE,1);
			}
			else
			{
				_sprite.transform.localScale = Vector3.one;
			}
		}
		else
		{
			Vector3 vector = Vector3.zero;
			// Open chips are 1.3 unless they sit in the word, where they are 1.
			if (!_inWord)
			{
				vector = new Vector3(isUpdateXScale? OPENED_CHIP_SCALE : _sprite.transform.localScale.x, OPENED_CHIP_SCALE, 1);
			}
			else
			{
				vector = Vector3.one;
			}
			_sprite.transform.localScale = vector;
		}
	}

	private void OnClick()
	{
		if (!_isClosed)
		{
			return;
		}
		OnClickAction (this);
	}
	#endregion
}
