using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sea anemone that stays in its cell. A hit is never fatal: after a turn in which it was hit it
/// sends stars onto plain fish, three after a neighbouring match and five after a direct hit.
/// </summary>
public class Actinia : BaseItem
{
  private const float STAR_FLY_TIME = 0.3f;

  private int _starsToCreate;
  private List<Fish> _flyingStars;

  /// <summary>
  /// In bonus selection mode a tap offers the actinia to the field.
  /// </summary>
  private void OnMouseDown()
  {
    MyFieldController.OnAnotherItemSelect(this);
  }

  public override void Damage(TilesDestroyer destroyer)
  {
    _starsToCreate = Constants.ACTINIA_STARS_FORCED;
    destroyer.OnSingleTileDamaged(this, false);
  }

  public override void DamageAsNearItem(TilesDestroyer destroyer)
  {
    _starsToCreate = Mathf.Max(_starsToCreate, Constants.ACTINIA_STARS_SIMPLE);
    destroyer.OnSingleTileDamaged(this, false);
  }

  /// <summary>
  /// Picks random fish from the shared candidates and takes them out of the list, so two actinias
  /// never choose the same fish. The stars land in WaitParticles.
  /// </summary>
  public void CreateStars(List<Fish> candidates)
  {
    _flyingStars = new List<Fish>();
    for (int i = 0; i < _starsToCreate && candidates.Count > 0; i++)
    {
      int index = Random.Range(0, candidates.Count);
      _flyingStars.Add(candidates[index]);
      candidates.RemoveAt(index);
    }
    _starsToCreate = 0;
  }

  public IEnumerator WaitParticles()
  {
    if (_flyingStars != null && _flyingStars.Count > 0)
    {
      SoundManager.PlaySound(SoundType.Star);
      yield return new WaitForSeconds(STAR_FLY_TIME);
      foreach (Fish fish in _flyingStars)
      {
        fish.SetStarState(true);
      }
      _flyingStars = null;
    }
  }
}
