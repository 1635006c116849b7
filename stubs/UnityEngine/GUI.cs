// Engine stand-in (UnityEngine): immediate-mode GUI — nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
  public class GUIStyleState
  {
    public Texture2D background { get; set; }
    public Color textColor { get; set; }
  }

  public class GUIStyle
  {
    public GUIStyleState normal { get; set; } = new GUIStyleState();
    public GUIStyleState onNormal { get; set; }
    public GUIStyleState onHover { get; set; }
    public GUIStyleState onActive { get; set; }
    public GUIStyleState onFocused { get; set; }
    public TextAnchor alignment { get; set; }
    public int fontSize { get; set; }
  }

  public static class GUI
  {
    /// <summary>
    /// Both Button overloads always return false, while Unity's return true on the frame the button
    /// is clicked.
    /// </summary>
    public static bool Button(Rect position, string text) => false;
    public static bool Button(Rect position, string text, GUIStyle style) => false;
    public static void Label(Rect position, string text) { }
    public static string TextArea(Rect position, string text) => text;
  }
}
