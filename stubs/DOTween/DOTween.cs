// Stand-in for DOTween (DG.Tweening): tweens, eases and OnComplete, run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
  /// <summary>
  /// Only seven eases exist in this stub, unlike DOTween, whose Ease enum also has the sine, expo,
  /// circ, elastic, back and bounce families.
  /// </summary>
  public enum Ease { Linear, OutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart }

  public delegate void TweenCallback();
  public delegate T DOGetter<out T>();
  public delegate void DOSetter<in T>(T value);

  /// <summary>
  /// A running tween. Start values are read on its first frame; at the end the exact end value is
  /// set and OnComplete fires. A tween whose target object is destroyed ends without OnComplete.
  /// </summary>
  public class Tween
  {
    internal float duration, elapsed;
    internal Ease ease = Ease.OutQuad;
    internal TweenCallback onComplete;
    internal Func<Action<float>> setup;
    internal Object target;
    private Action<float> apply;

    /// <summary>One frame; true when the tween is over.</summary>
    internal bool Step(float dt)
    {
      if (!ReferenceEquals(target, null) && target == null)
      {
        return true;
      }
      try
      {
        if (apply == null)
        {
          apply = setup();
        }
        elapsed += dt;
        float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
        apply(t >= 1 ? 1 : Evaluate(ease, t));
      }
      catch (Exception e)
      {
        Debug.LogWarning("DOTween: tween stopped: " + e.Message);
        return true;
      }
      if (elapsed >= duration)
      {
        if (onComplete != null)
        {
          onComplete();
        }
        return true;
      }
      return false;
    }

    internal static float Evaluate(Ease ease, float t)
    {
      switch (ease)
      {
        case Ease.Linear: return t;
        case Ease.InCubic: return t * t * t;
        case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
        case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
        case Ease.InQuart: return t * t * t * t;
        case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
        default: return 1 - (1 - t) * (1 - t);
      }
    }

    internal static float Lerp(float a, float b, float e) { return e >= 1 ? b : a + (b - a) * e; }
    internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return e >= 1 ? b : a + (b - a) * e; }
  }

  /// <summary>
  /// Empty in this stub, unlike DOTween's Tweener, which adds methods such as ChangeStartValue and
  /// ChangeEndValue.
  /// </summary>
  public class Tweener : Tween
  {
  }

  /// <summary>Makes tweens; they run every frame on a hidden object kept across scenes, made on demand.</summary>
  public static class DOTween
  {
    internal static readonly List<Tween> tweens = new List<Tween>();
    private static DOTweenComponent runner;

    static DOTween()
    {
      Engine.Resetting += tweens.Clear;
    }

    internal static Tweener Add(Object target, float duration, Func<Action<float>> setup)
    {
      if (runner == null)
      {
        var go = new GameObject("[DOTween]");
        Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<DOTweenComponent>();
      }
      var tween = new Tweener { target = target, duration = duration, setup = setup };
      tweens.Add(tween);
      return tween;
    }

    /// <summary>The tween ends with the script whose method the setter is.</summary>
    public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
    {
      return Add(setter.Target as Object, duration, () =>
      {
        float from = getter().a;
        return e => { Color c = getter(); c.a = Tween.Lerp(from, endValue, e); setter(c); };
      });
    }
  }

  /// <summary>The frame hook of DOTween.</summary>
  public class DOTweenComponent : MonoBehaviour
  {
    private void Update()
    {
      foreach (Tween tween in DOTween.tweens.ToArray())
      {
        if (tween.Step(Time.deltaTime))
        {
          DOTween.tweens.Remove(tween);
        }
      }
    }
  }

  /// <summary>
  /// Only SetEase and OnComplete exist here, unlike DOTween, whose TweenSettingsExtensions also has
  /// SetDelay, SetLoops, SetUpdate and many more.
  /// </summary>
  public static class TweenSettingsExtensions
  {
    public static T SetEase<T>(this T t, Ease ease) where T : Tween
    {
      t.ease = ease;
      return t;
    }

    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
    {
      t.onComplete = action;
      return t;
    }
  }

  /// <summary>
  /// Only four Transform shortcuts exist here, unlike DOTween, which also has DORotate,
  /// DOLocalMove, DOMoveX and many others.
  /// </summary>
  public static class ShortcutExtensions
  {
    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
    {
      return DOTween.Add(target, duration, () =>
      {
        Vector3 from = target.position;
        return e => target.position = Tween.Lerp(from, endValue, e);
      });
    }

    public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
    {
      return DOTween.Add(target, duration, () =>
      {
        float from = target.localPosition.y;
        return e => { Vector3 p = target.localPosition; p.y = Tween.Lerp(from, endValue, e); target.localPosition = p; };
      });
    }

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
    {
      return DOTween.Add(target, duration, () =>
      {
        Vector3 from = target.localScale;
        return e => target.localScale = Tween.Lerp(from, endValue, e);
      });
    }

    public static Tweener DOScaleX(this Transform target, float endValue, float duration)
    {
      return DOTween.Add(target, duration, () =>
      {
        float from = target.localScale.x;
        return e => { Vector3 s = target.localScale; s.x = Tween.Lerp(from, endValue, e); target.localScale = s; };
      });
    }
  }
}
