/*
 * Shows one screen of saved-fish subgroups. Subgroup i on screen s is handed season s*4+i, so
 * screen 2, subgroup 1 shows season 9.
 */
using UnityEngine;

public class SavedFishesGroup : MonoBehaviour
{
	public SavedFishesSubgroup[] subgroups;


	public void RefreshSeason(int screenIndex)
	{
		for(int i = 0; i < subgroups.Length; i++)
		{
			int seasonNumber = screenIndex * 4 + i;
			gameObject.SetActive(true);
			subgroups[i].gameObject.SetActive(true);
			subgroups[i].EnableItem(seasonNumber);
		}
	}


	public void DisableGroup()
	{
		gameObject.SetActive(false);
	}


    public SavedFishesSubgroup[] GetSubgroups()
    {
        return subgroups;
    }
}
