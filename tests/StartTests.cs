using Xunit;

public class StartTests
{
  [Fact]
  public void ThePlayersStartReachesTheMenuWithThePlayersDataLoaded()
  {
    World.Start();

    Assert.Equal("menu", World.Scene);
    Assert.Equal(5, UserDataHolder.GetLives());
    Assert.NotNull(AppController.GetInstance().WindowsController);
  }
}
