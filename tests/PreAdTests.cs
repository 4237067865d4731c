using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class PreAdTests
	{
		// The example's scene 0 on its portrait screen: the store band runs down to image row 415.
		[Fact]
		public void TappingTheStoreBandOpensTheStoreAndTappingBelowItAsksForSceneOne()
		{
			var output = new StringWriter();
			var player = new Player(output, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			player.Start("0");

			player.Run("tap 320 100");
			Assert.Contains("Application.OpenURL: market://search?q=examplestudio", output.ToString());
			Assert.DoesNotContain("build index 1", output.ToString());

			player.Run("tap 320 800");
			Assert.Contains("Scene with build index 1 couldn't be loaded", output.ToString());
		}
	}
}
