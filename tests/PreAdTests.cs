using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class PreAdTests : PlayerTest
	{
		// The example's scene 0 on its portrait screen: the store band runs down to image row 415.
		[Fact]
		public void TappingTheStoreBandOpensTheStoreAndTappingBelowItAsksForSceneOne()
		{
			player.Start("0");

			player.Run("tap 320 100");
			Assert.Contains("Application.OpenURL: market://search?q=examplestudio", output.ToString());
			Assert.DoesNotContain("Loaded scene 1", output.ToString());

			player.Run("tap 320 800");
			Assert.Contains("Loaded scene 1", output.ToString());
		}

		// A quit leaves "FromEnrty" at 99; on the next start the back key goes on from the pre-ad.
		[Fact]
		public void AfterAQuitTheBackKeyAsksForSceneOne()
		{
			PlayerPrefs.SetInt("FromEnrty", 99);
			player.Start("0");

			player.Run("key Escape");
			Assert.Contains("Loaded scene 1", output.ToString());
		}
	}
}
