using System;

/// <summary>
/// Window with a header, a message and a close button. OnWindowClosed fires once the window has
/// closed.
/// </summary>
public class InfoWindow : BaseInfoWindow
{
  public TextMeshController Header;
  public TextMeshController Message;

  public event Action OnWindowClosed;

  public void Init(LangElement header, LangElement message)
  {
    Init(LangManager.GetText(header), LangManager.GetText(message));
  }

  public void Init(string header, string message)
  {
    SetText(Header, header);
    SetText(Message, message);
  }

  protected override void OnButtonClosePressed(tk2dUIItem obj)
  {
    base.OnButtonClosePressed(obj);
    if (OnWindowClosed != null)
    {
      OnWindowClosed();
    }
  }

  private void SetText(TextMeshController textMesh, string text)
  {
    textMesh.ChangeFont(LangManager.GetCurrentFont());
    textMesh.Text = text;
    textMesh.Commit();
  }
}
