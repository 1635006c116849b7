using UnityEngine;

namespace WindowsTest
{
  /// <summary>
  /// A test in the windows tester scene for one window type; the tester runs it on the window it
  /// opens for that type.
  /// </summary>
  public class BaseWindowTest : MonoBehaviour
  {
    [SerializeField]
    private WindowType _windowType;

    public WindowType GetWindowType()
    {
      return _windowType;
    }

    public virtual void RunTest(BaseWindow bw)
    {
      Debug.Log(GetType().Name + ": testing " + _windowType + " window " + bw.name);
    }
  }
}
