using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoundData
{
	public AudioClip Clip;
	public SoundType Type;
}

public class SoundManager
{
	#region Public methods

	/// <summary>
	/// Must run before any LoadSound call, since LoadSound adds to the dictionary created here;
	/// calling it again drops every loaded clip.
	/// </summary>
	public static void Init(AudioSource source)
	{
		_source = source;

		_sounds = new Dictionary<SoundType, AudioClip>();
	}

	public static void LoadSound(SoundData data)
	{
		// Dictionary.Add throws on a duplicate SoundType, so each type may be loaded only once
		// between Init calls.
		_sounds.Add(data.Type, data.Clip);
	}

	public static void PlaySound(SoundType type)
	{
		// After Clear the source is null, so playback is silently skipped until Init runs again.
		if(_source != null)
		{
			if (UserDataHolder.Options.Sound && _sounds.ContainsKey(type))
			{
				_source.PlayOneShot(_sounds[type]);
			}
		}
	}
	
	/// <summary>
	/// Plays the combo sound randomly select.
	/// </summary>
	public static void PlayComboSound()
	{
		// The int overload of Random.Range excludes the upper bound, so soundIndex is 0 to 3 and each of
		// the four line sounds is equally likely.
		int soundIndex = Random.Range(0,4);
		SoundType type;
		switch(soundIndex)
		{
			case 0:
				type = SoundType.Line1;
				break;
			
			case 1:
				type = SoundType.Line2;
				break;
			
			case 2:
				type = SoundType.Line3;
				break;
			
			case 3:
				type = SoundType.Line4;
				break;
			default:
				type = SoundType.Line1;
				break;
		}
		
		PlaySound(type);
	}

	public static void Clear()
	{
		_source = null;

		if (_sounds != null)
		{
			_sounds.Clear();
		}
	}
	#endregion

	#region Private members

	private static Dictionary<SoundType, AudioClip> _sounds;
	private static AudioSource _source;

	#endregion
}
