/*
 * An eel moves around the board by playing a jump animation. When the start-tile clip ends, the
 * transform snaps to Coords and the end clip plays. When the end clip finishes, IsMoving is
 * cleared, and the WaitAnimation coroutine waits for that. EelLevel sets both the move set and an
 * "_r" suffix on animation and sprite names. The special season mode adds a "_special" suffix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Eel : SelectableItem
{
	private const string START_TILE = "eel_start_tile";
	private const string END = "eel_end";

	public int EelLevel;
	public bool IsMoving;
	public tk2dSpriteAnimator MainAnimator;
	
	protected override void Start()
	{
		base.Start();
		
		// Plain assignment replaces any handlers already attached to AnimationCompleted.
		MainAnimator.AnimationCompleted = Ontk2dAnimationCompleted;		
	}
	
	void Ontk2dAnimationCompleted (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{		
		// Clip names are rebuilt from the current suffix, so EelLevel or the special mode changing
		// mid-animation would stop these comparisons from matching.
		if (clip.name == GetStartTileAnimationName())
		{
			_transform.localPosition = GetLocalPosition(Coords);
			MainAnimator.Play(GetEndAnimationName());
		}
		else if (clip.name == GetEndAnimationName())
		{
			IsMoving = false;
		}
	}
	
	#region implemented abstract members of SelectableItem
	public override void Damage(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, true);
		
		MyFieldController.DestroyEel(this);
		// Only normal damage is reported to the task controller; DamageAsCenter destroys the eel
		// without reporting.
		MyFieldController.TaskController.ReportEelDestroyed(this);
	}

	public override void DamageAsCenter(TilesDestroyer destroyer)
	{
		destroyer.OnSingleTileDamaged(this, true);
		MyFieldController.DestroyEel(this);
	}

	protected override void RefreshGraphics()
	{
		MainSprite.SetSprite("eel_tile" + GetAnimationSuffix() + "_000");
	}
	#endregion

	#region IPathfindStatusProvider implementation
	/// <summary>
	/// Level 1 reaches all eight neighbours. Level 2 also jumps two cells orthogonally, giving
	/// twelve offsets. Any other level gets an empty list.
	/// </summary>
	public List<ItemCoords> GetAllPossibleMoves()
	{
		List<ItemCoords> result = new List<ItemCoords>();
		
		if (EelLevel == 1)
		{
			result = new List<ItemCoords>()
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
		}
		
		if (EelLevel == 2)
		{
			result = new List<ItemCoords>()
			{
				new ItemCoords(2,0),
				new ItemCoords(-2,0),
				new ItemCoords(0,2),
				new ItemCoords(0,-2),
				new ItemCoords(1,0),
				new ItemCoords(-1,0),
				new ItemCoords(0,1),
				new ItemCoords(0,-1),
				new ItemCoords(1,1),
				new ItemCoords(-1,1),
				new ItemCoords(1,-1),
				new ItemCoords(-1,-1)
			};
		}
		
		return result;
	}

	public bool CanStepOn(BaseItem item)
	{
		bool result = true;

		// The target must be a fish that is not already on an eel and for which
		// IsCanDamageBackField is true.
		if (item is Fish)
		{
			if ((item as Fish).IsOnEel())
			{
				result = false;
			}

			if (!(item as Fish).IsCanDamageBackField())
			{
				result = false;
			}
		}
		else
		{
			result = false;
		}

		return result;
	}
	#endregion
	
	public static bool IsBlockedBy(Fish tile)
	{
		return tile.IsInOil() || tile.IsInConch() || tile.IsInAquarium();
	}
	
	public void AnimateJump()
	{
		IsMoving = true;
		MainAnimator.Play(GetStartTileAnimationName());
	}
	
	public void AnimateGeneration()
	{
		IsMoving = true;
		MainAnimator.Play(GetEndAnimationName());
	}
	
	public void AnimateGenerationStart()
	{
		IsMoving = true;
		MainAnimator.Play("eel_waitGeneration");
	}

	protected override void OnMoveFinished()
	{
		base.OnMoveFinished();

		RefreshGraphics();
	}
	
	public IEnumerator WaitAnimation()
	{
		while (IsMoving)
		{
			yield return null;
		}
	}
	
	private string GetEndAnimationName()
	{
		return END + GetAnimationSuffix();
	}
	
	public string GetStartTileAnimationName()
	{
		return START_TILE + GetAnimationSuffix();
	}
	
	private string GetAnimationSuffix()
	{
		// For example, in the special mode with EelLevel 2 the suffix is "_special_r", so
		// RefreshGraphics uses "eel_tile_special_r_000".
		string result = string.Empty;
		
		if (AppController.GetInstance().SpecialMode == SpecialSeasonMode.March2016)
		{
			result += "_special";
		}
		if (EelLevel > 1)
		{
			result = result + "_r";
		}
		
		return result;
	}
}
