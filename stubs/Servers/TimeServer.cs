// Stands in for the NTP time server pool.ntp.org (RemoteTimeChecker): UDP on port 123 of a loopback address.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIns
{
  /// <summary>
  /// Answers each 48-byte NTP request with a server reply whose transmit timestamp (bytes 40..47) is
  /// this machine's UTC time plus Offset.
  /// </summary>
  public class TimeServer
  {
    public const int Port = 123;

    private UdpClient _udp;
    private int _requests;
    private volatile bool _answering;

    /// <summary>Added to the time the server tells, so a test can move the clock.</summary>
    public TimeSpan Offset;

    public int Requests { get { return _requests; } }

    /// <summary>
    /// Binds port 123 of StandInServers.Address; when that fails (an unprivileged process, or the port taken) it logs and runs without it.
    /// </summary>
    public void Start()
    {
      if (_udp != null) return;
      try
      {
        _udp = new UdpClient(new IPEndPoint(StandInServers.Address, Port));
      }
      catch (SocketException e)
      {
        StandInServers.Log("time server not started, " + StandInServers.Address + ":" + Port + ": " + e.Message);
        return;
      }
      Task.Run(Loop);
    }

    /// <summary>
    /// Whether a request is waiting or being answered.
    /// </summary>
    internal bool Busy()
    {
      UdpClient udp = _udp;
      return _answering || udp != null && udp.Available > 0;
    }

    public void Stop()
    {
      if (_udp == null) return;
      _udp.Close();
      _udp = null;
    }

    public void Reset()
    {
      Offset = TimeSpan.Zero;
      _requests = 0;
    }

    private async Task Loop()
    {
      UdpClient udp = _udp;
      while (true)
      {
        UdpReceiveResult request;
        try { request = await udp.ReceiveAsync(); }
        catch (ObjectDisposedException) { return; }
        catch (SocketException) { if (_udp != udp) return; continue; }
        if (request.Buffer.Length < 48) continue;
        System.Threading.Interlocked.Increment(ref _requests);
        _answering = true;
        byte[] reply = new byte[48];
        reply[0] = 0x24; // leap 0, version 4, mode 4 (server)
        reply[1] = 1; // stratum 1
        reply[2] = request.Buffer[2];
        reply[3] = 0xEC; // precision about 2^-20 s
        reply[12] = (byte)'L'; reply[13] = (byte)'O'; reply[14] = (byte)'C'; reply[15] = (byte)'L';
        DateTime now = DateTime.UtcNow + Offset;
        Stamp(reply, 16, now);
        Array.Copy(request.Buffer, 40, reply, 24, 8); // origin: the client's transmit time
        Stamp(reply, 32, now);
        Stamp(reply, 40, now);
        try { await udp.SendAsync(reply, reply.Length, request.RemoteEndPoint); }
        catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
        _answering = false;
      }
    }

    /// <summary>
    /// Writes a time as NTP does: seconds since 1900-01-01 UTC, then the fraction in 1/2^32 s, both big-endian.
    /// </summary>
    private static void Stamp(byte[] buffer, int at, DateTime utc)
    {
      long ticks = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
      ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
      ulong fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
      for (int i = 0; i < 4; i++)
      {
        buffer[at + i] = (byte)(seconds >> (24 - 8 * i));
        buffer[at + 4 + i] = (byte)(fraction >> (24 - 8 * i));
      }
    }
  }
}
