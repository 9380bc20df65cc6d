using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

// Menus, dialogs and in-game panels used as the player uses them on the running game (clicks by name through the
// Player's host), checking the game's own state after each step. The profile's game state comes back afterwards.
[Collection("game")]
public class UiTests
{
	static Host Player { get { return GameRun.Host; } }

	static void Play(string level)
	{
		Profiles.current.lastLevel = level;
		App.StartPlaying();
		Player.Wait(2);
	}

	[Fact]
	public void LanguageOkWritesAppIniAndCloses()
	{
		GameRun.OnTheGame(() =>
		{
			// app.ini is written beside the data folder: a temporary install folder, not build/
			string dataPath = Engine.DataPath;
			string install = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(install, "Data"));
			// Choosing a language changes the profile's option; it is put back and saved in
			// finally.
			int language = Profiles.current.options.language;
			try
			{
				// app.ini goes beside the data folder, so pointing DataPath into a temporary
				// install keeps the real one untouched.
				Engine.DataPath = Path.Combine(install, "Data");
				Player.Wait(1);
				GameRun.ClearLog();
				// The closed region opens under the mouse, so the mouse is moved there before the
				// opened region is clicked.
				Player.Move(Host.CentreOf("m_regionOptionsClosed"));
				Player.Click("m_regionOptionsOpened");
				Player.Wait(1);
				Player.Click("m_buttonLanguage");
				Player.Wait(1);
				Assert.Equal("language_options", GameRun.Top());

				Player.Click("m_langFr");
				Player.Click("m_buttonOK");
				Player.Wait(1);
				Assert.Equal("message_dialog", GameRun.Top());
				// Trim, so a line ending after the pair does not matter.
				Assert.Equal("language = FR", File.ReadAllText(Path.Combine(install, "app.ini")).Trim());
				Player.Click("m_btnOk");
				Player.Wait(1);
				Assert.Equal("options", GameRun.Top());
				GameRun.AssertNoErrors();
			}
			finally
			{
				Engine.DataPath = dataPath;
				Profiles.current.options.language = language;
				Profiles.current.Save();
				Directory.Delete(install, true);
			}
		});
	}

	[Fact]
	public void HintFliesToTheCandidateOnTheFirstClick()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			GameState.Set("01_prison_ferret_found", true);
			IngamePanel.Reload();
			// With the cooldown at 0, the hint button works at once.
			IngamePanel.instance.hintCooldown = 0;
			Player.Wait(0.5f);
			// The candidate is taken before the click, to compare with where the circle ends up.
			Vector2? candidate = ((Scene)App.screenStack.Top()).HintCandidate();
			Assert.NotNull(candidate);

			// the ferret, the sparkles' flight, then the circle on the candidate for a while
			GameRun.ClearLog();
			Player.Click("m_hintButton");
			Player.Wait(3.5f);
			// This reads a private field by name; a rename makes GetField return null.
			Sprite circle = (Sprite)typeof(IngamePanel).GetField("m_hintCircle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IngamePanel.instance);
			Assert.True(circle.visible);
			Assert.Equal(candidate.Value, (Vector2)circle.transform.position);
			GameRun.AssertNoErrors();
		});
	}

	[Fact]
	public void BackButtonClosesAZoom()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			App.LoadScreen("01_zoom_mattress");
			Player.Wait(2);
			Assert.Equal("01_zoom_mattress", GameRun.Top());

			GameRun.ClearLog();
			Player.Click("m_buttonBack");
			Player.Wait(2);
			Assert.Equal("01_prison", GameRun.Top());
			GameRun.AssertNoErrors();
		});
	}

	[Fact]
	public void StrategyGuideOpensOverTheKnowledgeBox()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			Player.Click("m_regionKnowledgeBoxPortal");
			Player.Wait(1.5f);
			Assert.Equal("knowledge_pieces", GameRun.Top());

			// the box fades out under the guide (its paper closes), and comes back
			GameRun.ClearLog();
			Player.Click("m_buttonStrategyGuide");
			Player.Wait(1.5f);
			Assert.Equal("strategy_guide", GameRun.Top());
			Player.Click("m_btnClose");
			Player.Wait(1.5f);
			Assert.Equal("knowledge_pieces", GameRun.Top());
			GameRun.AssertNoErrors();
		});
	}

	// The guide's chapter opened on its first page, and Next turns to the second.
	[Fact]
	public void StrategyGuideNextTurnsThePage()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			GameRun.ClearLog();
			Player.Click("m_buttonStrategyGuide");
			Player.Wait(1.5f);
			Player.Click(Host.CentreOf(GameObject.Find("m_chapters").transform.Find("text").gameObject), 0);
			Player.Wait(1);
			Assert.Equal("1", GameObject.Find("m_pageIndexText").GetComponent<TextMesh>().text);
			Player.Click("m_buttonNext");
			Player.Wait(1);
			Assert.Equal("2", GameObject.Find("m_pageIndexText").GetComponent<TextMesh>().text);
			GameRun.AssertNoErrors();
		});
	}

	// The glove note (added by the table at night) shows its first two layers in the diary, and four once the glued
	// glove is had.
	[Fact]
	public void DiaryShowsThePageLayersReached()
	{
		const string page = "chapter_04/10_zoom_tabel_glove_note";
		// Counts every visible m_elements_ sprite among all objects, not only the journal's.
		Func<int> layersShown = () => Engine.Objects.Count(o => o.name.StartsWith("m_elements_") && o.GetComponent<Sprite>().visible);
		GameRun.OnTheGame(() =>
		{
			// Set before the level loads, so the table is in its night state.
			GameState.Set("10_location_in_night", true);
			Play("01_prison");
			App.LoadLevel("10_zoom_table");
			Player.Wait(2);
			try
			{
				GameRun.ClearLog();
				Player.Click("m_zoneOpenDiary");
				Player.Wait(2);
				Assert.Equal("journal", GameRun.Top());
				Assert.Equal(page, ThiefJournal.Instance.currentPage);
				Assert.Equal(2, layersShown());

				Player.Click("m_buttonClose");
				Player.Wait(1);
				Tools.Add("12_glu_glove");
				Player.Click("m_zoneOpenDiary");
				Player.Wait(2);
				Assert.Equal(4, layersShown());
				GameRun.AssertNoErrors();
			}
			finally
			{
				Tools.Remove("12_glu_glove");
				// Opening the diary added this page to the profile's journal; it is removed so the
				// profile stays as it was.
				Profiles.current.journal.RemovePage(page);
			}
		});
	}

	[Fact]
	public void HiddenObjectIsFoundByClickingIt()
	{
		GameRun.OnTheGame(() =>
		{
			// the note that opens the cabinet's list was found
			GameState.Set("07_zoom_window_ho_note_found", true);
			Play("08_cabinet_ho");
			Assert.True(HiddenObjectPanel.visible);
			Assert.Contains("item_shark", HiddenObjectPanel.instance.taskDescriptions.Keys);

			GameRun.ClearLog();
			Player.Click("item_shark");
			Player.Wait(4);
			// A found hidden object is stored as 1 under the cabinet's key for that item.
			Assert.Equal(1f, (float)GameState.Get("08_cabinet_ho[item_shark]fnd", 0f));
			Assert.True(GameState.Has("08_cabinet_ho_complete"));
			GameRun.AssertNoErrors();
		});
	}

	// Exit to menu from the in-game menu: the main menu slides the in-game panel off the screen, and a click where its
	// diary stood opens nothing; Continue brings the panel back, its diary opening the journal.
	[Fact]
	public void ExitToMenuSlidesThePanelAwayUntilContinued()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			// Taken while the panel is in place, to click the same point once it has slid away.
			Vector2 diary = Host.CentreOf("m_zoneOpenDiary");
			GameRun.ClearLog();
			Player.Click("m_menuButton");
			Player.Wait(1);
			Player.Click("m_btnExit");
			Player.Wait(1);
			Player.Click("m_btnOk");
			Player.Wait(2);
			Assert.Equal("main_menu", GameRun.Top());
			Player.Click(diary, 0);
			Player.Wait(1);
			Assert.Equal("main_menu", GameRun.Top());

			Player.Click("m_regionPlayClosed");
			Player.Click("m_regionPlayOpened");
			Player.Wait(2);
			Player.Click("m_zoneOpenDiary");
			Player.Wait(2);
			Assert.Equal(new[] { "01_prison", "journal" }, Host.ScreenStackContents().Select(s => s.name));
			GameRun.AssertNoErrors();
		});
	}

	// 10_order_den's first visit: its movie skipped, the deep fade, then its tip.
	[Fact]
	public void OrderDenFirstVisitEndsWithItsTip()
	{
		GameRun.OnTheGame(() =>
		{
			// Both states removed, so the den plays as a first visit: its movie, the fade and the
			// tip.
			GameState.Remove("10_order_den" + global::Screen.SUFIX_VISITED);
			GameState.Remove(Scene_10_order_den.GS_FIRST_FADE_DISPLAYED);
			GameRun.ClearLog();
			Play("10_order_den");
			Player.Click("skip_button");
			Player.Wait(6);
			Assert.Equal(Localization.GetString("10_on_first_visit", "tips"), GameObject.Find("m_tipText").GetComponent<TextMesh>().text);
			GameRun.AssertNoErrors();
		});
	}

	// The window loses focus (the Player's `focus off`): the game pauses on its pause screen; focus back, it goes on.
	[Fact]
	public void FocusLostShowsThePauseScreenUntilRegained()
	{
		GameRun.OnTheGame(() =>
		{
			Play("01_prison");
			GameRun.ClearLog();
			// There is no wait: the pause screen is on top as soon as the command returns, and it
			// is gone as soon as focus is back.
			Player.Execute("focus off");
			Assert.Equal("pause_screen", GameRun.Top());
			Player.Execute("focus on");
			Assert.Equal("01_prison", GameRun.Top());
			GameRun.AssertNoErrors();
		});
	}
}
