using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Example;
using GoogleMobileAds.Api;
using QualeNix;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The Android start-up and exit ads, the banners and the level logs, against the ad server
	// stand-in on a free loopback port, which the proxy setting points the ad hosts at.
	public class AdsTests : PlayerTest, IDisposable
	{
		const string Global = "_KC Global Variable - do not destroy";
		readonly StringWriter served = new StringWriter();
		readonly IWebProxy proxy = HttpClient.DefaultProxy;
		readonly AdServer server;

		public AdsTests()
		{
			server = new AdServer(0, served);
			ProxyTo(server.Port);
			Host.RequestWait = 20f;
			Application.platform = RuntimePlatform.Android;
		}

		public void Dispose()
		{
			server.Dispose();
			Host.RequestWait = 0f;
			HttpClient.DefaultProxy = proxy;
			BannerView.FailLoadsWith = null;
			QualatraLevelLogs.instance = null;
		}

		Player NewPlayer()
		{
			var p = new Player(output, data);
			Application.platform = RuntimePlatform.Android;
			return p;
		}

		static void ProxyTo(int port) { HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port); }

		// A loopback port that nothing listens on: the ad server is down.
		static int ClosedPort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static bool AsksForSceneOne(string printed)
		{
			return printed.Contains("Loaded scene 1") || printed.Contains("Scene with build index 1 couldn't be loaded");
		}

		const string AdDrawn = "Texture '' at x=50 y=0 w=540 h=960";

		// The game's time limits for an answer run on frames, and a frame waits for the ad server's
		// answers up to twenty real seconds, so a loaded machine's slow answer is still in time.

		[Fact]
		public void TheStartUpAdCarriesTheAboutQueryIsCachedAndDrawnAndItsUpperBandOpensTheRedirectLink()
		{
			player.Start("0");
			Assert.Contains(AdDrawn, Run("wait 3", "show"));
			Assert.Contains("POST http://prilaren.android.ads.example/android/ad/pread/pread.pl gps_adid=&gps_adlt=false&own_apps=&app_ver=com.example.promoapp&app_name=prilaren&sysos=", served.ToString());
			Assert.Contains("&vakc=47&vaam=65and6122GoogleADv221&vaac=20140919&vaym=10059&vaap=104&vakcva=121&vawa=20141206&vagps=6587000&r_adtype=p&pl=y", served.ToString());
			Assert.True(File.Exists(Path.Combine(data, "prepostad", "com.example.adapp.jpg")));

			string printed = Run("tap 320 100", "wait 0.5");
			Assert.Contains("POST http://prilaren.android.ads.example/android/ad/pread/redirect.pl?com.example.adapp ", served.ToString());
			Assert.Contains("Application.OpenURL: market://details?id=com.example.adapp", printed);
			Assert.True(AsksForSceneOne(printed));
		}

		[Fact]
		public void TheCloseButtonLoadsTheNextScene()
		{
			player.Start("0");
			Run("wait 3");
			string printed = Run("tap 631 8");
			Assert.True(AsksForSceneOne(printed));
			Assert.DoesNotContain("OpenURL", printed);
			Assert.DoesNotContain("redirect.pl", served.ToString());
		}

		// A picture cached on an earlier start is shown; with none the next scene comes at once.
		[Fact]
		public void WithTheServerDownACachedAdIsShownOrTheNextSceneLoadsAtOnce()
		{
			player.Start("0");
			Run("wait 3");
			ProxyTo(ClosedPort());
			player = NewPlayer();
			player.Start("0");
			Assert.Contains(AdDrawn, Run("wait 3", "show"));

			Directory.Delete(Path.Combine(data, "prepostad"), true);
			player = NewPlayer();
			int from = output.ToString().Length;
			player.Start("0");
			string printed = output.ToString().Substring(from) + Run("wait 1", "show");
			Assert.True(AsksForSceneOne(printed));
			Assert.DoesNotContain(AdDrawn, printed);
		}

		// A server that takes the request and never answers: after the two seconds allowed for an
		// answer the request counts as failed, and with nothing cached the next scene loads. Here
		// a frame waits only its own time, as in the player. An answer without a picture's address
		// (no ad to show) goes on to the next scene too.
		[Fact]
		public void AnUnansweredAdRequestTimesOutAndTheNextSceneLoads()
		{
			Host.RequestWait = 0f;
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			ProxyTo(((IPEndPoint)silent.LocalEndpoint).Port);
			player.Start("0");
			Assert.False(AsksForSceneOne(Run("wait 1.5")));
			Assert.True(AsksForSceneOne(Run("wait 1")));
			silent.Stop();

			var empty = new TcpListener(IPAddress.Loopback, 0);
			empty.Start();
			Task.Run(() =>
			{
				using (TcpClient c = empty.AcceptTcpClient())
				using (var r = new StreamReader(c.GetStream()))
				{
					int length = 0;
					for (string line; (line = r.ReadLine()) != "";)
						if (line.StartsWith("Content-Length:")) length = int.Parse(line.Substring(15));
					r.ReadBlock(new char[length], 0, length);
					c.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
				}
			});
			ProxyTo(((IPEndPoint)empty.LocalEndpoint).Port);
			Host.RequestWait = 20f;
			player = NewPlayer();
			player.Start("0");
			Assert.True(AsksForSceneOne(Run("wait 1")));
			empty.Stop();
		}

		[Fact]
		public void APremiumAppSkipsTheAd()
		{
			var optimizer = new GameObject("Optimize Screen Resolution");
			optimizer.AddComponent<OptimizeScreen>();
			var go = new GameObject("Call Java Bridge");
			go.SetActive(false);
			var bridge = go.AddComponent<CallJavaBridge>();
			bridge.GlobalVariables = Host.Prefab(new GameObject("GlobalVariables"));
			bridge.GlobalVariables.AddComponent<GlobalVariables>();
			bridge.nextLevel = 1;
			bridge.premiumApp = true;
			go.SetActive(true);

			string printed = Run("wait 0.5");
			Assert.True(GameObject.Find(Global).GetComponent<GlobalVariables>().premiumApp);
			Assert.True(AsksForSceneOne(printed));
			Assert.Equal("", served.ToString());
		}

		// Escape closes the start-up ad as its close button does. On a second visit to scene 0 the
		// global object is there: the exit ad, and closing quits.
		[Fact]
		public void TheSecondVisitShowsTheExitAdAndClosingItQuits()
		{
			player.Start("0");
			Assert.True(AsksForSceneOne(Run("wait 3", "key Escape")));
			player.Start("0");
			Assert.Contains(AdDrawn, Run("wait 3", "show"));
			Assert.Contains("POST http://prilaren.android.ads.example/android/ad/postad/postad.pl ", served.ToString());
			Assert.Equal("postad", GameObject.Find(Global).GetComponent<GlobalVariables>().global_postpread);

			Assert.Contains("Application.Quit", Run("tap 631 8", "wait 0.1"));
		}

		// The AdMob adapter takes the build id's store unit; a failed load reports an error, the
		// next ShowAd builds a new banner whose load gives adOK, and a removed banner is not OK.
		[Fact]
		public void TheAdMobBannerUsesTheStoreUnitAndReportsLoadsAndFailures()
		{
			var global = new GameObject(Global).AddComponent<GlobalVariables>();
			global.global_app_build_id = "com.example.promoapp.amazon";
			var admob = new GameObject("AdMob").AddComponent<QualatraAdMobAndroidIOSAdapter>();
			admob.adMobPublisherIdAmazon = "amazon-unit";
			Run("wait 0");

			BannerView.FailLoadsWith = "No fill";
			admob.ShowAd();
			Assert.Contains("Banner amazon-unit (SmartBanner, Bottom): failed to load: No fill", output.ToString());
			Assert.Equal("error", admob.CheckAd());

			BannerView.FailLoadsWith = null;
			admob.ShowAd();
			Assert.Contains("Banner amazon-unit (SmartBanner, Bottom): loaded (no targeting)", output.ToString());
			Assert.Equal("adOK", admob.CheckAd());
			admob.RemoveAd();
			Assert.Contains("Banner amazon-unit (SmartBanner, Bottom): hidden", output.ToString());
			Assert.Equal("adNotOK", admob.CheckAd());
		}

		// On iPhone the Adx adapter takes the iOS unit; a 640x960 screen at the assumed 96 dpi is
		// a tablet, so the banner is a leaderboard.
		[Fact]
		public void TheAdxBannerUsesThePlatformUnitAndTheScreenSize()
		{
			Application.platform = RuntimePlatform.IPhonePlayer;
			var go = new GameObject("Adx");
			go.SetActive(false);
			var adx = go.AddComponent<QualatraAdxAdapter>();
			adx.adxPublisherIdIOS = "ios-unit";
			adx.background = new Texture2D(8, 8) { name = "Backdrop" };
			go.SetActive(true);

			adx.ShowAd();
			Assert.Contains("Banner ios-unit (Leaderboard, Bottom): loaded", output.ToString());
			Assert.Equal("adOK", adx.CheckAd());
			Assert.Contains("Texture 'Backdrop'", Run("wait 0", "show"));
			BannerView.FailLoadsWith = "No fill";
			adx.RefreshAd();
			Assert.Equal("error", adx.CheckAd());
			Assert.DoesNotContain("Backdrop", Run("wait 0", "show"));
		}

		// Without the global object the built-in app query goes to the built-in app's host, with
		// it the app's own name and query; offline nothing is sent.
		[Fact]
		public void AFinishedLevelIsLoggedWithTheAppQueryUnlessOffline()
		{
			var logs = new GameObject("Level Logs").AddComponent<QualatraLevelLogs>();
			Run("wait 0");
			logs.makeLog(3, 2);
			Run("wait 0.5");
			Assert.Contains("POST http://qualatragameessentials.android.adserver.example/android/ad/pread/a.pl a=3&g=2&own_apps=com.example.Guns|com.example.OrbWarsStarBattle&app_ver=com.example.test&r_adtype=l&app_name=test&", served.ToString());

			var global = new GameObject(Global).AddComponent<GlobalVariables>();
			global.global_app_name = "prilaren";
			global.global_app_query = "app_name=prilaren&r_adtype=p";
			logs.makeLog(5, 2);
			Run("wait 0.5");
			Assert.Contains("POST http://prilaren.android.adserver.example/android/ad/pread/a.pl a=5&g=2&app_name=prilaren&r_adtype=p", served.ToString());

			Application.internetReachability = NetworkReachability.NotReachable;
			logs.makeLog(4, 2);
			Run("wait 0.5");
			Assert.DoesNotContain("a=4", served.ToString());
		}

		// On Windows Phone the set-up fills the global values: the app name lower-cased and cut to
		// letters and digits, the bundle id without spaces.
		[Fact]
		public void OnWindowsPhoneThePreAdSetUpFillsTheGlobalValues()
		{
			Application.platform = RuntimePlatform.WP8Player;
			var go = new GameObject("Post Pre Ad");
			go.SetActive(false);
			var setup = go.AddComponent<PostPreAdWindowsPhone>();
			setup.GlobalVariables = Host.Prefab(new GameObject("GlobalVariables"));
			setup.GlobalVariables.AddComponent<GlobalVariables>();
			setup.myAppName = "My Game 2!";
			setup.myBundleIdentifier = "com.example.my game";
			setup.premiumApp = true;
			go.SetActive(true);

			GlobalVariables global = GameObject.Find(Global).GetComponent<GlobalVariables>();
			Assert.Equal("pread", global.global_postpread);
			Assert.True(global.premiumApp);
			Assert.Equal("mygame2", global.global_app_name);
			Assert.Equal("com.example.mygame", global.global_app_build_id);
		}
	}
}
