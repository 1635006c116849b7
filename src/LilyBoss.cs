/*
 * Boss that reacts to damage with a scale pulse driven by _scaleCurve and swaps its mesh among
 * three HP-based states, playing an explosion on each swap; its drop animation returns straight to
 * idle.
 */
using UnityEngine;

public class LilyBoss : BaseBoss
{
    [SerializeField]
    protected Transform _lilyTransfrom;
    [SerializeField]
    private AnimationCurve _scaleCurve;
    [SerializeField]
    private Mesh[] _stateMeshes;
    [SerializeField]
    private MeshFilter _meshFilter;
    [SerializeField]
    private GameObject _emmiter;
    [SerializeField]
    private ParticleSystem _explode;
    private int _prevState;

    public LilyBoss(int maxLives) : base(maxLives)
    {
    }

    protected override void DamagedAnimationUpdate()
    {
        // The timer runs from 0 to 1 at _damageSpeed per second; at the end the scale is set back
        // to 1 and idle resumes.
        if (_damagedTimer < 1)
        {
            _damagedTimer += _damageSpeed * Time.deltaTime;
            _lilyTransfrom.localScale = Vector3.one * _scaleCurve.Evaluate(_damagedTimer);
        }
        else
        {
            _lilyTransfrom.localScale = Vector3.one;
            _mode = AnimationMode.Idle;
            _damagedTimer = 0;
        }
    }

    protected override void DropAnimationUpdate()
    {
        _mode = AnimationMode.Idle;
    }


    public override void DamageBoss()
    {
        base.DamageBoss();
        RefreshMeshWithHP();
    }

    protected override void Update()
    {
        base.Update();
        // Any Space key press during play calls DamageBoss.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            DamageBoss();
        }
    }

   


    void RefreshMeshWithHP()
    {
        // An HP fraction above 0.7 gives state 0, above 0.3 state 1, else state 2; e.g. 7 of 10
        // lives is 0.7, not above it, so state 1. _prevState starts at 0, so nothing changes at
        // full HP, the emitter once on is not turned off here, and three meshes are needed.
        float relLives = (float)CurLives / MaxLives;
        int state = 0;
        if (relLives > 0.7f)
        {
            state = 0;
        }
        else if(relLives > 0.3f)
        {
            state = 1;
        }
        else
        {
            state = 2;
        }

        if(_prevState != state)
        {
            _prevState = state;
            _meshFilter.sharedMesh = _stateMeshes[state];
            if (state > 0)
            {
                _emmiter.SetActive(true);
            }
            _explode.Play();
        }
    }

}
