// Stand-in for 2D Toolkit (tk2d) sprite animation: tk2dSpriteAnimator and tk2dSpriteAnimationClip, run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named clip; frames at fps give its length, and a clip with no frames known lasts a short fixed time.</summary>
public class tk2dSpriteAnimationClip
{
  public const float UnknownLength = 0.5f;

  public string name = "";
  public float fps = 30;
  public int frameCount;

  public float Length { get { return frameCount > 0 && fps > 0 ? frameCount / fps : UnknownLength; } }
}

/// <summary>Plays clips by name; AnimationCompleted fires once a clip has run its length.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
  public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

  /// <summary>Clips known by name; a name played for the first time gets a clip of unknown length.</summary>
  [NonSerialized] public Dictionary<string, tk2dSpriteAnimationClip> Clips = new Dictionary<string, tk2dSpriteAnimationClip>();

  private tk2dSpriteAnimationClip _clip;
  private float _time;

  public tk2dSpriteAnimationClip CurrentClip { get { return _clip; } }
  public bool Playing { get; private set; }
  public bool Paused { get; private set; }

  public void Play(string name)
  {
    if (Clips == null)
    {
      Clips = new Dictionary<string, tk2dSpriteAnimationClip>();
    }
    tk2dSpriteAnimationClip clip;
    if (!Clips.TryGetValue(name, out clip))
    {
      clip = new tk2dSpriteAnimationClip { name = name };
      Clips[name] = clip;
    }
    _clip = clip;
    _time = 0;
    Playing = true;
    Paused = false;
  }

  public bool IsPlaying(string name)
  {
    return Playing && _clip != null && _clip.name == name;
  }

  public void Stop()
  {
    Playing = false;
  }

  public void Pause()
  {
    Paused = true;
  }

  public void Resume()
  {
    Paused = false;
  }

  private void Update()
  {
    if (!Playing || Paused)
    {
      return;
    }
    _time += Time.deltaTime;
    if (_time >= _clip.Length)
    {
      Playing = false;
      if (AnimationCompleted != null)
      {
        AnimationCompleted(this, _clip);
      }
    }
  }
}
