// Entry point of the server stand-ins: starts each one on loopback and points GAME_HOSTS at them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Starts every server stand-in once and sets GAME_HOSTS, so the hosts and addresses that the
  /// game names reach them. Tests read what each server was sent through the fields below.
  /// </summary>
  public static class StandInServers
  {
    public const string HostsVariable = "GAME_HOSTS";

    public static readonly GameServer Game = new GameServer();
    public static readonly TrackerServer Tracker = new TrackerServer();
    public static readonly PaymentServer Payment = new PaymentServer();
    public static readonly UpdateServer Updates = new UpdateServer();
    public static readonly SeasonServer Seasons = new SeasonServer();
    public static readonly BannerServer Banners = new BannerServer();
    public static readonly SocialServer Social = new SocialServer();
    public static readonly TimeServer Time = new TimeServer();

    /// <summary>
    /// This process's own loopback address for the servers whose port the code fixes (game 10000,
    /// time 123), so that several runs and test processes on one machine don't collide.
    /// </summary>
    public static readonly IPAddress Address = new IPAddress(new byte[] { 127, 1, (byte)(Environment.ProcessId >> 8), (byte)Environment.ProcessId });

    private static readonly object _lock = new object();
    private static bool _started;

    /// <summary>
    /// Starts the servers that are not running yet and sets GAME_HOSTS; calling it again does nothing.
    /// </summary>
    public static void Start()
    {
      lock (_lock)
      {
        if (_started) return;
        Game.Start();
        Time.Start();
        foreach (HttpStandIn s in HttpServers()) s.Start();
        SetHosts(Mappings());
        // The engine's frames let real time pass while a request to these is on its way, so the
        // game's timeouts don't run out before the answer.
        UnityEngine.Engine.ServerBusy = () => Game.Busy() || Time.Busy();
        _started = true;
      }
    }

    /// <summary>
    /// Stops the servers; GAME_HOSTS stays set, so the game still reaches no host that it names.
    /// </summary>
    public static void Stop()
    {
      lock (_lock)
      {
        if (!_started) return;
        Game.Stop();
        Time.Stop();
        foreach (HttpStandIn s in HttpServers()) s.Stop();
        _started = false;
      }
    }

    /// <summary>
    /// Forgets what every server was sent and restores their default answers.
    /// </summary>
    public static void Reset()
    {
      Game.Reset();
      Time.Reset();
      foreach (HttpStandIn s in HttpServers()) s.Reset();
    }

    private static HttpStandIn[] HttpServers()
    {
      return new HttpStandIn[] { Tracker, Payment, Updates, Seasons, Banners, Social };
    }

    /// <summary>
    /// Each host, host:port or address:port that the game names, with the stand-in that answers it.
    /// </summary>
    private static Dictionary<string, string> Mappings()
    {
      string game = Address + ":" + GameServer.Port;
      return new Dictionary<string, string>
      {
        { "release.game-server.example", game },
        { "test.game-server.example", game },
        { "dev.game-server.example", game },
        { "pool.ntp.org", Address + ":" + TimeServer.Port },
        { "um2.tracker.example", Tracker.HostPort },
        { "um2.obviren.ru", Tracker.HostPort },
        { "payments.example:3070", Payment.HostPort },
        { "203.0.113.10:3070", Payment.HostPort },
        { "updates.game-service.example:3071", Updates.HostPort },
        { "203.0.113.10:3071", Updates.HostPort },
        { "203.0.113.10:3030", Seasons.HostPort },
        { "crosspromo.example", Banners.HostPort },
        { "cdn.example", Banners.HostPort },
        { "content.example", Banners.HostPort },
        { "apps.lanmeza.com", Social.HostPort },
        { "share.api.lanmeza.com", Social.HostPort },
      };
    }

    /// <summary>
    /// Writes the mappings into GAME_HOSTS, keeping entries for other hosts that were already there.
    /// </summary>
    private static void SetHosts(Dictionary<string, string> map)
    {
      var entries = new List<string>();
      string old = Environment.GetEnvironmentVariable(HostsVariable) ?? "";
      foreach (string e in old.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
      {
        int eq = e.IndexOf('=');
        if (eq > 0 && !map.ContainsKey(e.Substring(0, eq).Trim())) entries.Add(e);
      }
      entries.AddRange(map.Select(kv => kv.Key + "=" + kv.Value));
      Environment.SetEnvironmentVariable(HostsVariable, string.Join(",", entries));
    }

    internal static void Log(string message)
    {
      Console.Error.WriteLine("[servers] " + message);
    }
  }

  /// <summary>
  /// One HTTP request as a stand-in received it.
  /// </summary>
  public class HttpCall
  {
    public string Method;
    public string Path;
    public NameValueCollection Query;
    public byte[] Body;

    public string Text { get { return Encoding.UTF8.GetString(Body); } }

    /// <summary>
    /// The fields of a url-encoded form body (what WWWForm sends).
    /// </summary>
    public NameValueCollection Form()
    {
      return HttpUtility.ParseQueryString(Text);
    }

    /// <summary>
    /// The body as a JSON object, or null when it is not one.
    /// </summary>
    public JObject Json()
    {
      try { return JObject.Parse(Text); } catch (Exception) { return null; }
    }
  }

  /// <summary>
  /// An answer of an HTTP stand-in.
  /// </summary>
  public class HttpAnswer
  {
    public int Status = 200;
    public string ContentType = "application/json";
    public byte[] Body = new byte[0];

    public static HttpAnswer Json(JToken json)
    {
      return new HttpAnswer { Body = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)) };
    }

    public static HttpAnswer Error(int status, string text)
    {
      return new HttpAnswer { Status = status, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(text) };
    }
  }

  /// <summary>
  /// An HTTP server on 127.0.0.1 at a free port, keeping every request it was sent.
  /// </summary>
  public abstract class HttpStandIn
  {
    private HttpListener _listener;
    private readonly List<HttpCall> _calls = new List<HttpCall>();

    public int Port { get; private set; }
    public string HostPort { get { return "127.0.0.1:" + Port; } }
    public string Url { get { return "http://" + HostPort + "/"; } }

    /// <summary>
    /// Every request received, oldest first.
    /// </summary>
    public List<HttpCall> Calls { get { lock (_calls) return new List<HttpCall>(_calls); } }

    public void Start()
    {
      if (_listener != null) return;
      for (int attempt = 0; ; attempt++)
      {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _listener = new HttpListener();
        _listener.Prefixes.Add(Url);
        try { _listener.Start(); break; }
        catch (HttpListenerException) when (attempt < 4) { _listener.Close(); } // the port was taken meanwhile
      }
      Task.Run(Loop);
    }

    public void Stop()
    {
      if (_listener == null) return;
      _listener.Close();
      _listener = null;
    }

    public virtual void Reset()
    {
      lock (_calls) _calls.Clear();
    }

    private async Task Loop()
    {
      HttpListener listener = _listener;
      while (listener.IsListening)
      {
        HttpListenerContext context;
        try { context = await listener.GetContextAsync(); }
        catch (Exception) { return; }
        _ = Task.Run(() => Serve(context));
      }
    }

    private void Serve(HttpListenerContext context)
    {
      HttpAnswer answer;
      try
      {
        var body = new MemoryStream();
        context.Request.InputStream.CopyTo(body);
        var call = new HttpCall
        {
          Method = context.Request.HttpMethod,
          Path = context.Request.Url.AbsolutePath,
          Query = HttpUtility.ParseQueryString(context.Request.Url.Query),
          Body = body.ToArray(),
        };
        lock (_calls) _calls.Add(call);
        lock (this) answer = Answer(call);
      }
      catch (Exception e)
      {
        StandInServers.Log(GetType().Name + ": " + e);
        answer = HttpAnswer.Error(500, e.Message);
      }
      try
      {
        context.Response.StatusCode = answer.Status;
        context.Response.ContentType = answer.ContentType;
        context.Response.ContentLength64 = answer.Body.Length;
        context.Response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
        context.Response.Close();
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Answers one request; runs under a lock on the server, so kept data needs no other guard.
    /// </summary>
    protected abstract HttpAnswer Answer(HttpCall call);
  }
}
