using UnityEngine;

/// <summary>
/// Base of the bosses that sit over a 2x2 block of fish. It keeps the lives and the HP bar and runs
/// the damaged and drop animations, which the subclasses draw.
/// </summary>
public abstract class BaseBoss : BaseItem
{
  /// <summary>
  /// Animation lengths per second for the damaged and drop animations.
  /// </summary>
  protected const float _damageSpeed = 2f;

  public tk2dClippedSprite HPBar;
  public Color[] BarColors;

  public int MaxLives;
  public int CurLives;

  protected float _damagedTimer;
  protected float _dropTimer;
  protected AnimationMode _mode;

  protected enum AnimationMode
  {
    Idle,
    Damaged,
    Drop
  }

  protected BaseBoss(int maxLives)
  {
    MaxLives = maxLives;
    CurLives = maxLives;
  }

  /// <summary>
  /// Sets the lives for the level; the boss starts unhurt.
  /// </summary>
  public void SetMaxHP(int hp)
  {
    MaxLives = hp;
    CurLives = hp;
    RefreshBar();
  }

  /// <summary>
  /// Takes one life, never going below zero, and plays the damaged animation.
  /// </summary>
  public virtual void DamageBoss()
  {
    if (CurLives > 0)
    {
      CurLives--;
    }
    RefreshBar();
    PlayDamageAnimation();
  }

  public virtual void PlayDamageAnimation()
  {
    _damagedTimer = 0;
    _mode = AnimationMode.Damaged;
  }

  public virtual void PlayTossAnimation()
  {
    _dropTimer = 0;
    _mode = AnimationMode.Drop;
  }

  /// <summary>
  /// The bar is clipped to the share of lives left and tinted from the first colour to the second.
  /// </summary>
  private void RefreshBar()
  {
    if (HPBar != null && MaxLives > 0)
    {
      float val = (float)CurLives / MaxLives;
      HPBar.ClipRect = new Rect(0, 0, val, 1);
      if (BarColors != null && BarColors.Length > 1)
      {
        HPBar.color = Color.Lerp(BarColors[0], BarColors[1], val);
      }
    }
  }

  protected virtual void Update()
  {
    switch (_mode)
    {
      case AnimationMode.Damaged:
        DamagedAnimationUpdate();
        break;
      case AnimationMode.Drop:
        DropAnimationUpdate();
        break;
    }
  }

  protected abstract void DamagedAnimationUpdate();

  protected abstract void DropAnimationUpdate();
}
