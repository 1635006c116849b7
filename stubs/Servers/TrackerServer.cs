// Stands in for the analytics tracker um2.tracker.example (EventTracker, PackageSender).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Accepts the event batches that PackageSender posts to /packet (form fields app, version,
  /// session and events, a JSON array) and single events posted to /in, and keeps them.
  /// </summary>
  public class TrackerServer : HttpStandIn
  {
    public class Batch
    {
      public string Path;
      public List<JObject> Events;
    }

    private readonly List<Batch> _batches = new List<Batch>();

    /// <summary>The batches taken, oldest first.</summary>
    public List<Batch> Batches { get { lock (this) return new List<Batch>(_batches); } }

    /// <summary>Every event taken, oldest first.</summary>
    public List<JObject> Events { get { lock (this) return _batches.SelectMany(b => b.Events).ToList(); } }

    public override void Reset()
    {
      base.Reset();
      lock (this) _batches.Clear();
    }

    protected override HttpAnswer Answer(HttpCall call)
    {
      if (call.Method != "POST" || (call.Path != "/packet" && call.Path != "/in")) return HttpAnswer.Error(404, "not found");
      var form = call.Form();
      JToken events;
      try { events = JToken.Parse(form["events"] ?? form["event"] ?? call.Text); }
      catch (Exception) { return HttpAnswer.Error(400, "events wanted"); }
      if (events is JObject one) events = new JArray(one);
      if (!(events is JArray list) || list.Any(e => !(e is JObject))) return HttpAnswer.Error(400, "events must be JSON objects");
      _batches.Add(new Batch { Path = call.Path, Events = list.Cast<JObject>().ToList() });
      return HttpAnswer.Json(new JObject { ["status"] = "ok", ["count"] = list.Count });
    }
  }
}
