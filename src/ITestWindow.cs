/// <summary>
/// A window that the windows tester can put into a given state before it is shown.
/// </summary>
public interface ITestWindow
{
}
