using System;
using System.IO;
using Xunit;

public class StartTests
{
  /// <summary>
  /// The player itself, as `dotnet run --project player` starts it: from the preloader to the menu
  /// with the saved player's data, then a typed `look`.
  /// </summary>
  [Fact]
  public void ThePlayersStartReachesTheMenuWithThePlayersDataLoaded()
  {
    World.Start();
    UserDataHolder.OnSucessLoginedFirstTime();
    AppController.GetInstance().StartBattle();
    var output = new StringWriter();
    Console.SetIn(new StringReader("look\nquit\n"));
    Console.SetOut(output);

    try
    {
      World.NewProcess();
      Assert.Equal(0, Program.Main(new string[0]));
    }
    finally
    {
      Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    Assert.Contains("> menu", output.ToString());
    Assert.Contains("coins: 1150  lives: 4", output.ToString());
    Assert.Contains("PlayButtonIfGuest", output.ToString());
  }
}
