using UnityEngine;
using Xunit;

public class SmokeTests : World
{
	[Fact]
	public void WorldMenuShowsFourWorlds ()
	{
		Assert.Contains ("button World4", Scenes.Show ());
	}
}
