/*
 * Fills a panel with the icon, the amount and the message for what a friend request gives in the
 * given mode.
 */
using UnityEngine;

namespace SelectFriend
{
	public class RequestBlock : MonoBehaviour
	{
		[SerializeField]
		private TextWithSpriteFormatter _quantityFormatter;

		[SerializeField]
		private tk2dSprite _icon;

		[SerializeField]
		private TextMeshController _message;

		public void Refresh(WindowMode mode)
		{
			int quantity = 0;
			string name = string.Empty;
			LangElement element = LangElement.ActionWindowHeader;
			// Lives gives 1, Moves 5 and Time 15, shown as "+1", "+5" and "+15". Any other mode
			// logs an error, keeps quantity 0 (shown as "+0") and uses the ActionWindowHeader
			// text.
			switch (mode)
			{
			case WindowMode.Lives:
				quantity = 1;
				name = "icon_pearl";
				element = LangElement.SelectFriendWindowPearl;
				break;
			case WindowMode.Moves:
				quantity = 5;
				name = "icon_moves";
				element = LangElement.SelectFriendWindowSteps;
				break;
			case WindowMode.Time:
				quantity = 15;
				name = "icon_time";
				element = LangElement.SelectFriendWindowTime;
				break;
			default:
				Debug.LogError("error!");
				break;
			}
			_icon.SetSprite(name);
			_quantityFormatter.SetText("+" + quantity);
			_message.Text = LangManager.GetText(element);
			_message.Commit();
		}
	}
}
