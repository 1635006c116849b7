// Engine stand-in (UnityEngine): AudioSource, AudioClip — nothing is heard.
namespace UnityEngine
{
  public class AudioClip : Object
  {
  }

  /// <summary>Play sets isPlaying until Stop.</summary>
  public class AudioSource : Behaviour
  {
    bool _playing;
    public bool isPlaying => _playing;
    public void Play() => _playing = true;
    public void Stop() => _playing = false;
    public void PlayOneShot(AudioClip clip) { }
  }
}
