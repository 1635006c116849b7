/*
 * Row item with one checkbox per person, kept in step with each PersonDisplayData.Selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelectFriend
{
	public class ScrollableAreaItemCheckbox : ScrollableAreaItem
	{
		[SerializeField]
		private List<tk2dUIToggleControl> _checkboxes;

		public override void Refresh(ScrollableAreaPoolItemData data)
		{
			base.Refresh(data);
			for (int i = 0; i < _data.Count; i++)
			{
				// People beyond the number of checkboxes are left without one.
				if (i < _checkboxes.Count)
				{
					_checkboxes[i].IsOn = (_data[i] as PersonDisplayData).Selected;
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			for (int i = 0; i < _checkboxes.Count; i++)
			{
				_checkboxes[i].uiItem.OnClickUIItem += OnUIItemPressed;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			for (int i = 0; i < _checkboxes.Count; i++)
			{
				_checkboxes[i].uiItem.OnClickUIItem -= OnUIItemPressed;
			}
		}

		private void OnUIItemPressed(tk2dUIItem obj)
		{
			tk2dUIToggleControl component = obj.GetComponent<tk2dUIToggleControl>();
			// The checkbox's index in _checkboxes picks the person. Writing the toggle back into
			// the data keeps the choice when pooled rows are recycled and refreshed.
			int index = _checkboxes.IndexOf(component);
			(_data[index] as PersonDisplayData).Selected = component.IsOn;
			FirePoolItemEvent(_data[index]);
		}
	}
}
