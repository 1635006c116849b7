// Engine stand-in (UnityEngine): Coroutine, yield instructions, AsyncOperation and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction
  {
    internal MonoBehaviour _owner;
    internal IEnumerator _routine;
    internal bool _done;
    internal int _kind, _frame; // kind: 0 next frame, 1 game seconds, 2 real seconds, 3 end of frame, 4 coroutine, 5 condition
    internal float _until;
    internal Func<bool> _ready;
    internal readonly List<Coroutine> _waiters = new List<Coroutine>();
  }

  public sealed class WaitForSeconds : YieldInstruction
  {
    internal float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
  }
  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
  }

  /// <summary>An operation done later (scene load, resource load); yieldable until isDone.</summary>
  public class AsyncOperation : YieldInstruction
  {
    /// <summary>
    /// Only isDone is offered here, and it is set by Finish; Unity's AsyncOperation also has
    /// progress, allowSceneActivation, priority and a completed event.
    /// </summary>
    bool _done;
    public bool isDone => _done;
    internal void Finish() => _done = true;
  }

  /// <summary>The scheduler: steps coroutines after Update and at the end of the frame.</summary>
  internal static class Coroutines
  {
    static readonly List<Coroutine> _all = new List<Coroutine>();

    internal static void Clear() => _all.Clear();

    internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
    {
      if (routine == null) return null;
      if (!Object.Alive(mb) || mb._go == null || !mb._go.activeInHierarchy)
      {
        Debug.LogError($"StartCoroutine refused: the object '{mb?.name}' is inactive.");
        return null;
      }
      var c = new Coroutine { _owner = mb, _routine = routine };
      (mb._coroutines ??= new List<Coroutine>()).Add(c);
      _all.Add(c);
      Advance(c);
      return c;
    }

    static bool Runnable(Coroutine c) => Object.Alive(c._owner) && c._owner._go.activeInHierarchy;

    static void Advance(Coroutine c)
    {
      while (!c._done)
      {
        if (!Runnable(c)) { Kill(c); return; }
        bool more;
        try { more = c._routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); Kill(c); return; }
        if (c._done) return;
        if (!more) { Complete(c); return; }
        object y = c._routine.Current;
        c._frame = Time.frameCount;
        c._kind = 0;
        switch (y)
        {
          case WaitForSeconds w: c._kind = 1; c._until = Time.time + w.m_Seconds; return;
          case WaitForEndOfFrame _: c._kind = 3; return;
          case Coroutine ch: if (ch._done) continue; c._kind = 4; ch._waiters.Add(c); return;
          case AsyncOperation op: c._kind = 5; c._ready = () => op.isDone; return;
          case CustomYieldInstruction cy: c._kind = 5; c._ready = () => !cy.keepWaiting; return;
          case IEnumerator e:
            var sub = Start(c._owner, e);
            if (sub == null || sub._done) continue;
            c._kind = 4; sub._waiters.Add(c); return;
          default: return;
        }
      }
    }

    static void Complete(Coroutine c)
    {
      Kill(c);
      foreach (var w in c._waiters.ToArray()) if (!w._done && w._kind == 4) Advance(w);
    }

    internal static void Kill(Coroutine c)
    {
      c._done = true;
      c._owner?._coroutines?.Remove(c);
    }

    internal static void StopAll(MonoBehaviour mb)
    {
      if (mb._coroutines == null) return;
      foreach (var c in mb._coroutines.ToArray()) Kill(c);
    }

    static bool Ready(Coroutine c)
    {
      try { return c._ready(); }
      catch (Exception e) { Debug.LogException(e); Kill(c); return false; }
    }

    /// <summary>Resumes the coroutines whose wait is over (endOfFrame: those waiting for it).</summary>
    internal static void Tick(bool endOfFrame)
    {
      _all.RemoveAll(c => c._done);
      foreach (var c in _all.ToArray())
      {
        if (c._done) continue;
        if (!Runnable(c)) { Kill(c); continue; }
        bool later = Time.frameCount > c._frame;
        bool go = endOfFrame ? c._kind == 3 : c._kind switch
        {
          0 => later,
          1 => later && Time.time >= c._until,
          5 => later && Ready(c),
          _ => false
        };
        if (go) Advance(c);
      }
    }
  }
}
