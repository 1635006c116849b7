/// <summary>
/// Asks whether to leave the game. The caller decides what ExitButton does; the close button
/// just closes the window.
/// </summary>
public class GameExitWindow : BaseInfoWindow
{
  public tk2dUIItem ExitButton;
}
