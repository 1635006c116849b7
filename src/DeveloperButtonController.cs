/// <summary>
/// Inherits the base behaviour, which deactivates its own GameObject on Start.
/// </summary>
public class DeveloperButtonController : BaseDeveloperGUI
{
}
