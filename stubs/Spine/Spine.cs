// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation and its AnimationState, run on the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
  /// <summary>An animation of the skeleton, known by name.</summary>
  public class Animation
  {
    public string name;
  }

  /// <summary>An animation playing on a track.</summary>
  public class TrackEntry
  {
    public Animation animation;
    public bool loop;
    public float time;
    internal bool completed;
  }

  /// <summary>
  /// Tracks of animations. The skeleton's data is not shipped, so every animation lasts a short
  /// fixed time; Complete fires when a non-looping one ends.
  /// </summary>
  public class AnimationState
  {
    public const float AnimationLength = 1f;

    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    public event CompleteDelegate Complete;

    private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
    {
      var entry = new TrackEntry { animation = new Animation { name = animationName }, loop = loop };
      tracks[trackIndex] = entry;
      return entry;
    }

    public TrackEntry GetCurrent(int trackIndex)
    {
      TrackEntry entry;
      return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
    }

    public void Update(float delta)
    {
      foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
      {
        TrackEntry entry = pair.Value;
        entry.time += delta;
        if (!entry.loop && !entry.completed && entry.time >= AnimationLength)
        {
          entry.completed = true;
          if (Complete != null)
          {
            Complete(this, pair.Key, 1);
          }
        }
      }
    }
  }
}

namespace Spine.Unity
{
  /// <summary>A skeleton on the scene; its state advances every frame while it is active.</summary>
  public class SkeletonAnimation : MonoBehaviour
  {
    [System.NonSerialized] private Spine.AnimationState _state;

    public Spine.AnimationState state { get { return _state ?? (_state = new Spine.AnimationState()); } }

    private void Update()
    {
      state.Update(Time.deltaTime);
    }
  }
}
