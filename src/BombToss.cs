/*
 * Flies a bomb sprite toward a target fish and, on arrival, converts that fish. SetTarget
 * activates the bomb, stores the target, and picks a sprite coloured for the target type. Update
 * then moves it each frame until it is within 10 units, and Finish applies the type and echinus
 * moves. Finish also decrements the field controller's BombTossCounter.
 */
using UnityEngine;

public class BombToss : BaseItem
{
	public Fish 	target;
	public ItemType targetType;
	public int		Moves;

	int angle;	
	public void SetTarget(Fish target, int moves, ItemType targetType)
	{
		gameObject.SetActive(true);

		this.target = target;
		this.targetType = targetType;
		Moves = moves;
		
		transform.LookAt(target.transform);
		// The rotation from LookAt is replaced here by a rotation about Z only, using angle.
		transform.rotation = Quaternion.Euler(0, 0, angle);

		string spriteName = "bomb";

		// Types without a case, including non-fish types, keep the plain "bomb" sprite.
		switch (targetType)
		{
		case ItemType.FishRed:
			spriteName = "bomb_red";
			break;
		case ItemType.FishGreen:
			spriteName = "bomb_green";
			break;
		case ItemType.FishBlue:
			spriteName = "bomb_blue";
			break;
		case ItemType.FishYellow:
			spriteName = "bomb_yellow";
			break;
		case ItemType.FishPurple:
			spriteName = "bomb_purple";
			break;
		case ItemType.FishOrange:
			spriteName = "bomb_orange";
			break;
		case ItemType.FishWhite:
			spriteName = "bomb_white";
			break;
		}
		
		MainSprite.SetSprite(spriteName);
	}

	public void Update()
	{
		if (target != null)
		{
			float distance = (_transform.localPosition - target.transform.localPosition).magnitude;
			
			if (distance > 10f)
			{
				// The speed is 750 × 0.6666667 ≈ 500 local units per second, so at 60 fps the bomb
				// moves about 8.3 units per frame.
				_transform.localPosition = Vector3.MoveTowards(_transform.localPosition, target.transform.localPosition, Time.deltaTime * 750f * 0.6666667f);
			}
			else
			{
				Finish();
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void Finish()
	{
		// Fish changes go before the counter decrement, so the type and echinus state are already
		// applied when the counter drops.
		target.Type = targetType;
		target.SetEchinusState(Moves);
		MyFieldController.BombTossCounter --;
		gameObject.SetActive(false);
	}
}
