// Engine stand-in (UnityEngine): WWW and WWWForm — real HTTP through HttpClient; GAME_HOSTS maps named hosts onto this machine, and no other host is reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
  /// <summary>
  /// Stand-in only: the GAME_HOSTS setting, "from=to,..." where from is a host, host:port, IP or IP:port
  /// that the code names and to is host:port, host or a full "http://127.0.0.1:port" on this machine.
  /// </summary>
  public static class HostMap
  {
    static string _raw;
    static Dictionary<string, string> _map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    static Dictionary<string, string> Map
    {
      get
      {
        var raw = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "";
        if (raw == _raw) return _map;
        var m = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var part in raw.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
          int eq = part.IndexOf('=');
          if (eq > 0) m[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
        }
        _map = m; _raw = raw;
        return m;
      }
    }

    /// <summary>The target for host (and port): "host:port" is tried first, then the host alone.</summary>
    public static string Lookup(string host, int port)
    {
      var m = Map;
      if (port > 0 && m.TryGetValue(host + ":" + port, out var t)) return t;
      if (m.TryGetValue(host, out t)) return t;
      if (port <= 0) return m.FirstOrDefault(kv => kv.Key.StartsWith(host + ":", StringComparison.OrdinalIgnoreCase)).Value;
      return null;
    }

    /// <summary>The url with its authority mapped (https becomes http unless the target names https).</summary>
    public static string Rewrite(string url)
    {
      if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || u.IsFile) return url;
      var to = Lookup(u.Host, u.Port);
      if (to == null) return url;
      var b = new UriBuilder(u);
      if (to.Contains("://")) { var t = new Uri(to); b.Scheme = t.Scheme; b.Host = t.Host; b.Port = t.Port; }
      else
      {
        b.Scheme = "http";
        var hp = to.Split(':');
        b.Host = hp[0];
        b.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
      }
      return b.Uri.ToString();
    }

    /// <summary>The mapped host name or IP for a host, or null when it is not mapped.</summary>
    public static string MappedHost(string host)
    {
      var to = Lookup(host, 0);
      if (to == null) return null;
      if (to.Contains("://")) return new Uri(to).Host;
      return to.Split(':')[0];
    }
  }

  /// <summary>An HTTP request started at once; done when the answer or the error is in.</summary>
  public class WWW : CustomYieldInstruction, IDisposable
  {
    static readonly HttpClient _http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(60) };
    readonly string _url;
    volatile bool _done;
    string _error;
    byte[] _bytes = new byte[0];

    public WWW(string url) : this(url, (byte[])null, null) { }
    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
    public WWW(string url, byte[] postData) : this(url, postData, null) { }
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
      _url = url;
      Engine.AddPendingWork(() => !_done);
      Task.Run(() => Fetch(HostMap.Rewrite(url), postData, headers));
    }
    WWW(string url, string error) { _url = url; _error = error; _done = true; }

    async Task Fetch(string url, byte[] post, Dictionary<string, string> headers)
    {
      try
      {
        // Only this machine is reached: a host that GAME_HOSTS does not map fails as on a device offline.
        if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || !(u.IsFile || u.IsLoopback)) { _error = "host not found: " + url; return; }
        if (u.IsFile) { _bytes = File.ReadAllBytes(u.LocalPath); return; }
        var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
        if (post != null) req.Content = new ByteArrayContent(post);
        foreach (var h in headers ?? new Dictionary<string, string>())
          if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
          else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
        if (post != null && req.Content.Headers.ContentType == null)
          req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
        using var resp = await _http.SendAsync(req).ConfigureAwait(false);
        _bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        if (!resp.IsSuccessStatusCode) _error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
      }
      catch (Exception e)
      {
        _error = e is TaskCanceledException ? "Request timeout" : "connection failed: " + (e.InnerException?.Message ?? e.Message);
      }
      finally { _done = true; }
    }

    public string url => _url;
    public bool isDone => _done;
    public override bool keepWaiting => !_done;
    /// <summary>Null on success; a message on an HTTP error or failure.</summary>
    public string error => _done ? _error : null;
    public string text
    {
      get
      {
        if (!_done) return "";
        int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
        return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
      }
    }
    /// <summary>A blank texture of the image's size.</summary>
    public Texture2D texture { get { var t = new Texture2D(2, 2); if (_done) t.LoadImage(_bytes); return t; } }
    public AssetBundle assetBundle => null;
    public void LoadImageIntoTexture(Texture2D tex) { if (_done) tex.LoadImage(_bytes); }
    public void Dispose() { }

    public static string EscapeURL(string s) => s == null ? null : string.Concat(Encoding.UTF8.GetBytes(s).Select(b =>
      b == ' ' ? "+" : (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || "-_.".IndexOf((char)b) >= 0 ? ((char)b).ToString() : "%" + b.ToString("x2")));
    public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);
    /// <summary>Asset bundles are not rebuilt: the request fails.</summary>
    public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, "AssetBundle downloads are not supported");
  }

  /// <summary>Form fields for a POST, url-encoded.</summary>
  public class WWWForm
  {
    readonly List<(string name, string value)> _fields = new List<(string, string)>();

    public void AddField(string fieldName, string value) => _fields.Add((fieldName, value ?? ""));

    public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

    public byte[] data => Encoding.ASCII.GetBytes(string.Join("&", _fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(f.value))));
  }
}
