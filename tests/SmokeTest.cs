using Xunit;

public class SmokeTest
{
	[Fact]
	public void Builds()
	{
		Assert.Equal(0, GlobalInfo.MainGameInfo.currentMission);
	}
}
