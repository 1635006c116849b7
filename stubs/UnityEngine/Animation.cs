// Engine stand-in (UnityEngine): Animator, Animation, AnimationClip with events, ParticleSystem — holders of what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class AnimationEvent
  {
    public float time;
    public string functionName;
    public string stringParameter;
  }

  /// <summary>A clip: length and events. Playing it sends each event's function to the object at its time.</summary>
  public class AnimationClip : Object
  {
    public float length;
    public readonly List<AnimationEvent> events = new List<AnimationEvent>();
    public void AddEvent(AnimationEvent e) => events.Add(e);

    /// <summary>Schedules the events on go in game time; skipped once the play is over or go is gone or inactive.</summary>
    internal void Fire(GameObject go, Func<bool> stillPlaying)
    {
      foreach (var e in events)
      {
        var ev = e;
        Engine.After(ev.time, () =>
        {
          if (go && go.activeInHierarchy && stillPlaying())
            go.SendMessage(ev.functionName, ev.stringParameter, SendMessageOptions.DontRequireReceiver);
        });
      }
    }
  }

  /// <summary>Keeps the integers set; a clip added with AddClip(state or trigger, clip) plays on Play/SetTrigger.</summary>
  public class Animator : Behaviour
  {
    readonly Dictionary<string, int> _integers = new Dictionary<string, int>();
    readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
    int _playId;
    /// <summary>Stand-in: the clip that a state name or trigger plays.</summary>
    public void AddClip(string stateOrTrigger, AnimationClip clip) => _clips[stateOrTrigger] = clip;

    public void SetTrigger(string name) => Play(name);
    public void SetInteger(string name, int v) => _integers[name] = v;
    public void Play(string stateName)
    {
      int id = ++_playId;
      if (_clips.TryGetValue(stateName, out var clip)) clip.Fire(gameObject, () => id == _playId && enabled);
    }
  }

  /// <summary>Legacy animation. Its clips are not shipped, so Play finds none and answers false, as for a missing clip.</summary>
  public class Animation : Behaviour
  {
    public bool Play(string animation) => false;
  }

  /// <summary>Keeps its settings; emitted particles are not drawn, so nothing keeps them.</summary>
  public class ParticleSystem : Component
  {
    public struct Particle
    {
      public Vector3 position { get; set; }
      public Vector3 velocity { get; set; }
      public float size { get; set; }
      public Color32 color { get; set; }
      public float lifetime { get; set; }
      public float startLifetime { get; set; }
      public float rotation { get; set; }
    }

    [SerializeField] float m_StartSize = 1, m_StartLifetime = 5, m_StartSpeed = 5, m_StartRotation;
    [SerializeField] Color m_StartColor = Color.white;
    public float startSize { get => m_StartSize; set => m_StartSize = value; }
    public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
    public float startSpeed { get => m_StartSpeed; set => m_StartSpeed = value; }
    public float startRotation { get => m_StartRotation; set => m_StartRotation = value; }
    public Color startColor { get => m_StartColor; set => m_StartColor = value; }
    public void Play() { }
    public void Emit(int count) { }
    public void Emit(Particle particle) { }
  }
}
