/*
 * Keeps tracking events as JSON strings, either in CachedPlayerPrefs keys named event_N or, when
 * UseMemoryCache is set, in the shared TmpCache dictionary. On the PlayerPrefs path three stored
 * counters form a queue: FirstEventIndex is the oldest slot, LastEventIndex is the next free slot
 * and TotalEventsCount is the live count. Add appends at LastEventIndex. Get reads a batch of
 * MaxPackageSize slots starting at FirstEventIndex, and the parameterless Delete removes that same
 * window, so the two are used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileEventTracker;
using MobileTrackerSimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

public class EventStorage : MonoBehaviour, IConfigurable
{
    public bool UseMemoryCache;
    public Configuration Configuration { get; set; }

    protected int LastEventIndex {
        get
        {
            return CachedPlayerPrefs.GetInt("lastEventIndex");
        }

        set
        {
            CachedPlayerPrefs.SetInt("lastEventIndex", value);
        }
    }

    protected int TotalEventsCount {
        get
        {
            return CachedPlayerPrefs.GetInt("totalEventsCount");
        }

        set
        {
            CachedPlayerPrefs.SetInt("totalEventsCount", value);
        }
    }

    protected int FirstEventIndex {
        get
        {
            return CachedPlayerPrefs.GetInt("firstEventIndex");
        }

        set
        {
            CachedPlayerPrefs.SetInt("firstEventIndex", value);
        }
    }

    public int Add(JSONNode node)
    {
        return SaveForce(node);
    }

    public void Delete(int index)
    {
        // The key must exist and hold data before the count drops, so deleting the same slot twice
        // lowers TotalEventsCount only once.
        if (CachedPlayerPrefs.HasKey(MakeEventName(index)) && !UseMemoryCache)
        {
            if (!string.IsNullOrEmpty(CachedPlayerPrefs.GetString(MakeEventName(index))))
            {
                CachedPlayerPrefs.DeleteKey(MakeEventName(index));
                this.Log(string.Format("Node {0} has been removed", index));

                TotalEventsCount--;

                // Once the last event is gone all counters reset, so numbering restarts from
                // event_0.
                if (TotalEventsCount == 0)
                {
                    LastEventIndex = 0;
                    FirstEventIndex = 0;
                }
            }
        }
        else if(UseMemoryCache)
        {
            TmpCache.Cache.Remove(index);
            this.Log(string.Format("Node {0} has been removed from memory", index));
        }
    }

    public void Delete()
    {
        // Without a configuration the batch size defaults to 10, the same default Get uses, so
        // both cover the same window.
        int max = Configuration != null ? Configuration.MaxPackageSize : 10;
        int remoded = 0;

        this.Log(string.Format("Delete nodes {0}-{1}", FirstEventIndex, FirstEventIndex + max));

        // Example: with FirstEventIndex 20 and max 10, keys event_20 to event_29 are deleted
        // whether or not they hold data.
        for (int i = FirstEventIndex; i < FirstEventIndex + max; i++)
        {
            if (CachedPlayerPrefs.HasKey(MakeEventName(i)))
            {
                if (!string.IsNullOrEmpty(CachedPlayerPrefs.GetString(MakeEventName(i))))
                {
                    // Only non-empty entries count as removed; empty keys are deleted without
                    // counting.
                    remoded++;
                }
                
                CachedPlayerPrefs.DeleteKey(MakeEventName(i));
            }
        }

        this.Log(string.Format("Nodes {0}-{1} has been removed", FirstEventIndex, FirstEventIndex + remoded));

        // If the batch held every remaining event the queue resets; otherwise the start moves past
        // the whole window, including slots that were already empty.
        if (remoded == TotalEventsCount)
        {
            LastEventIndex = 0;
            FirstEventIndex = 0;
            TotalEventsCount = 0;
        }
        else
        {
            FirstEventIndex = FirstEventIndex + max;
            TotalEventsCount -= remoded;
        }
    }

    public IEnumerable<JSONNode> Get()
    {
        int max = Configuration != null ? Configuration.MaxPackageSize : 10;        
        return Get(FirstEventIndex, FirstEventIndex + max);
    }

    private IEnumerable<JSONNode> Get(int @from, int to)
    {
        List<JSONNode> result = new List<JSONNode>();

        // Slots with an empty value are skipped, so the result can hold fewer nodes than the
        // window size.
        for (int i = @from; i < to; i++)
        {
            string value = CachedPlayerPrefs.GetString(MakeEventName(i));

            if (!string.IsNullOrEmpty(value))
            {
                result.Add(JSONNode.Parse(value));
            }
        }

        this.Log(string.Format("Fetched events from storage: \n {0}", string.Join("\n", result.Select(x => x.ToString()).ToArray())));

        return result;
    }

    private int SaveForce(JSONNode node)
    {
        if (UseMemoryCache)
        {
            this.Log(string.Format("Save node {0} to memory", node));
            // The key is one past the highest existing key, so keys keep increasing while the
            // cache holds events.
            int key = TmpCache.Cache.Count == 0 ? 0 : TmpCache.Cache.Keys.Max() + 1;
            TmpCache.Cache.Add(key, node.ToString());
            return key;
        }
        else
        {
            this.Log(string.Format("Save node {0} to file", node));
            // The event goes into the next free slot, then both counters advance. For example,
            // with LastEventIndex 5 it stores event_5, sets the index to 6 and returns 5.
            CachedPlayerPrefs.SetString(MakeEventName(LastEventIndex), node.ToString());
            LastEventIndex++;
            TotalEventsCount++;
            return LastEventIndex - 1;
        }
    }

    private string MakeEventName(int number)
    {
        return "event_" + number;
    }
}
