/*
 * Crab is a board enemy with lives that are lowered by nearby matches. PerformDamage reads the
 * field controller's cells destroyed this combo to work out push directions. It also stuns the
 * crab if a cross or long destruction was adjacent. Each hit costs one life, and several hits
 * within 0.1 s count as one. Once the damage animation ends, the field controller pushes the crab
 * unless it is stunned. Step counts the stun down each turn, and Update keeps the stunned
 * animation playing while the count is above 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Crab : MovingItem
{
	private const string DESTOY_ANIMATION_NAME = "CrabDestroy";
	private const string CRAB_STUNNED_ANIMATION = "CrabStunned";

	[SerializeField]
	private tk2dSpriteAnimator anim;
	public TextMeshController LivesText;
	
	private Vector3 MoveTarget;
	private int _lives;

	public int IsStunned = 0;
	
	private bool _canDamage = true;
	private bool _isBonusUsed = false;
	List<int> pushSides;
	
	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler attached only once
	/// across re-enables.
	/// </summary>
	void OnEnable()
	{
		anim.AnimationCompleted += AnimationCompleted;
	}
	
	void OnDisable()
	{
		anim.AnimationCompleted -= AnimationCompleted;
	}
	
	void AnimationCompleted(tk2dSpriteAnimator SpriteAnimator, tk2dSpriteAnimationClip SpriteAnimationClip)
	{

		if (SpriteAnimationClip.name == "CrabDamage")
		{
			//	доиграл анимацию поворота - возвращаем в статус ожидания
			SpriteAnimator.Play("CrabStay");
			// A stunned crab stays in place after damage; only a crab with a stun count of 1 or
			// less is pushed.
			if (IsStunned <= 1)
			{
				IsStunned = 0;

				MyFieldController.PushCrab(this, pushSides, false);
			}
		}
		else if (SpriteAnimationClip.name == DESTOY_ANIMATION_NAME)
		{
			Destroy(gameObject);
		}
		
	}
	
	#region implemented abstract members of SelectableItem
	
	public override void Damage(TilesDestroyer destroyer)
	{
		StartCoroutine(PerformDamage(destroyer));
	}
	
	public IEnumerator PerformDamage(TilesDestroyer destroyer)
	{
		_isBonusUsed = MyFieldController.IsBonusUsed;

		pushSides = new List<int>();

		foreach (ItemCoords c in MyFieldController.DestroyedThisCombo)
		{
			if (Coords.I == c.I + 1 && Coords.J == c.J)
			{
				pushSides.Add(0);
			}

			if (Coords.I == c.I - 1 && Coords.J == c.J)
			{
				pushSides.Add(2);
			}

			if (Coords.I == c.I && Coords.J == c.J + 1)
			{
				pushSides.Add(1);
			}

			if (Coords.I == c.I && Coords.J == c.J - 1)
			{
				pushSides.Add(3);
			}
		}

		foreach (ItemCoords c in MyFieldController.DestroyedThisComboCrossAndLong)
		{
			if (Coords.I == c.I + 1 && Coords.J == c.J || 
			    Coords.I == c.I - 1 && Coords.J == c.J ||
			    Coords.I == c.I && Coords.J == c.J + 1 ||
			    Coords.I == c.I && Coords.J == c.J - 1)
			{
				// A stun of 3 lasts two Step calls: 3→2 keeps the stunned animation, and 2→1
				// returns the crab to CrabStay.
				IsStunned = 3;
			}
		}
		
		// _canDamage is cleared below for 0.1 s, so overlapping damage calls in one combo lower
		// the lives only once.
		if (_canDamage)
		{
			SetLives(_lives - 1);
			
			if (_lives <= 0)
			{
				MyFieldController.ReleaseCrab(this);
				bool taskContainsCrab = MyFieldController.TaskController.ReportCrabDestroyed(this);
              
				// If the task counts crabs, the object is destroyed at once; otherwise the destroy
				// animation plays and AnimationCompleted destroys it.
				if(!taskContainsCrab)
				{
					if (IsStunned > 0)
					{
						if (anim.IsPlaying(CRAB_STUNNED_ANIMATION))
						{
							anim.Stop();
						}
						IsStunned = 0;
					}
					anim.Play(DESTOY_ANIMATION_NAME);
				}
				else
				{
					Destroy(gameObject);
				}
			}
			else
			{
				AnimateDamage();
			}
		}
		_canDamage = false;
		yield return new WaitForSeconds(0.1f);
		_canDamage = true;
	}

	public void Stun()
	{
		IsStunned = 3;
	}

	public void Step()
	{
		IsStunned--;

		// Clamping at zero lets Step be called every turn on crabs that were never stunned.
		if (IsStunned < 0)
		{
			IsStunned = 0;
		}

		if (IsStunned <= 1)
		{
			anim.Play("CrabStay");
		}
	}

	protected override void OnMoveFinished()
	{		
		base.OnMoveFinished();
		
		anim.Play("CrabStay");
	}

	public override void DamageAsCenter(TilesDestroyer destroyer)
	{
		Debug.Log("Crab damaged as center");
		MyFieldController.ReleaseCrab(this);
	}

	public void SetLives(int count)
	{
		_lives = count;
		
		LivesText.Text = count.ToString();
		LivesText.Commit();
	}
	
	#endregion
	
	#region IPathfindStatusProvider implementation
	/// <summary>
	/// Crabs move only to the four orthogonal neighbours.
	/// </summary>
	public List<ItemCoords> GetAllPossibleMoves()
	{
		List<ItemCoords> result = new List<ItemCoords>();
		
		result = new List<ItemCoords>()
		{
			new ItemCoords(1,0),
			new ItemCoords(-1,0),
			new ItemCoords(0,1),
			new ItemCoords(0,-1)
		};		

		return result;
	}

	/// <summary>
	/// A crab may step only onto a fish that is not on a crab and not in oil. A fish in a conch is
	/// allowed only if it is also on sand.
	/// </summary>
	public bool CanStepOn(BaseItem item)
	{
		bool result = true;
		
		if (!(item is Fish))
		{
			result = false;
		}
		else
		{
			Fish fish = item as Fish;
			if (fish.IsOnCrab() || fish.IsInOil() || (fish.IsInConch() && !fish.IsOnSand()))
			{
				result = false;
			}
		}
		
		return result;
	}
	#endregion

	public void PushTo(ItemCoords coords)
	{
		// Coords is updated before the walk animation starts, so board logic sees the new cell
		// straight away.
		Coords = coords;
		
		MoveTarget = GetLocalPosition(coords);
		
		StartCoroutine(MoveAsync());
	}
	
	public IEnumerator MoveAsync()
	{
		float distanse = (_transform.localPosition - MoveTarget).magnitude;
		anim.Play("CrabWalk");

		// The crab walks at 600 units per second until it is within 5 units, then snaps exactly
		// onto MoveTarget.
		while (distanse > 5f)
		{
			distanse = (_transform.localPosition - MoveTarget).magnitude;

			_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, MoveTarget, Time.deltaTime * 750f * 0.8f);

			yield return null;	
		}
		_transform.localPosition = MoveTarget;

		anim.Play("CrabStay");
	}

	protected override void Update()
	{
		if (_isNeedMove)
		{
			float distance = (_transform.localPosition - _localPosTarget).magnitude;
			
			if (distance > 0f)
			{
				// Here the speed is 300 units per second. MoveTowards lands exactly on the target,
				// so the distance eventually reaches 0 and OnMoveFinished fires.
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, _localPosTarget, Time.deltaTime * 750f * 0.4f);
			}
			else
			{
				_isNeedMove = false;
				OnMoveFinished();
			}
		}
		
		if (IsStunned > 1 && !anim.IsPlaying(CRAB_STUNNED_ANIMATION))
		{
			anim.Play(CRAB_STUNNED_ANIMATION);
		}
	}

	public void AnimateWalk()
	{
		anim.Play("CrabWalk");
	}

	public void AnimateDamage()
	{
		anim.Play("CrabDamage");
	}
}
