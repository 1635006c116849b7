// Engine stand-in (UnityEngine.UI): the uGUI components the game names — plain holders.
namespace UnityEngine.UI
{
  public class Graphic : MonoBehaviour
  {
    public Color color = Color.white;
    public Material material;
  }
  public class Text : Graphic
  {
    public string text = "";
    public Font font;
    public int fontSize = 14;
    public TextAnchor alignment;
  }
  public class RawImage : Graphic
  {
    public Texture texture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
  }
  public class Image : Graphic
  {
    public Sprite sprite;
    public float fillAmount = 1;
  }
}
