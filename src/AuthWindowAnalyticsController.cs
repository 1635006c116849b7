/*
 * Keeps the place that opened the auth window in a static field and turns it into analytics
 * strings. SetAuthWindowSource must be called before the window is shown, because both send
 * methods read the stored source when they build the view and reward events. Until it is set, the
 * source holds the enum's default value.
 */
using UnityEngine;

public class AuthWindowAnalyticsController
{
	private static AuthWindowSource _source;

	public static void SetAuthWindowSource(AuthWindowSource source)
	{
		_source = source;
	}

	/// <summary>
	/// WinWindowShare, Quest and any other source without a case yield an empty screen string.
	/// </summary>
	public static string GetSourceSceen()
	{
		switch (_source)
		{
			case AuthWindowSource.Start: return "appstart";
			case AuthWindowSource.StartWindowMiniTop: return "start game-minitop";
			case AuthWindowSource.WinWindowMiniTop: return "win game-minitop";
			case AuthWindowSource.MapInviteButton: return "join friends from map";
			case AuthWindowSource.FriendPanel: return "friends panel";
			case AuthWindowSource.SpecialOffer: return "special offer";
			case AuthWindowSource.RequestLives: return "get attempts";
			case AuthWindowSource.RequestMoves: return "get moves";
			case AuthWindowSource.RequestTime: return "get time";
            case AuthWindowSource.Paywall: return "season unlock";
            case AuthWindowSource.Settings: return "settings ";
            case AuthWindowSource.Viral: return "viral quest";
			default: return string.Empty;
		}
	}

	/// <summary>
	/// Groups sources into three labels; Settings, Viral and any other source without a case yield
	/// an empty string.
	/// </summary>
	public static string GetSourceText3()
	{
		switch (_source)
		{
			case AuthWindowSource.Start:
			case AuthWindowSource.StartWindowMiniTop:
			case AuthWindowSource.WinWindowMiniTop:
			case AuthWindowSource.WinWindowShare:
				return "standard";
			
			case AuthWindowSource.MapInviteButton:
			case AuthWindowSource.FriendPanel:
			case AuthWindowSource.Quest:
			case AuthWindowSource.SpecialOffer:
				return "no motivation";
				
			case AuthWindowSource.RequestLives:
			case AuthWindowSource.RequestMoves:
			case AuthWindowSource.RequestTime:
			case AuthWindowSource.Paywall:
                return "motivation";

			default:
				return string.Empty;
		}
	}

	public static void SendAuthWindowView()
	{
		AnalyticsEvent gaEvent = new AnalyticsEvent();

		gaEvent.event_id = "10.62";
		gaEvent.event_name = "auth-window";
		gaEvent.event_category = "screen view";
		gaEvent.text3 = GetSourceText3();
		gaEvent.screen = GetSourceSceen();
		
		AppController.GetAnalyticsSender().SendEvent(gaEvent);
	}

	public static void SendAuthRewardTake(string socialPrefix)
	{
		AnalyticsEvent gaEvent = new AnalyticsEvent();

		gaEvent.event_id = "10.63";
		gaEvent.event_name = "get-user-data";
		gaEvent.event_category = "app gift";
		gaEvent.event_label = "get coins";
		// The coin count sent matches the 1000-coin reward that AuthWindow shows on first login.
		gaEvent.coin_operations = 1000;
		gaEvent.text1 = socialPrefix;
		gaEvent.text3 = GetSourceText3();
		gaEvent.screen = GetSourceSceen();
		
		AppController.GetAnalyticsSender().SendEvent(gaEvent);
	}
}
