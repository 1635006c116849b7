/*
 * Pooled scroll list over PersonDisplayData in which each pooled row shows PerItemData people.
 * Item events from the rows are passed on as OnItemEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelectFriend
{
	public class ScrollableArea : ScrollableAreaWithPool
	{
		protected List<PersonDisplayData> _data;

		[SerializeField]
		private int PerItemData = 1;

		public event Action<PersonDisplayData> OnItemEvent;

		public void InitPanel(List<PersonDisplayData> data)
		{
			_data = data;
			// The row count rounds up: 7 people with PerItemData 3 give 3 rows.
			_maxCount = Mathf.CeilToInt((float)_data.Count / (float)PerItemData);
			InitArea();
		}

		protected override object GetDataObject(int index)
		{
			// In that example, row 2 starts at index 6 and holds only person 6, because 7 and 8
			// are past the end. A row that starts past the end returns null.
			int firstIndex = PerItemData * index;
			List<SocialArea.PersonDispalyData> list = null;
			if (firstIndex < _data.Count)
			{
				list = new List<SocialArea.PersonDispalyData> { _data[firstIndex] };
				for (int i = 1; i < PerItemData; i++)
				{
					int dataIndex = firstIndex + i;
					if (dataIndex < _data.Count)
					{
						list.Add(_data[dataIndex]);
					}
				}
			}
			return list;
		}

		protected override void OnPoolItemEvent(object obj)
		{
			if (this.OnItemEvent != null)
			{
				// Anything that is not a PersonDisplayData reaches subscribers as null.
				PersonDisplayData personData = obj as PersonDisplayData;
				this.OnItemEvent(personData);
			}
		}
	}
}
