using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class PreAdTests : PlayerTest
	{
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
