// Stand-in for the AppMetrica analytics SDK: the component of the metrica prefab, keeping what is reported.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The analytics object; Instance is the first one made (one is made when there is none).</summary>
public class AppMetrica : MonoBehaviour
{
  private static AppMetrica instance;

  /// <summary>Reported errors as "condition: stack trace".</summary>
  public readonly List<string> Errors = new List<string>();

  public static AppMetrica Instance
  {
    get
    {
      if (instance == null)
      {
        new GameObject("AppMetrica").AddComponent<AppMetrica>();
      }
      return instance;
    }
  }

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
      DontDestroyOnLoad(gameObject);
    }
  }

  public void ReportError(string condition, string stackTrace)
  {
    Errors.Add(condition + ": " + stackTrace);
  }
}
