/*
 * Fixed-size pool of field fish. Prepare instantiates them all and parks them under PoolParent,
 * GetFreeItem activates and pops the last one, and ReleaseItem parks one back. The list doesn't
 * grow, so it must hold an item whenever GetFreeItem runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilePoolController : MonoBehaviour
{

	public List<MovingItem> _pool;
	public Transform PoolParent;
	public GameObject TilePrefab;

	public void Prepare(int size)
	{
		_pool = new List<MovingItem>();
		for (int i = 0; i < size; i++)
		{
			GameObject newGameObject = Instantiate(TilePrefab);
			Fish fish = newGameObject.GetComponent<Fish>();
			fish.Deactivate(PoolParent);
			_pool.Add(fish);
		}
	}

	public MovingItem GetFreeItem()
	{
		int lastIndex = _pool.Count - 1;
		MovingItem itemToReturn = _pool[lastIndex];
		itemToReturn.Activate();
		_pool.Remove(itemToReturn);
		return itemToReturn;
	}

	public void ReleaseItem(MovingItem itemToRealease)
	{
		itemToRealease.Deactivate(PoolParent);
		_pool.Add(itemToRealease);
	}
}
