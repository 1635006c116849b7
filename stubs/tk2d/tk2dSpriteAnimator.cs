// Stand-in for 2D Toolkit (tk2d) sprite animation: tk2dSpriteAnimator and tk2dSpriteAnimationClip, run on the frame loop.
using System;
using UnityEngine;

/// <summary>A named clip. Its frames are not shipped, so every clip lasts a short fixed time.</summary>
public class tk2dSpriteAnimationClip
{
  public const float Length = 0.5f;

  public string name = "";
}

/// <summary>Plays clips by name; AnimationCompleted fires once a clip has run its length.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
  public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

  private tk2dSpriteAnimationClip _clip;
  private float _time;
  private bool _playing, _paused;

  public void Play(string name)
  {
    _clip = new tk2dSpriteAnimationClip { name = name };
    _time = 0;
    _playing = true;
    _paused = false;
  }

  public bool IsPlaying(string name)
  {
    return _playing && _clip.name == name;
  }

  public void Stop()
  {
    _playing = false;
  }

  public void Pause()
  {
    _paused = true;
  }

  public void Resume()
  {
    _paused = false;
  }

  private void Update()
  {
    if (!_playing || _paused)
    {
      return;
    }
    _time += Time.deltaTime;
    if (_time >= tk2dSpriteAnimationClip.Length)
    {
      _playing = false;
      if (AnimationCompleted != null)
      {
        AnimationCompleted(this, _clip);
      }
    }
  }
}
