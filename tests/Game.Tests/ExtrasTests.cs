using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

// The bonus menu reached as a player reaches it, by finishing the standard game: its art saved, a wallpaper and a
// screensaver set, each with its message. The profile's game state comes back afterwards.
[Collection("game")]
public class ExtrasTests
{
	static Host Player { get { return GameRun.Host; } }

	static string Message()
	{
		Assert.Equal("message_dialog", GameRun.Top());
		// The root-name filter keeps the dialog's own text when other objects named m_textMesh are
		// loaded too.
		return Engine.Objects.First(o => o.name == "m_textMesh" && o.transform.root.name == "message_dialog").GetComponent<TextMesh>().text;
	}

	static void Click(string name)
	{
		Player.Click(name);
		// One second after each click lets the next dialog or screen come up before the following
		// assert reads the top.
		Player.Wait(1);
	}

	[Fact]
	public void ExtrasAfterTheGameSaveArtAndSetWallpaperAndScreensaver()
	{
		// the user's Pictures folder (HOME is the tests' own folder)
		string pictures = Path.Combine(GameRun.ConfigHome, "Pictures");
		Directory.CreateDirectory(pictures);
		GameRun.OnTheGame(() =>
		{
			// the main menu tells that the standard game is finished once a process (another test may have finished it),
			// before the bonus chapter is visited (other tests visit it)
			GameState.Remove("101_order_den_visited");
			// The field is static, so once the message has been shown it stays set for the rest of
			// the process unless it is reset here.
			typeof(MainMenuScreen).GetField("m_seCompleteMessageAlredyShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			Profiles.current.lastLevel = "01_prison";
			App.StartPlaying();
			Player.Wait(2);
			App.LoadLevel("32_zoom_tree_ladder");
			Player.Wait(2);
			try
			{
				// From here on, the log counts only what the ending and the bonus menu write;
				// AssertNoErrors reads it at the end.
				GameRun.ClearLog();
				GameRun.ApplyTool("27_grow_up", "m_zoneApplyGrow");
				Player.Wait(8);
				Click("m_zoneClickCultists");
				Player.Click("skip_button");
				Player.Wait(4);
				Assert.Equal(Localization.GetString("standart_game_finished", "common"), Message());
				Click("m_btnOk");
				Player.Move(Host.CentreOf("m_regionUnlockClosed"));
				Click("m_regionUnlockOpened");
				Assert.Equal("ce_menu", GameRun.Top());

				Click("m_btnSaveArt");
				// Only the end of the message is compared, and the file has to land under the test
				// HOME's Pictures folder.
				Assert.EndsWith("1.jpg", Message());
				Assert.True(File.Exists(Path.Combine(pictures, "1.jpg")));
				Click("m_btnOk");
				Click("m_btnWallpaters");
				Click("m_btnSetWallpaper");
				Assert.Equal(Localization.GetString("WALLPAPER_SET", "common"), Message());
				Click("m_btnOk");
				Click("m_btnScreensavers");
				Click("m_btnSetScreensaver");
				Assert.Equal(Localization.GetString("SCREENSAVER_SET", "common"), Message());
				GameRun.AssertNoErrors();
			}
			finally
			{
				// The tool is removed even when an assert fails; the game state that OnTheGame
				// puts back is a separate store.
				Tools.Remove("27_grow_up");
			}
		});
	}
}
