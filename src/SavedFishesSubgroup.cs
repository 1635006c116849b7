/*
 * One season's row of fish. Each fish is visible once the level that closes its block of ten is
 * passed, and visible fish bob on a sine wave. The first EnableItem caches transforms, rest
 * positions and a random speed between 2 and 3. Update reads that cache, so EnableItem has to run
 * before the first Update.
 */
using UnityEngine;


public class SavedFishesSubgroup : MonoBehaviour 
{
    private const int LEVELS_PER_FISH = 10;     //количество уровней на 1 рыбу

    public GameObject[] items;

	private Transform[] _transforms;
	private Vector3[] _defaultPos;
	private bool[] _enabled;

	private float _timer;
	private float _speed = 2f;

	public void EnableItem(int season)
	{
		if(_transforms == null)
		{
			_transforms = new Transform[items.Length];
			_defaultPos = new Vector3[items.Length];
			_enabled = new bool[items.Length];

			for(int i = 0; i < items.Length; i++)
			{
				_transforms[i] = items[i].transform;
				_defaultPos[i] = _transforms[i].localPosition;
			}

			_speed = Random.Range(2f, 3f);
		}

		for (int i = 0; i < items.Length; i++) 
		{
			// Item i checks level index (i+1)*10-1, so item 0 checks level 9 and item 2 checks
			// level 29.
			int itemLevel = (i+1) * LEVELS_PER_FISH - 1; 
			_enabled[i] = UserDataHolder.IsLevelPassed(season, itemLevel, LevelType.Normal);
			items[i].GetComponent<MeshRenderer>().enabled = UserDataHolder.IsLevelPassed(season, itemLevel, LevelType.Normal);
		}
	}


	void Update()
	{
		if(_timer < Mathf.PI * 2f)
		{
			_timer += Time.deltaTime * _speed;
		}
		else
		{
			_timer = 0;
		}

		for(int i = 0; i < _transforms.Length; i++)
		{
			if(!_enabled[i])
				continue;

			// Each item's phase is shifted by 1.5 rad so the fish bob out of step. The amplitude
			// is 5 units.
			_transforms[i].localPosition = _defaultPos[i] + new Vector3(0f, Mathf.Sin(_timer + 1.5f*i), 0) * 5f;
		}
	}


	public GameObject[] GetItems(){
		return items;
	}
}
