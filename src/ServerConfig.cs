/*
 * Asset that picks the server type for requests, the server type for app updates, and whether sync
 * is enabled.
 */
using UnityEngine;

public class ServerConfig : ScriptableObject
{
    public ServerType ServerType;
    public ServerType ApplicationUpdateServerType;
    public bool IsSyncEnable = true;
}
