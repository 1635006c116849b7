/*
 * A season window defined by a server name and start and end times.
 */
using System;
using UnityEngine;
using JsonObject;

public class SpecialSeasonData {

    public string ServerName;
    public DateTime StartTime;
    public DateTime EndTime;

    public SpecialSeasonData()
    {
    }

    public SpecialSeasonData(string serverName, DateTime startTime, DateTime endTime)
    {
        ServerName = serverName;
        StartTime = startTime;
        EndTime = endTime;
    }

    public bool IsAvaliable(DateTime time)
    {
        // Both bounds are exclusive. After the parameterless constructor both bounds are
        // DateTime.MinValue, so no time is ever available.
        return time > StartTime && time < EndTime;
    }
}
