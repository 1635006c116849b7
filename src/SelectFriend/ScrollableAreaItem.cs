/*
 * Row item that, after the base refresh, shows objects[i] only where the row has a person at i,
 * which hides the spare slots of a short last row.
 */
using UnityEngine;

namespace SelectFriend
{
	public class ScrollableAreaItem : SocialArea.ScrollableAreaNamedPersonItem
	{
		[SerializeField]
		private GameObject[] objects;

		public override void Refresh(ScrollableAreaPoolItemData data)
		{
			base.Refresh(data);
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].SetActive(i < _data.Count);
			}
		}
	}
}
