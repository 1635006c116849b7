// Engine stand-in (device host table): Dns in the global namespace — hosts mapped by GAME_HOSTS resolve to this machine; others are not found.
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Stand-in only: game files in the global namespace bind to this before System.Net.Dns. A host that
/// GAME_HOSTS maps answers the mapped address; no other host is looked up outside this machine.
/// </summary>
public static class Dns
{
  /// <summary>The mapped address; an unmapped name or an address off this machine is not found, as on a device offline.</summary>
  public static IPHostEntry GetHostEntry(string hostNameOrAddress)
  {
    var name = HostMap.MappedHost(hostNameOrAddress) ?? hostNameOrAddress;
    IPAddress ip = name == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(name, out var parsed) && IPAddress.IsLoopback(parsed) ? parsed : null;
    if (ip == null) throw new SocketException((int)SocketError.HostNotFound);
    return new IPHostEntry { HostName = hostNameOrAddress, Aliases = new string[0], AddressList = new[] { ip } };
  }
}
