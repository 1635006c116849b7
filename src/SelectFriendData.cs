/*
 * Carries the options for opening the select-friend window: the mode, the source and optional
 * analytics data. The constructor does not set Message, so it stays null until assigned.
 */
using SelectFriend;
using UnityEngine;

public class SelectFriendData
{
	public WindowMode Mode;

	public SelectFriendSource Source;

	public string Message;

	public object AnalyticsData;

	public SelectFriendData(WindowMode mode, SelectFriendSource source, object data = null)
	{
		Mode = mode;
		Source = source;
		AnalyticsData = data;
	}
}
