// Engine stand-in (UnityEngine.UI): the uGUI components the game names — plain holders.
namespace UnityEngine.UI
{
  public class Text : MonoBehaviour
  {
    public string text = "";
  }
  public class RawImage : MonoBehaviour
  {
    public Texture texture;
  }
}
