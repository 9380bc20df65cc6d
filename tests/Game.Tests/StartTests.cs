using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

// The start as a new user, from App's own start to the first location and one of its zooms, driven as the
// Player drives it (clicks by name, typed keys), checking the game's own state after each step.
[Collection("game")]
public class StartTests
{
	static List<Profile> ProfileList
	{
		get { return (List<Profile>)typeof(Profiles).GetField("m_Profiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}

	static FieldInfo CurrentIndex
	{
		get { return typeof(Profiles).GetField("m_CurrentIndex", BindingFlags.NonPublic | BindingFlags.Static); }
	}

	[Fact]
	public void NewUserStartsAGameAndOpensAZoom()
	{
		// The game boots once per process, as the Player starts it (GameRun): App made the publisher logo, which went
		// on at once (no splash.ini names a logo) to loading, whose continue zone led to the main menu.
		GameRun.Ready();
		// Only the first three boot levels are checked.
		Assert.Equal(new[] { "publisher_logo", "loading", "main_menu" }, GameRun.BootLevels.Take(3));
		Host host = GameRun.Host;

		// A new user: the profiles are read from an empty save folder (as App.Init does), then the main menu.
		string configHome = GameRun.ConfigHome;
		string folder = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		// Taken before Load replaces the profiles, for the finally block to put back.
		List<Profile> profiles = new List<Profile>(ProfileList);
		object currentIndex = CurrentIndex.GetValue(null);
		List<string> levels = new List<string>();
		// Kept in a variable so the same delegate is removed from LevelLoaded in finally.
		Action<string> onLevel = levels.Add;
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
		Engine.LevelLoaded += onLevel;
		try
		{
			string saves = Profiles.GetSavePath();
			Assert.StartsWith(folder, saves);
			// Load reports false when the folder holds no profile.
			Assert.False(Profiles.Load());
			App.LoadLevel("main_menu");
			host.Wait(0.5f);
			// Errors logged before this point are not counted by the check at the end.
			GameRun.ClearLog();
			Assert.Equal("main_menu", GameRun.Top());

			// no profile: the menu asks for a name
			host.Wait(1.5f);
			Assert.Equal("newProfile", GameRun.Top());
			Assert.Null(Profiles.current);

			// the empty name is refused: Return keeps the dialog, OK is disabled; no profile is made
			host.Key("Return");
			host.Click("m_btnOk");
			host.Wait(1);
			Assert.Equal("newProfile", GameRun.Top());
			Assert.Null(Profiles.current);
			// The refused name leaves no profile file behind.
			Assert.Empty(Directory.GetFiles(saves, "*.xml"));

			// a name typed in
			host.TypeText("Tom");
			host.Click("m_btnOk");
			host.Wait(1);
			Assert.Equal("main_menu", GameRun.Top());
			Assert.Equal("Tom", Profiles.current.name);
			Assert.True(File.Exists(Path.Combine(saves, "Tom.xml")));

			// Play (the closed region opens under the mouse) -> mode_select_2
			host.Click("m_regionPlayClosed");
			host.Click("m_regionPlayOpened");
			host.Wait(1);
			Assert.Equal("mode_select_2", GameRun.Top());

			// the first mode (Regular) -> App.StartPlaying -> the intro movie
			host.Click("m_btAccept");
			host.Wait(1);
			// The first mode is game type 0.
			Assert.Equal(0, Profiles.current.options.gameType);
			Assert.Equal("00_intro", GameRun.Top());
			// its subtitle shows while it plays
			host.Wait(1);
			GameObject subtitle = Host.FindActive("Subtitle text");
			Assert.True(subtitle.GetComponent<Renderer>().enabled);
			Assert.Equal("The New Age has fallen.", subtitle.GetComponent<TextMesh>().text);

			// the movie skipped -> 01_prison, the first location
			host.Click("skip_button");
			host.Wait(2);
			Assert.Equal("01_prison", GameRun.Top());
			Assert.Equal("01_prison", Profiles.current.lastLevel);

			// looking in the window plays its movie, which ends; then the tutorial question (Regular mode): no
			host.Click("m_zoneLookInWindow");
			// Long enough for the window's movie to end before the question is asked.
			host.Wait(13);
			Assert.Equal("yesno_dialog", GameRun.Top());
			host.Click("m_btnCancel");
			host.Wait(1);
			Assert.Equal("01_prison", GameRun.Top());
			// Declining the tutorial still marks it complete.
			Assert.True(Tutorial2.isComplete);

			// a zone of the location opens its zoom over it
			host.Click("m_zoneZoomNote");
			host.Wait(2);
			Assert.Equal(new[] { "01_prison", "01_zoom_note" }, Host.ScreenStackContents().Select(s => s.name));

			// closing the zoom returns to the location
			host.Click("close_button");
			host.Wait(2);
			Assert.Equal(new[] { "01_prison" }, Host.ScreenStackContents().Select(s => s.name));
			Assert.Null(GameObject.Find("01_zoom_note"));

			// and another: the mattress (its OnLeave uses the inventory panel's lock button)
			host.Click("m_zoneZoomMattress");
			host.Wait(2);
			Assert.Equal(new[] { "01_prison", "01_zoom_mattress" }, Host.ScreenStackContents().Select(s => s.name));
			host.Click("close_button");
			host.Wait(2);
			Assert.Equal(new[] { "01_prison" }, Host.ScreenStackContents().Select(s => s.name));

			Assert.Equal(new[] { "main_menu", "newProfile", "mode_select_2", "00_intro", "01_prison", "yesno_dialog", "01_zoom_note", "01_zoom_mattress" },
				levels.Where(id => !id.EndsWith("_panel")));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
		}
		finally
		{
			// the running game's profiles and save folder come back; the next test starts again from the main menu
			Engine.LevelLoaded -= onLevel;
			// The game's own config home is restored, not whatever the variable held at the start
			// of this test.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
			ProfileList.Clear();
			ProfileList.AddRange(profiles);
			CurrentIndex.SetValue(null, currentIndex);
			GameRun.Dirty = true;
			// Only an IOException on delete is ignored, so a leftover temporary folder does not
			// fail the test.
			try { Directory.Delete(folder, true); } catch (IOException) { }
		}
	}
}
