using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MobileTrackerSimpleJSON;
using UnityEngine;

namespace MobileEventTracker
{
  /// <summary>
  /// Queues tracker events in the EventStorage and posts them in batches of up to MaxPackageSize
  /// to the configured PacketUrl. A batch leaves the storage only once the server has taken it;
  /// events sent meanwhile wait in memory and are stored after the post.
  /// </summary>
  public class PackageSender : MonoBehaviour, IConfigurable
  {
    public Configuration Configuration { get; set; }

    private readonly List<JSONNode> _waiting = new List<JSONNode>();
    private bool _isSending;

    private EventStorage Storage
    {
      get { return EventTracker.Instance.EventStorage; }
    }

    /// <summary>
    /// With the auto session counter on, an event that comes more than SessionDuration seconds
    /// after the previous one starts a new session.
    /// </summary>
    public void Send(JSONNode node)
    {
      if (Configuration != null && Configuration.IsAutoSessionCounter
          && (DateTime.UtcNow - Configuration.LastEventTime).TotalSeconds > Configuration.SessionDuration)
      {
        CachedPlayerPrefs.SetInt("mtSessionId", Configuration.SessionCount + 1);
      }

      if (_isSending)
      {
        _waiting.Add(node);
      }
      else
      {
        Storage.Add(node);
      }
    }

    /// <summary>
    /// Starts posting the oldest stored batch, unless a post is running or nothing is stored.
    /// </summary>
    public void SendPackage()
    {
      if (!_isSending && Configuration != null)
      {
        List<JSONNode> events = Storage.Get().ToList();
        if (events.Count > 0)
        {
          StartCoroutine(Post(events));
        }
      }
    }

    private IEnumerator Post(List<JSONNode> events)
    {
      _isSending = true;

      WWWForm form = new WWWForm();
      form.AddField("app", Configuration.AppName);
      form.AddField("version", Configuration.ModuleVersion);
      form.AddField("session", Configuration.SessionCount.ToString());
      form.AddField("events", "[" + string.Join(",", events.Select(e => e.ToString()).ToArray()) + "]");

      WWW www = new WWW(Configuration.PacketUrl, form);
      yield return www;

      if (string.IsNullOrEmpty(www.error))
      {
        this.Log(string.Format("Package of {0} events sent", events.Count));
        Storage.Delete();
      }
      else
      {
        this.Error("Package not sent: " + www.error);
      }

      _isSending = false;
      foreach (JSONNode node in _waiting)
      {
        Storage.Add(node);
      }
      _waiting.Clear();
    }
  }
}
