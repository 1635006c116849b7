/*
 * An eel nest spawns eels on a turn period. InitNest turns percentage data into fractions and
 * rolls the level of the next eel. The field controller calls NestStep once per turn; when the
 * period is reached, it adds an eel on a random clear neighbouring cell and plays the nest start
 * clip. When that clip ends, the eel plays its arrival. WaitAnimation waits for the eel, then
 * resets the nest and rolls the next level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EelNest : BaseItem
{
    private const string START_ANIMATION_NAME = "eel_start_nest";
	private const string WAIT_ANIMATION_NAME = "eel_waitGeneration";
	private const string PREGENERATION_NAME = "eel_nest_wait";
	
	public tk2dSpriteAnimator MainAnimator;
	
	private int _curStep;
	private bool _isSkipNextTurn;
	private Eel _generatedEel;
	private float _chance;
	private float _chanceRoyal;
	private int _period;
	private int _nextEelLevel = 1;
	
	public void InitNest(FieldEelNestData data)
	{
		// For example, a Chance of 25 becomes 0.25.
		_chance = data.Chance / 100f;
		_chanceRoyal = data.RoyalChance / 100f;
		_period = data.Period;
		
		CalculateNextEelLevel();
	}
	
	protected override void Start()
	{
		base.Start();

		MainAnimator.AnimationCompleted = Ontk2dAnimationCompleted;
		
		MainAnimator.Play(GetWaitAnimationName());
	}
	
	private void CalculateNextEelLevel()
	{
		float rand = Random.value;

		// Chance is the probability of a level 1 eel. With Chance 70, a roll above 0.7 gives a
		// level 2 eel about 30% of the time.
		if (rand > _chance)
		{
			_nextEelLevel = 2;
		}
		else
		{
			_nextEelLevel = 1;
		}
	}
	
	private string GetAnimationSuffix(bool canBeSpecial = true)
	{
		string result = string.Empty;

		if (canBeSpecial && AppController.GetInstance().SpecialMode == SpecialSeasonMode.March2016)
		{
			result += "_special";
		}

		if (_nextEelLevel > 1)
		{
			result += "_r";
		}
		
		return result;
	}
	
	private string GetStartAnimationName()
	{
		return START_ANIMATION_NAME + GetAnimationSuffix();
	}
	
	private string GetWaitAnimationName()
	{
		return WAIT_ANIMATION_NAME;
	}
	
	public string GetPregenerationName()
	{
		// The pregeneration clip never uses the special suffix, only the level suffix.
		return PREGENERATION_NAME + GetAnimationSuffix(false);
	}
	
	void Ontk2dAnimationCompleted (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		// The _generatedEel check skips this hand-off when the start clip finishes with no eel
		// pending.
		if (clip.name == GetStartAnimationName() && _generatedEel != null)
		{
			_generatedEel.AnimateGeneration();
		}
	}
	
	public IEnumerator WaitAnimation()
	{
		if (_generatedEel != null)
		{
			yield return StartCoroutine(_generatedEel.WaitAnimation());
			
			// The next level is rolled only after the eel finishes, so a level 2 result does not
			// change the suffix while that eel's clips play.
			_generatedEel = null;
			CalculateNextEelLevel();
			MainAnimator.Play(GetWaitAnimationName());
		}
	}
	
	public bool NestStep()
	{
		if (!_isSkipNextTurn)
		{
			bool result = false;

			_curStep ++;
			
			// With a period of 3, step 2 plays the pregeneration clip and step 3 tries to spawn.
			// If no cell is free, _curStep stays at or above the period, so the nest retries every
			// turn.
			if (_curStep >= _period)
			{
				List<ItemCoords> allNeighbours = new List<ItemCoords>
				{
					new ItemCoords(1,0),
					new ItemCoords(-1,0),
					new ItemCoords(0,1),
					new ItemCoords(0,-1),
					new ItemCoords(1,1),
					new ItemCoords(-1,1),
					new ItemCoords(-1,-1),
					new ItemCoords(1,-1)
				};
				
				List<ItemCoords> possiblePlaces = new List<ItemCoords>();
				
				foreach (ItemCoords coords in allNeighbours)
				{
					ItemCoords newCoord = new ItemCoords(Coords.I + coords.I, Coords.J + coords.J);
					
					// Only cells inside the 8×8 board that IsClearFish accepts can receive an eel.
					if (newCoord.I >= 0 && newCoord.I < 8 && newCoord.J >= 0 && newCoord.J < 8 
					    && MyFieldController.IsClearFish(new ItemCoords(newCoord.I, newCoord.J)))
					{
						possiblePlaces.Add(newCoord);
					}
				}
				
				if (possiblePlaces.Count != 0)
				{
					_generatedEel = MyFieldController.AddEel(possiblePlaces[Random.Range(0, possiblePlaces.Count)], _nextEelLevel);
					_generatedEel.AnimateGenerationStart();
					MainAnimator.Play(GetStartAnimationName());
					_curStep = 0;
					result = true;
				}
			}
			else if (_curStep == _period - 1)
			{
				MainAnimator.Play(GetPregenerationName());
			}

			RefreshNestGraphics();
			return result;
		}
		else
		{
			// A skipped turn clears the flag and does not advance the step counter.
			_isSkipNextTurn = false;
			return false;
		}
	}
	
	private void RefreshNestGraphics()
	{
	}
	
	public void SkipNextTurn()
	{
		_isSkipNextTurn = true;
	}
}
