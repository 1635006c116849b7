/*
 * Boss that shows its health through an HP bar, a three-stage sprite and sounds. It plays damage,
 * toss and drop reactions by forcing the scale of IdleAnimationHelper along DamagedCurve or
 * DropCurve, stopping the idle animation first and restarting it when the curve ends.
 */
using UnityEngine;

public class Octopus : BaseBoss
{
    public tk2dSpriteAnimator Animator;
    public OctopusAnimationHelper IdleAnimationHelper;

    public AnimationCurve DamagedCurve;
    public AnimationCurve DropCurve;

    public Octopus(int maxLives) : base(maxLives)
    {
        MaxLives = maxLives;
        CurLives = maxLives;
        RefreshHPBar();
    }

    public override void DamageBoss()
    {
        base.DamageBoss();

        // CurLives is read after base.DamageBoss, so a hit that leaves zero lives plays the death
        // sound.
        if (CurLives > 0)
        {
            SoundManager.PlaySound(SoundType.game_boss_damage);
        }
        else
        {
            SoundManager.PlaySound(SoundType.game_boss_death);
        }

        RefreshSpriteWithHealth();
    }

    private void RefreshHPBar()
    {
        // Bar width is the HP fraction and its color goes from BarColors[0] at zero to
        // BarColors[1] at full; e.g. 5 of 10 lives gives a half-width bar colored halfway between
        // them.
        float val = (float)CurLives / MaxLives;
        HPBar.ClipRect = new Rect(0, 0, val, 1);
        HPBar.color = Color.Lerp(BarColors[0], BarColors[1], val);
    }

    public override void PlayDamageAnimation()
    {
        IdleAnimationHelper.Stop();
        base.PlayDamageAnimation();
        IdleAnimationHelper.PrepareForceScale();
    }

    public override void PlayTossAnimation()
    {
        IdleAnimationHelper.Stop();
        // The toss reuses the damage animation and only adds the throw sound.
        base.PlayDamageAnimation();
        IdleAnimationHelper.PrepareForceScale();
        SoundManager.PlaySound(SoundType.game_boss_throw);
    }

    protected override void DamagedAnimationUpdate()
    {
        if (_damagedTimer < 1)
        {
            _damagedTimer += Time.deltaTime * _damageSpeed;
            IdleAnimationHelper.ForceScale(DamagedCurve.Evaluate(_damagedTimer));
        }
        else
        {
            _damagedTimer = 0;
            IdleAnimationHelper.ForceScale(1.0f);
            _mode = AnimationMode.Idle;
            IdleAnimationHelper.Play();
        }

    }

    protected override void DropAnimationUpdate()
    {
        if (_dropTimer < 1)
        {
            _dropTimer += Time.deltaTime * _damageSpeed;
            IdleAnimationHelper.ForceScale(DropCurve.Evaluate(_dropTimer));
        }
        else
        {
            _dropTimer = 0;
            IdleAnimationHelper.ForceScale(1.0f);
            _mode = AnimationMode.Idle;
            IdleAnimationHelper.Play();
        }
    }

    private void RefreshSpriteWithHealth()
    {
        // E.g. 3 of 10 lives is 0.3, not above it, so octopus_03 is shown.
        float val = (float)CurLives / MaxLives;
        if (val > 0.7f)
        {
            MainSprite.SetSprite("octopus_01");
        }
        else if (val > 0.3f)
        {
            MainSprite.SetSprite("octopus_02");
        }
        else
        {
            MainSprite.SetSprite("octopus_03");
        }
    }
}
