/*
 * Serializable pair of a window type and its prefab path under the Windows folder in Resources.
 */
using System;
using UnityEngine;

[Serializable]
public class WindowInfo
{
	public WindowType Type;
	public string Path;

}
