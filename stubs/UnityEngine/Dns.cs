// Engine stand-in (device host table): Dns in the global namespace — hosts mapped by GAME_HOSTS resolve to this machine.
using System.Net;
using UnityEngine;

/// <summary>
/// Stand-in only: game files in the global namespace bind to this before System.Net.Dns. A host that
/// GAME_HOSTS maps answers the mapped address; any other host is handed on to System.Net.Dns.
/// </summary>
public static class Dns
{
  public static IPHostEntry GetHostEntry(string hostNameOrAddress)
  {
    var mapped = HostMap.MappedHost(hostNameOrAddress);
    if (mapped == null) return System.Net.Dns.GetHostEntry(hostNameOrAddress);
    return new IPHostEntry { HostName = hostNameOrAddress, Aliases = new string[0], AddressList = GetHostAddresses(hostNameOrAddress) };
  }

  public static IPAddress[] GetHostAddresses(string hostNameOrAddress)
  {
    var mapped = HostMap.MappedHost(hostNameOrAddress);
    if (mapped == null) return System.Net.Dns.GetHostAddresses(hostNameOrAddress);
    return IPAddress.TryParse(mapped, out var ip) ? new[] { ip } : System.Net.Dns.GetHostAddresses(mapped);
  }

  public static string GetHostName() => System.Net.Dns.GetHostName();
}
