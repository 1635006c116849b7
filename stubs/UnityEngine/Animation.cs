// Engine stand-in (UnityEngine): Animator, Animation, AnimationClip with events, ParticleSystem — holders of what is set.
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
    public bool loop;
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

  /// <summary>Keeps the parameters set; a clip added with AddClip(state or trigger, clip) plays on Play/SetTrigger.</summary>
  public class Animator : Behaviour
  {
    readonly Dictionary<string, object> _params = new Dictionary<string, object>();
    readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
    int _playId;
    public float speed { get; set; } = 1;
    /// <summary>The last state played or trigger set (stand-in).</summary>
    public string CurrentState { get; private set; }
    /// <summary>Stand-in: the clip that a state name or trigger plays.</summary>
    public void AddClip(string stateOrTrigger, AnimationClip clip) => _clips[stateOrTrigger] = clip;

    T Get<T>(string n) => _params.TryGetValue(n, out var v) && v is T t ? t : default;
    public void SetTrigger(string name) { _params[name] = true; Begin(name); }
    public void SetBool(string name, bool v) => _params[name] = v;
    public bool GetBool(string name) => Get<bool>(name);
    public void SetInteger(string name, int v) => _params[name] = v;
    public int GetInteger(string name) => Get<int>(name);
    public void SetFloat(string name, float v) => _params[name] = v;
    public float GetFloat(string name) => Get<float>(name);
    public void Play(string stateName) => Begin(stateName);
    void Begin(string name)
    {
      CurrentState = name;
      int id = ++_playId;
      if (_clips.TryGetValue(name, out var clip)) clip.Fire(gameObject, () => id == _playId && enabled);
    }
  }

  /// <summary>Legacy animation: Play marks a clip as playing for its length (until Stop when it loops) and fires its events.</summary>
  public class Animation : Behaviour
  {
    [SerializeField] AnimationClip m_Clip;
    readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
    string _playing;
    float _started;
    int _playId;
    public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
    public void AddClip(AnimationClip clip, string newName) { _clips[newName] = clip; m_Clip ??= clip; }
    public AnimationClip GetClip(string name) => _clips.TryGetValue(name, out var c) ? c : null;

    public bool isPlaying => IsPlaying(_playing);
    public bool IsPlaying(string name)
    {
      if (name == null || name != _playing) return false;
      var c = GetClip(name);
      if (c != null && !c.loop && Time.time - _started >= c.length) _playing = null;
      return _playing != null;
    }
    public bool Play() => Play(m_Clip?.name);
    public bool Play(string animation)
    {
      if (animation == null) return false;
      _playing = animation; _started = Time.time;
      int id = ++_playId;
      GetClip(animation)?.Fire(gameObject, () => id == _playId);
      return true;
    }
    public void Stop() { _playing = null; _playId++; }
  }

  /// <summary>Keeps its settings, its playing state and the particles emitted (alive for their lifetime).</summary>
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
    readonly List<(Particle p, float at)> _particles = new List<(Particle, float)>();
    bool _playing;
    public float startSize { get => m_StartSize; set => m_StartSize = value; }
    public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
    public float startSpeed { get => m_StartSpeed; set => m_StartSpeed = value; }
    public float startRotation { get => m_StartRotation; set => m_StartRotation = value; }
    public Color startColor { get => m_StartColor; set => m_StartColor = value; }
    public bool isPlaying => _playing;
    public int particleCount { get { _particles.RemoveAll(x => Time.time - x.at >= x.p.lifetime); return _particles.Count; } }
    public void Play() => _playing = true;
    public void Stop() => _playing = false;
    public void Clear() => _particles.Clear();
    public void Emit(int count)
    {
      for (int i = 0; i < count; i++)
        Emit(new Particle { position = transform.position, size = m_StartSize, color = m_StartColor, lifetime = m_StartLifetime, startLifetime = m_StartLifetime });
    }
    public void Emit(Particle particle) => _particles.Add((particle, Time.time));
  }
}
