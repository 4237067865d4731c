// Stand-in for the Google Mobile Ads Unity plugin: a banner that loads, shows and hides, each
// printed through the engine's log with the request it carried. Nothing is fetched; a load
// succeeds unless BannerView.FailLoadsWith is set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom = 1 }

	public enum Gender { Male = 1 }

	public class AdSize
	{
		// The smart banner takes the screen's width and a height to suit it.
		public static readonly AdSize SmartBanner = new AdSize(0, 0, "SmartBanner");
		public static readonly AdSize Banner = new AdSize(320, 50, "Banner");
		public static readonly AdSize Leaderboard = new AdSize(728, 90, "Leaderboard");

		readonly string name;

		AdSize(int width, int height, string name)
		{
			Width = width;
			Height = height;
			this.name = name;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public override string ToString() { return name; }
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		readonly List<string> targeting = new List<string>();

		public override string ToString() { return targeting.Count == 0 ? "no targeting" : string.Join(", ", targeting); }

		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			Builder Add(string item)
			{
				request.targeting.Add(item);
				return this;
			}

			public Builder AddTestDevice(string deviceId) { return Add("test device " + deviceId); }
			public Builder AddKeyword(string keyword) { return Add("keyword " + keyword); }
			public Builder SetGender(Gender gender) { return Add("gender " + gender); }
			public Builder SetBirthday(DateTime birthday) { return Add("birthday " + birthday.ToString("yyyy-MM-dd")); }
			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return Add("child-directed " + tagForChildDirectedTreatment); }
			public Builder AddExtra(string key, string value) { return Add(key + "=" + value); }
			public AdRequest Build() { return request; }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		// When set, every load fails with this message, as when the ad network has no ad to give.
		public static string FailLoadsWith { get; set; }

		readonly string adUnitId;
		readonly AdSize adSize;
		readonly AdPosition position;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			if (FailLoadsWith != null)
			{
				Print("failed to load: " + FailLoadsWith);
				if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = FailLoadsWith });
				return;
			}
			Print("loaded (" + request + ")");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Show() { Print("shown"); }
		public void Hide() { Print("hidden"); }
		public void Destroy() { Print("destroyed"); }

		void Print(string what) { Debug.Log("Banner " + adUnitId + " (" + adSize + ", " + position + "): " + what); }
	}
}
