using System;
using UnityEngine;

public class FieldParticlesController : MonoBehaviour
{
	/// <summary>
	/// Rows are indexed by J and cells within a row by I, as EmmitLigtning reads them.
	/// </summary>
	public EmmiterLine[] BubbleEmmiters;

	public ParticleSystem Bubbles;

	public ParticleSystem Explode;

	public Transform MainFieldParent;

	/// <summary>
	/// Needs at least three systems, because EmmitJar1 emits one particle into each of indices 0 to
	/// 2.
	/// </summary>
	public ParticleSystem[] Jar1;

	/// <summary>
	/// Needs at least three systems, for the same reason as Jar1.
	/// </summary>
	public ParticleSystem[] Jar2;

	/// <summary>
	/// Needs at least four systems, one for each diagonal direction.
	/// </summary>
	public ParticleSystem[] Aquarium1;

	public ParticleSystem[] Aquarium2;

	/// <summary>
	/// Level 1 uses indices 0 to 3, level 2 uses 0 and 5 to 7, and level 3 uses 4 to 7, so up to
	/// eight entries are read.
	/// </summary>
	public ParticleSystem[] Conch;

	/// <summary>
	/// Temporary parent of ObjectsToShake during a shake, so moving it moves them all together.
	/// </summary>
	public Transform ShakePoint;

	public Transform[] ObjectsToShake;

	/// <summary>
	/// Original parent of each ObjectsToShake entry at the same index, restored by
	/// ReleaseTransforms.
	/// </summary>
	private Transform[] _parents;

	/// <summary>
	/// Local positions captured before reparenting, so they are valid in the original parent's
	/// space.
	/// </summary>
	private Vector3[] _defaultPos;

	/// <summary>
	/// ShakePoint's resting local position. Every shake frame is computed from it, so random
	/// offsets never accumulate.
	/// </summary>
	private Vector3 _defaultLocalPosition;

	/// <summary>
	/// True from ShowEchinusEffect until Update finishes the shake. It stops a second call from
	/// reparenting the objects again.
	/// </summary>
	private bool _isShake;

	/// <summary>
	/// Seconds elapsed in the current shake. Each new echinus effect resets it, which extends the
	/// shake.
	/// </summary>
	private float _timer;

	private const float SHAKE_TIME = 1f;

	/// <summary>
	/// Combined delegate of every callback requested during the current shake, invoked once when
	/// the shake ends.
	/// </summary>
	private Action _callback;

	private void Start()
	{
	}

	private void PrepareTransforms()
	{
		// Both arrays are rebuilt on each call, so ObjectsToShake may change between shakes but
		// must keep its length during one.
		_parents = new Transform[ObjectsToShake.Length];
		_defaultPos = new Vector3[ObjectsToShake.Length];
		for (int i = 0; i < ObjectsToShake.Length; i++)
		{
			_parents[i] = ObjectsToShake[i].parent;
			_defaultPos[i] = ObjectsToShake[i].transform.localPosition;
			// Capturing before reparenting keeps the saved values in the original parent's space.
			// The parent setter keeps world position, so nothing jumps on screen.
			ObjectsToShake[i].parent = ShakePoint;
		}
		_defaultLocalPosition = ShakePoint.localPosition;
	}

	private void ReleaseTransforms()
	{
		for (int i = 0; i < ObjectsToShake.Length; i++)
		{
			// The parent is restored first so the saved local position is applied relative to it.
			ObjectsToShake[i].parent = _parents[i];
			ObjectsToShake[i].localPosition = _defaultPos[i];
		}
	}
	
	public void ShowEffect()
	{
		
	}

	private void Update()
	{
		if (_isShake)
		{
			// Integer Random.Range excludes its maximum, so each axis offset runs from -50 to 49.
			Vector3 shakeTarget = _defaultLocalPosition + new Vector3(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(-50, 50));
			// MoveTowards caps the step at deltaTime*500. At 60 fps that is about 8.3 units, so
			// the point sits at most about 8.3 units from rest, in a new random direction each
			// frame.
			ShakePoint.transform.localPosition = Vector3.MoveTowards(_defaultLocalPosition, shakeTarget, Time.deltaTime * 500f);
			// The timer is checked before it is advanced, so the shake ends on the first frame
			// after at least one second has built up.
			if (_timer < 1f)
			{
				_timer += Time.deltaTime;
				return;
			}
			_isShake = false;
			_timer = 0f;
			// Objects are released before the callback runs, so the callback sees them back in
			// their original hierarchy.
			ReleaseTransforms();
			// Requires a non-null combined callback, because it is invoked without a check.
			_callback();
		}
	}

	public void ShowEchinusEffect(ItemCoords coords, Action callback)
	{
		// A call during a running shake keeps the callbacks already queued. A call while idle
		// drops any delegate left from an earlier shake.
		Action previous = _isShake ? _callback : null;
		if (!_isShake)
		{
			// Reparent only at the start of a shake. Repeating it mid-shake would record
			// ShakePoint as the original parent.
			PrepareTransforms();
		}
		_isShake = true;
		// Restarting the timer makes overlapping calls stretch the shake to one second after the
		// latest call.
		_timer = 0f;
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		// Moves the burst 50 units toward negative z. For example, cell (2,3) gives
		// (160,-240,-50).
		positionByItemCoords -= new Vector3(0f, 0f, 50f);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		for (int i = 0; i < 2; i++)
		{
			particle = default(ParticleSystem.Particle);
			particle.position = positionByItemCoords;
			// Two large flashes of 500 to 700 units with random rotation. They come from the
			// Explode system but use white instead of its start color.
			particle.size = UnityEngine.Random.Range(500f, 700f);
			particle.color = Color.white;
			particle.rotation = UnityEngine.Random.Range(0f, 359f);
			particle.startLifetime = Explode.startLifetime;
			particle.lifetime = Explode.startLifetime;
			Explode.Emit(particle);
		}
		for (int j = 0; j < 50; j++)
		{
			// Bubbles are scattered from -20 to 19 units around the cell on each axis.
			float offsetX = (float)UnityEngine.Random.Range(-20, 20);
			float offsetY = (float)UnityEngine.Random.Range(-20, 20);
			Vector3 position = new Vector3(offsetX, offsetY, 0f);
			ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
			particle2.position = positionByItemCoords + position;
			particle2.size = UnityEngine.Random.Range(30f, 40f);
			particle2.startLifetime = Bubbles.startLifetime;
			particle2.color = Bubbles.startColor;
			particle2.rotation = Bubbles.startRotation;
			particle2.lifetime = Bubbles.startLifetime;
			// The direction components each run from -1 to 1 and are not normalized, then they are
			// scaled by a whole-number speed from 300 to 499. So diagonal bubbles can fly up to
			// about 1.41 times faster than axis-aligned ones.
			particle2.velocity = new Vector3((float)UnityEngine.Random.Range(-1f, 1f), (float)UnityEngine.Random.Range(-1f, 1f), 0f) * (float)UnityEngine.Random.Range(300, 500);
			particle = particle2;
			Bubbles.Emit(particle);
		}
		// Delegate addition ignores a null side, so on a fresh shake this is just the new
		// callback.
		_callback = previous + callback;
	}

	public void EmitBubbles(ItemCoords coords)
	{
		// A smaller burst than the echinus one, with no shake or z shift: one flash using
		// Explode's start size and color, plus ten bubbles.
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		particle.position = positionByItemCoords;
		particle.size = Explode.startSize;
		particle.color = Explode.startColor;
		particle.rotation = UnityEngine.Random.Range(0f, 369f);
		particle.startLifetime = Explode.startLifetime;
		particle.lifetime = Explode.startLifetime;
		Explode.Emit(particle);
		for (int i = 0; i < 10; i++)
		{
			float offsetX = (float)UnityEngine.Random.Range(-20, 20);
			float offsetY = (float)UnityEngine.Random.Range(-20, 20);
			Vector3 position = new Vector3(offsetX, offsetY, 0f);
			ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
			particle2.position = positionByItemCoords + position;
			particle2.size = UnityEngine.Random.Range(30f, 40f);
			particle2.startLifetime = Bubbles.startLifetime;
			particle2.color = Bubbles.startColor;
			particle2.rotation = Bubbles.startRotation;
			particle2.lifetime = Bubbles.startLifetime;
			// Unlike the echinus bubbles, the speed here comes from the Bubbles system's
			// startSpeed setting.
			particle2.velocity = new Vector3((float)UnityEngine.Random.Range(-1f, 1f), (float)UnityEngine.Random.Range(-1f, 1f), 0f) * Bubbles.startSpeed;
			particle = particle2;
			Bubbles.Emit(particle);
		}
	}

	private Vector3 GetPostitionByItemCoords(ItemCoords coords)
	{
		float x = (float)(coords.I * 80);
		float y = (float)(-coords.J * 80);
		return new Vector3(x, y, 0f);
	}

	public void EmmitJar1(ItemCoords coords)
	{
		// Three particles leave the same point, each using its own system's start size, color and
		// lifetime. One goes up at 90 to 120, one goes down-right at (60,-60), about 84.9 in
		// speed, and one goes left at 80.
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		particle.position = positionByItemCoords;
		particle.size = Jar1[0].startSize;
		particle.color = Jar1[0].startColor;
		particle.startLifetime = Jar1[0].startLifetime;
		particle.lifetime = Jar1[0].startLifetime;
		particle.velocity = Vector3.up * UnityEngine.Random.Range(90f, 120f);
		ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
		particle2.position = positionByItemCoords;
		particle2.size = Jar1[1].startSize;
		particle2.color = Jar1[1].startColor;
		particle2.startLifetime = Jar1[1].startLifetime;
		particle2.lifetime = Jar1[1].startLifetime;
		particle2.velocity = new Vector3(1f, -1f, 0f) * 60f;
		ParticleSystem.Particle particle3 = default(ParticleSystem.Particle);
		particle3.position = positionByItemCoords;
		particle3.size = Jar1[2].startSize;
		particle3.color = Jar1[2].startColor;
		particle3.startLifetime = Jar1[2].startLifetime;
		particle3.lifetime = Jar1[2].startLifetime;
		particle3.velocity = Vector3.left * 80f;
		Jar1[0].Emit(particle);
		Jar1[1].Emit(particle2);
		Jar1[2].Emit(particle3);
	}

	public void EmmitJar2(ItemCoords coords)
	{
		// Same pattern and velocities as EmmitJar1, applied to the Jar2 systems.
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		particle.position = positionByItemCoords;
		particle.size = Jar2[0].startSize;
		particle.color = Jar2[0].startColor;
		particle.startLifetime = Jar2[0].startLifetime;
		particle.lifetime = Jar2[0].startLifetime;
		particle.velocity = Vector3.up * UnityEngine.Random.Range(90f, 120f);
		ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
		particle2.position = positionByItemCoords;
		particle2.size = Jar2[1].startSize;
		particle2.color = Jar2[1].startColor;
		particle2.startLifetime = Jar2[1].startLifetime;
		particle2.lifetime = Jar2[1].startLifetime;
		particle2.velocity = new Vector3(1f, -1f, 0f) * 60f;
		ParticleSystem.Particle particle3 = default(ParticleSystem.Particle);
		particle3.position = positionByItemCoords;
		particle3.size = Jar2[2].startSize;
		particle3.color = Jar2[2].startColor;
		particle3.startLifetime = Jar2[2].startLifetime;
		particle3.lifetime = Jar2[2].startLifetime;
		particle3.velocity = Vector3.left * 80f;
		Jar2[0].Emit(particle);
		Jar2[1].Emit(particle2);
		Jar2[2].Emit(particle3);
	}

	public void EmmitAquarium1(ItemCoords coords)
	{
		// Four particles spread out to the four diagonals, one for each Aquarium1 system at
		// indices 0 to 3.
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		particle.position = positionByItemCoords;
		particle.size = Aquarium1[0].startSize;
		particle.color = Aquarium1[0].startColor;
		particle.startLifetime = Aquarium1[0].startLifetime;
		particle.lifetime = Aquarium1[0].startLifetime;
		// Halving up plus left gives a length of about 0.707, so the 90 to 120 range becomes
		// roughly 64 to 85 in actual speed.
		particle.velocity = (Vector3.up + Vector3.left) / 2f * UnityEngine.Random.Range(90f, 120f);
		ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
		particle2.position = positionByItemCoords;
		particle2.size = Aquarium1[1].startSize;
		particle2.color = Aquarium1[1].startColor;
		particle2.startLifetime = Aquarium1[1].startLifetime;
		particle2.lifetime = Aquarium1[1].startLifetime;
		particle2.velocity = (Vector3.up + Vector3.right) / 2f * 70f;
		ParticleSystem.Particle particle3 = default(ParticleSystem.Particle);
		particle3.position = positionByItemCoords;
		particle3.size = Aquarium1[2].startSize;
		particle3.color = Aquarium1[2].startColor;
		particle3.startLifetime = Aquarium1[2].startLifetime;
		particle3.lifetime = Aquarium1[2].startLifetime;
		particle3.velocity = (Vector3.down + Vector3.right) / 2f * 60f;
		ParticleSystem.Particle particle4 = default(ParticleSystem.Particle);
		particle4.position = positionByItemCoords;
		particle4.size = Aquarium1[3].startSize;
		particle4.color = Aquarium1[3].startColor;
		particle4.startLifetime = Aquarium1[3].startLifetime;
		particle4.lifetime = Aquarium1[3].startLifetime;
		particle4.velocity = (Vector3.down + Vector3.left) / 2f * 60f;
		Aquarium1[0].Emit(particle);
		Aquarium1[1].Emit(particle2);
		Aquarium1[2].Emit(particle3);
		Aquarium1[3].Emit(particle4);
	}

	public void EmmitLigtning(ItemCoords coords, LightType type, int[] clamp, int[] maxSize)
	{
		BubbleEmmiters[coords.J].Cell[coords.I].PlayLighting(type, clamp, maxSize);
	}

	public void EmmitConch(ItemCoords coords, int conchLevel)
	{
		// Builds the same four diagonal particles as EmmitAquarium1 from Conch[0] to Conch[3].
		// conchLevel then picks which systems receive them, and any level other than 1, 2 or 3
		// emits nothing.
		Vector3 positionByItemCoords = GetPostitionByItemCoords(coords);
		ParticleSystem.Particle particle = default(ParticleSystem.Particle);
		particle.position = positionByItemCoords;
		particle.size = Conch[0].startSize;
		particle.color = Conch[0].startColor;
		particle.startLifetime = Conch[0].startLifetime;
		particle.lifetime = Conch[0].startLifetime;
		particle.velocity = (Vector3.up + Vector3.left) / 2f * UnityEngine.Random.Range(90f, 120f);
		ParticleSystem.Particle particle2 = default(ParticleSystem.Particle);
		particle2.position = positionByItemCoords;
		particle2.size = Conch[1].startSize;
		particle2.color = Conch[1].startColor;
		particle2.startLifetime = Conch[1].startLifetime;
		particle2.lifetime = Conch[1].startLifetime;
		particle2.velocity = (Vector3.up + Vector3.right) / 2f * 70f;
		ParticleSystem.Particle particle3 = default(ParticleSystem.Particle);
		particle3.position = positionByItemCoords;
		particle3.size = Conch[2].startSize;
		particle3.color = Conch[2].startColor;
		particle3.startLifetime = Conch[2].startLifetime;
		particle3.lifetime = Conch[2].startLifetime;
		particle3.velocity = (Vector3.down + Vector3.right) / 2f * 60f;
		ParticleSystem.Particle particle4 = default(ParticleSystem.Particle);
		particle4.position = positionByItemCoords;
		particle4.size = Conch[3].startSize;
		particle4.color = Conch[3].startColor;
		particle4.startLifetime = Conch[3].startLifetime;
		particle4.lifetime = Conch[3].startLifetime;
		particle4.velocity = (Vector3.down + Vector3.left) / 2f * 60f;
		if (conchLevel == 1)
		{
			Conch[0].Emit(particle);
			Conch[1].Emit(particle2);
			Conch[2].Emit(particle3);
			Conch[3].Emit(particle4);
		}
		if (conchLevel == 2)
		{
			// Level 2 keeps the first particle on Conch[0] and sends the others to Conch[5] to
			// Conch[7] with those systems' sizes. Their color and lifetime still come from
			// Conch[1] to Conch[3].
			particle2.size = Conch[5].startSize;
			particle3.size = Conch[6].startSize;
			particle4.size = Conch[7].startSize;
			Conch[0].Emit(particle);
			Conch[5].Emit(particle2);
			Conch[6].Emit(particle3);
			Conch[7].Emit(particle4);
		}
		if (conchLevel == 3)
		{
			// Level 3 sends all four particles to Conch[4] to Conch[7] and again swaps only the
			// sizes.
			particle.size = Conch[4].startSize;
			particle2.size = Conch[5].startSize;
			particle3.size = Conch[6].startSize;
			particle4.size = Conch[7].startSize;
			Conch[4].Emit(particle);
			Conch[5].Emit(particle2);
			Conch[6].Emit(particle3);
			Conch[7].Emit(particle4);
		}
	}
}
