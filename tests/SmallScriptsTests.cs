using System;
using System.Globalization;
using System.IO;
using DG.Tweening;
using DartWheelGame;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The smaller scripts: the Rotator level, saved positions, escape, orientation and the helpers.
	public class SmallScriptsTests
	{
		readonly StringWriter output = new StringWriter();
		readonly Player player;

		public SmallScriptsTests()
		{
			player = new Player(output, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			DataManager.instance.level = null;
		}

		void Frame() { player.Run("wait 0"); }

		static GameObject Child(string name, GameObject parent)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		// The saved position comes back on a later Start, from player prefs and from the file, the
		// file under a decimal-comma culture and read twice.
		[Fact]
		public void ALaterStartPlacesTheMarkerAtTheSavedPosition()
		{
			player.Start("PreAd");
			var marker = new GameObject("Marker");
			Func<bool, SaveLoad> saver = prefs =>
			{
				var s = new GameObject("Save").AddComponent<SaveLoad>();
				s.useplayerprefs = prefs;
				s.recordstring = "Best";
				s.filename = "record.txt";
				s.RecordPosition = marker;
				return s;
			};

			saver(true).WriteRecord(new Vector3(1.5f, 2.5f, 3.5f));
			SaveLoad later = saver(true);
			Frame();
			Assert.Equal("(1.5, 2.5, 3.5)", later.savedposition.ToString());
			Assert.Equal("(1.5, 2.5, 3.5)", GameObject.Find("Marker(Clone)").transform.position.ToString());

			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				SaveLoad writer = saver(false);
				Frame();
				writer.WriteRecord(new Vector3(1.5f, -2.25f, 3f));
				SaveLoad reader = saver(false);
				Frame();
				Assert.Equal(new Vector3(1.5f, -2.25f, 3f), reader.savedposition);
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Resources", "record.txt")));

				writer.WriteRecord(new Vector3(4f, 5f, 6f));
				Assert.Equal(new Vector3(4f, 5f, 6f), reader.LoadedRecord());
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		// CameraFollow, Destroy, DisableGameObject, StarsEffect and DWGForcePosition.
		[Fact]
		public void ObjectHelpersFollowExpireHideSpawnAndStick()
		{
			player.Start("PreAd");
			var target = new GameObject("Target");
			target.transform.position = new Vector3(2, 0, 0);
			var cam = new GameObject("Follower");
			cam.transform.position = new Vector3(5, 1, -10);
			cam.AddComponent<CameraFollow>().targetObject = target;
			var temporary = new GameObject("Temporary");
			temporary.AddComponent<global::Destroy>().time = 0.5f;
			var parent = new GameObject("Parent");
			parent.transform.position = new Vector3(3, 3, 0);
			Child("Stuck", parent).AddComponent<DWGForcePosition>().relativePosition = new Vector3(0, -1, 0);
			Frame();

			target.transform.position = new Vector3(10, 4, 0);
			Frame();
			Assert.Equal(new Vector3(13, 1, -10), cam.transform.position);
			Assert.Equal(new Vector3(3, 2, 0), GameObject.Find("Stuck").transform.position);

			player.Run("wait 0.3");
			Assert.True(temporary);
			player.Run("wait 0.3");
			Assert.False(temporary);

			var holder = new GameObject("Holder");
			holder.transform.position = new Vector3(1, 2, 0);
			var stars = holder.AddComponent<StarsEffect>();
			stars.starsEffectPrefab = new GameObject("Stars");
			stars.CreateStarsEffect();
			Transform burst = GameObject.Find("Stars(Clone)").transform;
			Assert.Equal((holder.transform, new Vector3(1, 2, 0)), (burst.parent, burst.position));

			holder.AddComponent<DisableGameObject>().DisableThis();
			Assert.False(holder.activeInHierarchy);
		}

		// UIExtension.SetSize grows around the pivot, Dot finds neighbours by ID, and Shape's
		// counter starts from zero.
		[Fact]
		public void SizeNeighboursAndCounter()
		{
			player.Start("PreAd");
			var rect = new GameObject("Panel").AddComponent<RectTransform>();
			rect.pivot = new Vector2(0.25f, 0.5f);
			rect.offsetMax = new Vector2(100, 50);
			UIExtension.SetSize(rect, new Vector2(200, 50));
			Assert.Equal((-25f, 175f, 200f, 50f), (rect.offsetMin.x, rect.offsetMax.x, rect.rect.width, rect.rect.height));

			Func<int, Dot> dot = id =>
			{
				var d = new GameObject("Dot " + id).AddComponent<Dot>();
				d.ID = id;
				return d;
			};
			Dot a = dot(1), b = dot(2), c = dot(3), sameIdAsB = dot(2);
			a.dAdjacent.Add(null);
			a.dAdjacent.Add(b);
			Assert.True(a.AdjacentOf(b) && a.AdjacentOf(sameIdAsB));
			Assert.False(a.AdjacentOf(c));
			Assert.Same(b, a.GetDotAdjacent(2));
			Assert.Null(a.GetDotAdjacent(3));

			var shape = new GameObject("Shape").AddComponent<Shape>();
			shape.counter = 5;
			Frame();
			Assert.Equal(0, shape.counter);
		}
	}
}
