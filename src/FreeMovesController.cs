using UnityEngine;

/// <summary>
/// Remembers whether free moves or time were taken during the current level. It lives in the
/// level's scene, so each level starts with a new one.
/// </summary>
public class FreeMovesController : MonoBehaviour
{
  private static FreeMovesController _instance;

  public bool IsFreeMovesUsedInThisGame;

  public static FreeMovesController Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new GameObject("FreeMovesController").AddComponent<FreeMovesController>();
      }
      return _instance;
    }
  }
}
