using UnityEngine;

/// <summary>
/// Shows the text of Element in the current language and font, on this object's
/// TextMeshController or else its TextMesh. Arguments given to UpdateText fill the text's {0},
/// {1}, ...
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class GUILocalizedText : MonoBehaviour
{
  public LangElement Element;

  private void Start()
  {
    UpdateText();
  }

  public void UpdateText(params object[] args)
  {
    string text = LangManager.GetText(Element);
    if (args != null && args.Length > 0)
    {
      text = string.Format(text, args);
    }

    Font font = LangManager.GetCurrentFont();
    TextMeshController controller = GetComponent<TextMeshController>();
    if (controller != null)
    {
      controller.TryFindTextMesh();
      controller.ChangeFont(font);
      controller.Text = text;
      controller.Commit();
    }
    else
    {
      TextMesh textMesh = GetComponent<TextMesh>();
      if (textMesh.font != font)
      {
        textMesh.font = font;
        textMesh.GetComponent<Renderer>().sharedMaterial = font.material;
      }
      textMesh.text = text;
    }
  }
}
