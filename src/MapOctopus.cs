/*
 * Octopus boss on the special-season map that plays a bomb-drop animation when the season resets.
 * The reset stores the callback, stops the idle bob animation and enters PrepareForDrop. Update
 * then squashes the sprite along two curves, switches to BombFly, and each frame moves and scales
 * the bomb toward its target. On arrival it emits two explosion particles, runs the callback,
 * hides the bomb and restarts the idle animation. The mode field is the whole state machine; Idle
 * does nothing in Update.
 */
using UnityEngine;
using System;

public class MapOctopus : BaseSpecialSeasonMapBoss
{
    private OctopusAnimationHelper _animationHelper;

    [SerializeField]
    private Transform _bombParent;

    [SerializeField]
    private Transform _bombTarget;

    [SerializeField]
    private Vector2 _targetScale;

    [SerializeField]
    private ParticleSystem _explode;

    [SerializeField]
    private AnimationCurve _prepareX;
    [SerializeField]
    private AnimationCurve _prepareY;

    private tk2dSlicedSprite _mainSprite;
    private tk2dSprite _bombSprite;
    private ExplodeShaker _shaker;

    private Transform _fire;
    private Vector3 _defaultFirePosition;

    private AnimationMode _mode;

    private float _timer;

    /// <summary>
    /// Guarded by the helper reference, so the lookups run once, whether Start or the reset call
    /// comes first.
    /// </summary>
    protected override void FindComponents()
    {
        if (_animationHelper == null)
        {
            _animationHelper = GetComponent<OctopusAnimationHelper>();
            _bombSprite = _bombParent.GetComponent<tk2dSprite>();
            _fire = _bombParent.GetChild(0);
            _defaultFirePosition = _fire.localPosition;
            _mainSprite = GetComponent<tk2dSlicedSprite>();
            _shaker = GetComponent<ExplodeShaker>();
        }
    }

    void Start()
    {
        FindComponents();
    }

    public override void ResetSpecialSeasonWithAnimation(Action callback)
    {
        base.ResetSpecialSeasonWithAnimation(callback);

        _animationHelper.Stop();
        _mode = AnimationMode.PrepareForDrop;
    }


    void Update()
    {
        if(_mode == AnimationMode.BombFly)
        {
            FlyBombUpdateUpdate();
        }
        else if(_mode == AnimationMode.PrepareForDrop)
        {
            PrepareForDropUpdate();
        }

    }


    void PrepareForDropUpdate()
    {
        if(_timer < 1.0f)
        {
            // At 5 units per second the timer climbs from 0 to 1 in about 0.2 s. The last frame
            // may push it slightly past 1 before the curves are evaluated.
            _timer += Time.deltaTime * 5.0f;
            _mainSprite.scale = new Vector2(_prepareX.Evaluate(_timer), _prepareY.Evaluate(_timer));
        }
        else
        {
            _mode = AnimationMode.BombFly;
        }
    }


    void FlyBombUpdateUpdate()
    {
        float distance;
        int i;
        ParticleSystem.Particle prt;

        distance = (_bombParent.position - _bombTarget.position).magnitude;
        // MoveTowards never overshoots, so the bomb ends on the target and the distance drops to 1
        // or less, which ends the flight.
        if (distance > 1.0f)
        {
            _bombParent.position = Vector3.MoveTowards(_bombParent.position, _bombTarget.position, Time.deltaTime * 750.0f);
            _bombSprite.scale = Vector2.MoveTowards(_bombSprite.scale, _targetScale, Time.deltaTime * 5.0f);
            // The fire child's offset follows the bomb's current scale, so it stays at the same
            // spot on the resized sprite. For example, a default offset of (10, 20) at scale (0.5,
            // 0.5) becomes (5, 10).
            _fire.localPosition = new Vector3(_defaultFirePosition.x * _bombSprite.scale.x, _defaultFirePosition.y * _bombSprite.scale.y, _defaultFirePosition.z);
        }
        else
        {
            _mode = AnimationMode.Idle;

            // Two particles are emitted by hand at the target, each with a random size of 500 to
            // 700 and a random rotation of 0 to 359. Their lifetime equals the system's start
            // lifetime, so each begins at full life.
            for (i = 0; i < 2; i++)
            {

                prt = new ParticleSystem.Particle();

                prt.position = _bombTarget.position;
                prt.size = UnityEngine.Random.Range(500.0f, 700.0f);
                prt.color = Color.white;
                prt.rotation = UnityEngine.Random.Range(0f, 359f);
                prt.startLifetime = _explode.startLifetime;
                prt.lifetime = _explode.startLifetime;

                _explode.Emit(prt);
            }
            // Runs the callback and restarts the idle animation before the bomb object is hidden.
            OnShakeEffectEnds();


            _bombParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Calls the stored callback without clearing it, unlike the base FireCallback, then returns to
    /// Idle and restarts the helper's bob animation.
    /// </summary>
    private void OnShakeEffectEnds()
    {
            if(_callback != null)
            {
                _callback();
            }


        _mode = AnimationMode.Idle;
        _animationHelper.Play();
    }

    enum AnimationMode
    {
        Idle,
        PrepareForDrop,
        BombFly
    }
}
