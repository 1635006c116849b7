// Engine stand-in (UnityEngine): AudioSource, AudioClip, AudioListener — holders of what is set; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
  public class AudioClip : Object
  {
    public float length { get; set; }
  }

  /// <summary>Play sets isPlaying (until Stop, or the clip's length for a clip that does not loop); PlayOneShot is recorded.</summary>
  public class AudioSource : Behaviour
  {
    [SerializeField] AudioClip m_Clip;
    [SerializeField] float m_Volume = 1, m_Pitch = 1;
    [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
    bool _playing, _paused;
    float _started;
    public AudioClip clip { get => m_Clip; set => m_Clip = value; }
    public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
    public float pitch { get => m_Pitch; set => m_Pitch = value; }
    public bool loop { get => m_Loop; set => m_Loop = value; }
    public bool mute { get => m_Mute; set => m_Mute = value; }
    public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
    public float time { get => _playing ? Time.time - _started : 0; set => _started = Time.time - value; }
    /// <summary>Clips given to PlayOneShot, in order (stand-in).</summary>
    public readonly List<AudioClip> OneShots = new List<AudioClip>();

    public bool isPlaying
    {
      get
      {
        if (_playing && !m_Loop && m_Clip != null && m_Clip.length > 0 && Time.time - _started >= m_Clip.length) _playing = false;
        return _playing && !_paused;
      }
    }
    public void Play() { _playing = true; _paused = false; _started = Time.time; }
    public void Stop() { _playing = false; _paused = false; }
    public void Pause() => _paused = true;
    public void UnPause() => _paused = false;
    public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
    public void PlayOneShot(AudioClip clip, float volumeScale) => OneShots.Add(clip);
  }
}
