/*
 * Keeps inactive task particles as a stack at the end of a list. Prepare creates them up front,
 * and the pool grows one at a time when it runs empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskParticlesPoolController : MonoBehaviour
{
	public List<TaskParticle> _pool;
	public Transform PoolParent;
	public GameObject ParticlePrefab;

	private TaskParticlesController _controller;
	private float _scale;

	public void Prepare(int size, TaskParticlesController controller, float scale)
	{
		_controller = controller;
		 _scale = scale;
		_pool = new List<TaskParticle>();

		for (int i = 0; i < size; i++)
		{
			CreateTaskParticle();
		}
	}

	public TaskParticle GetFreeItem()
	{
		// An empty pool gets one new particle, so a particle is always returned.
		if (_pool.Count == 0)
		{
			CreateTaskParticle();
		}

		// Taking from the end means the most recently released particle is reused first.
		int lastIndex = _pool.Count - 1;
		TaskParticle itemToReturn = _pool[lastIndex];
		itemToReturn.Activate();
		_pool.Remove(itemToReturn);

		return itemToReturn;
	}

	public void ReleaseItem(TaskParticle itemToRealease)
	{
		itemToRealease.Deactivate();
		_pool.Add(itemToRealease);
	}

    private void CreateTaskParticle()
    {
        GameObject NewGO = Instantiate(ParticlePrefab);
        TaskParticle animator = NewGO.GetComponent<TaskParticle>();
        animator.Init(_controller, PoolParent, _scale);
        _pool.Add(animator);
    }
}
