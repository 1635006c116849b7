using UnityEngine;

namespace MobileEventTracker
{
  /// <summary>
  /// Every SendInterval milliseconds asks the tracker's PackageSender to post the next batch.
  /// </summary>
  public class PackageSenderWorker : MonoBehaviour, IConfigurable
  {
    public Configuration Configuration { get; set; }

    private float _elapsed;

    private void Update()
    {
      if (Configuration == null)
      {
        return;
      }

      _elapsed += Time.deltaTime;
      if (_elapsed * 1000f >= Configuration.SendInterval)
      {
        _elapsed = 0f;
        EventTracker.Instance.PackageSender.SendPackage();
      }
    }
  }
}
