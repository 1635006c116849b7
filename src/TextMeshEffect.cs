/// <summary>
/// Effect that TextMeshController draws with copies of its text.
/// </summary>
public enum TextMeshEffect
{
  None,
  Outline,
  Shadow
}
