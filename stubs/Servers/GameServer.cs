// Stands in for the game server (SocketConnector, SocketWorker, SyncHelper, SocialWorker): TCP on port 10000 of a loopback address, length-prefixed JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Keeps each player's progress by ppid, merging what every authentication/start and player/sync
  /// sends, and answers with it and the friends' last levels; friends/scores answers with the
  /// friends' results on a level.
  /// Each message both ways is a 4-byte big-endian length and then the UTF-8 JSON.
  /// </summary>
  public class GameServer
  {
    public const int Port = 10000;

    /// <summary>
    /// One level's results; -1 means not set.
    /// </summary>
    public class Level
    {
      public int Score = -1, Stars = -1, Moves = -1, Time = -1;
    }

    public class Season
    {
      public List<Level> Levels = new List<Level>();
      public List<Level> BonusLevels = new List<Level>();
    }

    public class Player
    {
      public string Ppid;
      public List<Season> Seasons = new List<Season>();
      public List<bool> UnlockedLevels = new List<bool>();
      public string[] Friends = new string[0];
    }

    private TcpListener _listener;
    private int _nextRequestId;
    private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
    private readonly List<string> _messages = new List<string>();
    private readonly List<TcpClient> _clients = new List<TcpClient>();
    // Connections not yet through their first message, or answering one (lock _clients).
    private readonly HashSet<TcpClient> _working = new HashSet<TcpClient>();

    /// <summary>The players as kept now, by ppid (the same objects the server keeps: lock the server to change them).</summary>
    public Dictionary<string, Player> Players { get { lock (this) return new Dictionary<string, Player>(_players); } }

    /// <summary>Every message received, oldest first.</summary>
    public List<string> Messages { get { lock (this) return new List<string>(_messages); } }

    public void Start()
    {
      if (_listener != null) return;
      try
      {
        _listener = new TcpListener(StandInServers.Address, Port);
        _listener.Start();
      }
      catch (SocketException e)
      {
        StandInServers.Log("game server not started, " + StandInServers.Address + ":" + Port + ": " + e.Message);
        _listener = null;
        return;
      }
      Task.Run(Accept);
    }

    /// <summary>
    /// Whether a request is on its way through: a connection waiting to be taken, one whose first
    /// message has not come, or a message received or being answered.
    /// </summary>
    internal bool Busy()
    {
      TcpListener listener = _listener;
      if (listener != null && listener.Pending()) return true;
      lock (_clients) return _working.Count > 0 || _clients.Any(c => c.Connected && c.Available > 0);
    }

    /// <summary>
    /// Stops listening and drops the open connections, as a server restart does.
    /// </summary>
    public void Stop()
    {
      if (_listener == null) return;
      _listener.Stop();
      _listener = null;
      lock (_clients)
      {
        foreach (TcpClient c in _clients) c.Close();
        _clients.Clear();
        _working.Clear();
      }
    }

    public void Reset()
    {
      lock (this)
      {
        _players.Clear();
        _messages.Clear();
      }
    }

    /// <summary>
    /// Sets what the server keeps for one level of a player (a friend, for example), creating the player if needed.
    /// </summary>
    public void SetLevel(string ppid, int season, int level, int score, int stars, int moves = -1, int time = -1, bool bonus = false)
    {
      lock (this)
      {
        Season s = Slot(GetPlayer(ppid).Seasons, season, () => new Season());
        Level l = Slot(bonus ? s.BonusLevels : s.Levels, level, () => new Level());
        l.Score = score; l.Stars = stars; l.Moves = moves; l.Time = time;
      }
    }

    private async Task Accept()
    {
      TcpListener listener = _listener;
      while (true)
      {
        TcpClient client;
        try { client = await listener.AcceptTcpClientAsync(); }
        catch (Exception) { return; }
        lock (_clients) { _clients.Add(client); _working.Add(client); }
        _ = Task.Run(() => Serve(client));
      }
    }

    /// <summary>
    /// Answers the messages of one connection in turn; the ppid of its authentication/start is the
    /// session that player/sync and the score request work on.
    /// </summary>
    private async Task Serve(TcpClient client)
    {
      string session = null;
      using (client)
      using (NetworkStream stream = client.GetStream())
      {
        try
        {
          while (true)
          {
            byte[] head = await Read(stream, 4);
            if (head == null) return;
            lock (_clients) _working.Add(client);
            try
            {
              byte[] body = await Read(stream, head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]);
              if (body == null) return;
              byte[] data = Encoding.UTF8.GetBytes(Handle(Encoding.UTF8.GetString(body), ref session).ToString(Newtonsoft.Json.Formatting.None));
              byte[] frame = new byte[data.Length + 4];
              frame[0] = (byte)(data.Length >> 24); frame[1] = (byte)(data.Length >> 16);
              frame[2] = (byte)(data.Length >> 8); frame[3] = (byte)data.Length;
              data.CopyTo(frame, 4);
              await stream.WriteAsync(frame);
            }
            finally { lock (_clients) _working.Remove(client); }
          }
        }
        catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e)
        {
          StandInServers.Log("game server: " + e);
        }
        finally
        {
          lock (_clients) { _clients.Remove(client); _working.Remove(client); }
        }
      }
    }

    private static async Task<byte[]> Read(NetworkStream stream, int count)
    {
      byte[] buffer = new byte[count];
      int done = 0;
      while (done < count)
      {
        int n = await stream.ReadAsync(buffer, done, count - done);
        if (n == 0) return null;
        done += n;
      }
      return buffer;
    }

    private JObject Handle(string text, ref string session)
    {
      lock (this)
      {
        _messages.Add(text);
        JObject message;
        try { message = JObject.Parse(text); }
        catch (Exception) { return Reply(-1, false, "malformed message"); }
        int id = ++_nextRequestId;
        try
        {
          string method = (string)message["method"] ?? "";
          JObject p = message["params"] as JObject ?? new JObject();
          StandInServers.Log("game server: " + method + " from " + ((string)p["ppid"] ?? session));
          if (method == "authentication/start")
          {
            string ppid = (string)p["ppid"];
            if (string.IsNullOrEmpty(ppid)) return Reply(id, false, "no ppid");
            session = ppid;
            return Progress(id, Merge(ppid, p));
          }
          if (session == null) return Reply(id, false, "not authenticated");
          if (method == "player/sync") return Progress(id, Merge(session, p));
          if (method == "friends/scores") return Scores(id, GetPlayer(session), (int)p["season"], (int)p["level"]);
          return Reply(id, false, "unknown method " + method);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
        {
          return Reply(id, false, e.Message);
        }
      }
    }

    private static JObject Reply(int id, bool success, string error = null)
    {
      var reply = new JObject { ["requestId"] = id, ["success"] = success };
      if (error != null) reply["error"] = error;
      return reply;
    }

    private Player GetPlayer(string ppid)
    {
      if (!_players.TryGetValue(ppid, out Player player)) _players[ppid] = player = new Player { Ppid = ppid };
      return player;
    }

    private static T Slot<T>(List<T> list, int index, Func<T> make) where T : class
    {
      while (list.Count <= index) list.Add(null);
      return list[index] ?? (list[index] = make());
    }

    /// <summary>
    /// Merges the sent progress into the kept one, keeping the best of each value; unlocked seasons stay unlocked.
    /// </summary>
    private Player Merge(string ppid, JObject p)
    {
      Player player = GetPlayer(ppid);
      if (p["friends"] is JArray friends) player.Friends = friends.Select(f => (string)f).Where(f => !string.IsNullOrEmpty(f)).ToArray();
      if (p["seasons"] is JArray seasons)
        for (int i = 0; i < seasons.Count; i++)
        {
          if (!(seasons[i] is JObject season)) continue;
          Season kept = Slot(player.Seasons, i, () => new Season());
          int first = i * 40 + 1; // the first readable level number of season i
          MergeLevels(kept.Levels, season["levels"] as JArray, ppid, j => "level " + (first + j));
          MergeLevels(kept.BonusLevels, season["bonus_levels"] as JArray, ppid, j => "season " + (i + 1) + " bonus level " + (j + 1));
        }
      if (p["unlocked_levels"] is JArray unlocked)
        for (int i = 0; i < unlocked.Count; i++)
        {
          while (player.UnlockedLevels.Count <= i) player.UnlockedLevels.Add(false);
          player.UnlockedLevels[i] |= (bool)unlocked[i];
        }
      return player;
    }

    /// <summary>
    /// Keeps the best of each sent level's results and logs what is kept for it.
    /// </summary>
    private static void MergeLevels(List<Level> kept, JArray sent, string ppid, Func<int, string> name)
    {
      for (int j = 0; sent != null && j < sent.Count; j++)
      {
        if (!(sent[j] is JObject level)) continue;
        int score = Value(level, "score"), stars = Value(level, "stars"), moves = Value(level, "moves"), time = Value(level, "time");
        if (score < 0 && stars < 0 && moves < 0 && time < 0) continue; // a level without results
        Level l = Slot(kept, j, () => new Level());
        l.Score = Math.Max(l.Score, score);
        l.Stars = Math.Max(l.Stars, stars);
        l.Moves = Math.Max(l.Moves, moves);
        l.Time = Math.Max(l.Time, time);
        StandInServers.Log("game server: " + ppid + " keeps " + name(j) + ": " + l.Score + ", " + l.Stars + " stars");
      }
    }

    private static int Value(JObject level, string key)
    {
      JToken token = level[key];
      return token == null || token.Type == JTokenType.Null ? -1 : (int)token;
    }

    private static JArray LevelsJson(List<Level> levels)
    {
      return new JArray(levels.Select(l => l == null ? JValue.CreateNull() : LevelJson(l)));
    }

    private static JToken LevelJson(Level l)
    {
      return new JObject { ["score"] = l.Score, ["stars"] = l.Stars, ["moves"] = l.Moves, ["time"] = l.Time };
    }

    /// <summary>
    /// The player's kept data and, for each friend the server knows, the last level that friend played.
    /// </summary>
    private JObject Progress(int id, Player player)
    {
      var seasons = new JArray(player.Seasons.Select(s => s == null ? (JToken)JValue.CreateNull()
        : new JObject { ["levels"] = LevelsJson(s.Levels), ["bonus_levels"] = LevelsJson(s.BonusLevels) }));
      var lastLevels = new JArray();
      foreach (string friend in player.Friends)
      {
        if (!_players.TryGetValue(friend, out Player f)) continue;
        int season = 0, level = 0;
        for (int i = 0; i < f.Seasons.Count; i++)
        {
          int j = f.Seasons[i] == null ? -1 : f.Seasons[i].Levels.FindLastIndex(l => l != null);
          if (j >= 0) { season = i; level = j; }
        }
        lastLevels.Add(new JObject { ["ppid"] = friend, ["season"] = season, ["level"] = level });
      }
      JObject reply = Reply(id, true);
      reply["data"] = new JObject
      {
        ["player"] = new JObject { ["ppid"] = player.Ppid, ["seasons"] = seasons, ["unlocked_levels"] = new JArray(player.UnlockedLevels) },
        ["friends_last_levels"] = lastLevels,
      };
      return reply;
    }

    /// <summary>
    /// The scores of the player's friends that the server knows and that have played that level,
    /// best first (the client keeps the server's order).
    /// </summary>
    private JObject Scores(int id, Player player, int season, int level)
    {
      var friendData = new List<JObject>();
      foreach (string friend in player.Friends)
      {
        if (!_players.TryGetValue(friend, out Player f) || season < 0 || level < 0 || f.Seasons.Count <= season || f.Seasons[season] == null) continue;
        List<Level> levels = f.Seasons[season].Levels;
        if (levels.Count > level && levels[level] != null)
          friendData.Add(new JObject { ["ppid"] = friend, ["data"] = LevelJson(levels[level]) });
      }
      JObject reply = Reply(id, true);
      var best = friendData.OrderByDescending(f => (int)f["data"]["score"]).ToList();
      StandInServers.Log("game server: friends' scores on level " + (level + 1) + ": " + string.Join(", ", best.Select(f => f["ppid"] + " " + f["data"]["score"])));
      reply["friendData"] = new JArray(best);
      return reply;
    }
  }
}
