using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A level button of the special season map: it shows the level's stars and whether it is open,
/// and on a progress reset hides its stars one by one before it reports its name.
/// </summary>
public class SpecialSeasonPlayButtonWithAnimation : MonoBehaviour
{
  private const float STAR_HIDE_TIME = 0.2f;

  public tk2dUIItem Button;
  public GameObject[] Stars;
  public GameObject Lock;

  public event Action<string> OnAnimationFinished;

  /// <summary>
  /// A level is open once every level before it is passed.
  /// </summary>
  public void Refresh(int level)
  {
    Lock.SetActive(level > SpecialSeasonUserDataHolder.GetOpenedLevel());
    int stars = SpecialSeasonUserDataHolder.GetStarsForLevel(level);
    for (int i = 0; i < Stars.Length; i++)
    {
      Stars[i].SetActive(i < stars);
    }
  }

  /// <summary>
  /// The event always comes in a later frame, after the caller has finished its own setup.
  /// </summary>
  public void ReportReset()
  {
    StartCoroutine(ResetAnimation());
  }

  private IEnumerator ResetAnimation()
  {
    for (int i = Stars.Length - 1; i >= 0; i--)
    {
      yield return new WaitForSeconds(STAR_HIDE_TIME);
      Stars[i].SetActive(false);
    }
    yield return null;
    if (OnAnimationFinished != null)
    {
      OnAnimationFinished(name);
    }
  }
}
