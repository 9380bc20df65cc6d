using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One short test per job (every screen, scene and mini-game): it is opened on the running game the way the game
// opens it, runs for 2 s, and must then be on top of the screen stack (a panel: its root is there and active)
// with no error logged.
[Collection("game")]
public class JobTests
{
	static readonly string[] s_screens = {
		"publisher_logo", "loading", "main_menu", "main_menu_help", "profiles", "newProfile", "mode_select_2",
		"options", "language_options", "yesno_dialog", "message_dialog", "info_window", "credits",
		"more_solvelix_games", "more_sg_games", "ce_menu", "ingame_menu", "pause_screen", "journal",
		"knowledge_pieces", "strategy_guide", "dressing_room", "tool_found_screen", "slingshot",
		"ingame_panel", "inventory_panel", "inventory_panel_small", "hidden_object_panel", "shadows_panel" };

	// Where the game opens a screen from, and how.
	static readonly Dictionary<string, Action> s_open = new Dictionary<string, Action> {
		{ "publisher_logo", () => { App.screenStack.Clear(); Application.LoadLevelAdditive(App.GetLevelName("publisher_logo")); } },
		{ "loading", () => App.LoadLevelWithoutAnim("loading") },
		{ "main_menu", () => App.LoadLevel("main_menu") },
		{ "main_menu_help", () => FromMenu(() => App.LoadScreen("main_menu_help")) },
		{ "profiles", () => FromMenu(() => App.LoadScreen("profiles")) },
		{ "newProfile", () => FromMenu(() => RequestDialog<string>.DoShow("newProfile", d => { }, null, true)) },
		{ "mode_select_2", () => FromMenu(() => RequestDialog<int>.DoShow("mode_select_2", d => { })) },
		{ "options", () => FromMenu(OptionsScreen.Load) },
		{ "language_options", () => FromMenu(() => { OptionsScreen.Load(); Wait(1); App.LoadScreen("language_options"); }) },
		{ "yesno_dialog", () => FromMenu(() => RequestDialog<bool>.DoShow("yesno_dialog", d => { }, Localization.GetString("want_to_exit"))) },
		{ "message_dialog", () => FromMenu(() => MessageDialog.DoShow("message_dialog", Localization.GetString("need_unlock_extras"))) },
		{ "more_sg_games", () => FromMenu(MoreSGGamesScreen.Load) },
		{ "info_window", () => Playing("01_prison", () => InfoWindowScreen.Show(Localization.GetString("01_prison", "help"))) },
		{ "ingame_menu", () => Playing("01_prison", IngameMenuScreen.DoShow) },
		{ "pause_screen", () => Playing("01_prison", () => App.LoadScreen("pause_screen")) },
		{ "journal", () => Playing("01_prison", () => App.LoadScreen("journal")) },
		{ "knowledge_pieces", () => Playing("01_prison", () => App.LoadScreen("knowledge_pieces")) },
		{ "strategy_guide", () => Playing("01_prison", () => App.LoadScreen("strategy_guide")) },
		{ "tool_found_screen", () => Playing("01_prison", () => ToolFoundScreen.Show(Tools.Add("01_stud"))) },
		{ "slingshot", () => Playing("02_prison_corridor", () => Application.LoadLevelAdditive(App.GetLevelName("slingshot"))) },
		{ "dressing_room", () => Playing("01_prison", () => App.LoadLevel("dressing_room")) },
		// the coach's animation layer: a scene loads it over itself (Scene.LoadAnimationLayer); 14_mg_coach is its scene
		{ "14_mg_coach_anim", () => Playing("14_mg_coach", () => ((Scene)App.screenStack.Top()).LoadAnimationLayer("14_mg_coach_anim")) },
		// the water labyrinth's stages: a stage's portal goes to a labyrinth location (NavigateToNextStage); from the
		// first stage, the first location that each scene shows (LabirintLocations_101_mg_water_labirint)
		{ "101_mg_water_labirint_2", () => WaterLabirint(2) }, { "101_mg_water_labirint_3", () => WaterLabirint(3) },
		{ "101_mg_water_labirint_4", () => WaterLabirint(4) }, { "101_mg_water_labirint_5", () => WaterLabirint(10) },
		{ "101_mg_water_labirint_6", () => WaterLabirint(21) }, { "101_mg_water_labirint_7", () => WaterLabirint(13) },
		{ "101_mg_water_labirint_8", () => WaterLabirint(22) },
		// a stage of the labyrinth, walked to from the first one as a portal of a stage does (mg06_mainScene.LoadStage(from, to));
		// not the exit stage 8: reaching it completes the labyrinth for the profile that the other rows play on
		{ "labirint_stage_2", () => Playing("06_mg_labirint", () => mg06_mainScene.Instance.LoadStage(mg06_mainScene.Instance.m_currentStage.CurrentLevelNumber, 2)) },
	};

	// What a job shows on top when it is not itself: 06_mg_labirint shows its first stage over itself at once (Start -> LoadStage).
	static readonly Dictionary<string, string> s_top = new Dictionary<string, string> { { "06_mg_labirint", "labirint_stage_1" } };

	static void WaterLabirint(int location)
	{
		// The cast throws if the top is not the labyrinth scene; JobOpensAndRuns records that as
		// an error.
		Playing("101_mg_water_labirint", () => ((LabirintScene_101_mg_water_labirint)App.screenStack.Top()).NavigateToNextStage(location, Vector3.zero));
	}

	// The ids that only ScenesList has (its consts are never referenced: the game loads these ids by string).
	static IEnumerable<string> OnlyInScenesList()
	{
		// Ids that Levels already has are left out, so none is listed twice.
		return typeof(ScenesList).GetFields().Select(f => (string)f.GetRawConstantValue()).Where(id => !Levels.List().ContainsKey(id));
	}

	public static IEnumerable<object[]> Jobs()
	{
		// Screens are taken as listed; only level ids must have a class. labirint_stage_2 is
		// appended after that filter.
		return s_screens.Concat(Levels.List().Keys.Concat(OnlyInScenesList()).Where(id => ClassOf(id) != null))
			.Concat(new[] { "labirint_stage_2" }).Select(id => new object[] { id });
	}

	[Theory]
	[MemberData(nameof(Jobs))]
	public void JobOpensAndRuns(string id)
	{
		Type type = ClassOf(id);
		// Any class that is not a Screen is run as a panel. Panels get a recovered game every
		// time, while screens reuse it unless the last job left it dirty.
		bool panel = !typeof(global::Screen).IsAssignableFrom(type);
		GameRun.Ready(fresh: panel);
		GameRun.ClearLog();
		string thrown = null;
		try
		{
			Action open;
			if (s_open.TryGetValue(id, out open))
				open();
			else if (panel)
			{
				// the game loads the other panels after the ingame panel (App.StartPlaying, App.InitEx)
				if (IngamePanel.instance == null && id != "ingame_panel")
					Application.LoadLevelAdditive(App.GetLevelName("ingame_panel"));
				Application.LoadLevelAdditive(App.GetLevelName(id));
			}
			else if (OpensAsScreen(id, type))
				Playing(Location(id), () => App.LoadScreen(id));
			else
				Playing(id, null);
			Wait(2);
		}
		catch (Exception e)
		{
			// The exception becomes an "[error]" entry, so leaving and Dirty still run and it is
			// reported with the logged errors.
			thrown = "[error] thrown to the test: " + e;
		}
		string expected = s_top.ContainsKey(id) ? s_top[id] : id;
		// Find returns only active objects, so a panel loaded but inactive counts as not shown.
		string shown = panel ? (GameObject.Find(id) != null ? id : "(no active " + id + ")") : GameRun.Top();
		try
		{
			// leaving it as App.LoadLevel does
			if ((!panel || s_open.ContainsKey(id)) && thrown == null)
				App.screenStack.Clear();
			Wait(0.1f);
		}
		catch (Exception e)
		{
			thrown = "[error] thrown to the test on leaving: " + e;
		}
		List<string> errors = GameRun.Errors();
		if (thrown != null)
			errors.Add(thrown);
		// Dirty is set before the assert, so a failed job makes the next Ready recover.
		GameRun.Dirty = shown != expected || errors.Count > 0;
		Assert.True(!GameRun.Dirty, "top " + shown + ", " + errors.Count + " errors\n" + string.Join("\n", errors.Take(3)));
	}

	static void Wait(float seconds) { GameRun.Host.Wait(seconds); }

	static void FromMenu(Action open)
	{
		if (GameRun.Top() != "main_menu")
		{
			App.LoadLevel("main_menu");
			Wait(1.5f);
		}
		// The log is cleared after the menu load, so only what open does is counted.
		GameRun.ClearLog();
		open();
	}

	/// <summary>
	/// Plays a level as Play / Continue does (App.StartPlaying, with the level as the profile's last level),
	/// then opens something over it, as the player does from there.
	/// </summary>
	static void Playing(string level, Action open)
	{
		Profiles.current.lastLevel = level;
		App.StartPlaying();
		// With no open, the level is the job itself, and its load stays in the log.
		if (open == null)
			return;
		Wait(1);
		// Errors from loading the level are dropped; only the opened screen's are counted.
		GameRun.ClearLog();
		open();
	}

	// Zooms and lock-crack mini-games open over their location (App.LoadScreen); 07_zoom_door is a mini-game level.
	static bool OpensAsScreen(string id, Type type)
	{
		// A zoom that is a MinigameScene loads as a level of its own.
		return typeof(LockCrackScene).IsAssignableFrom(type) || (id.Contains("_zoom_") && !typeof(MinigameScene).IsAssignableFrom(type));
	}

	// Lock-cracks that a level other than their location opens (CreateLockcrackLink).
	static readonly Dictionary<string, string> s_openedFrom = new Dictionary<string, string> {
		{ "06_mg_labirinth_lockcrack", "06_mg_labirint" }, { "10_mg_lockcrack", "10_order_den_ho" }, { "101_mg_lockcrack", "101_mg_water_labirint_5" } };

	// The location a zoom belongs to: the folder of its scene in Levels.cs; a lock-crack's (its own folder):
	// the folder of the first level of its number.
	static string Location(string id)
	{
		if (s_openedFrom.ContainsKey(id))
			return s_openedFrom[id];
		string path = Levels.List()[id];
		if (!id.Contains("_zoom_"))
			path = Levels.List().Values.First(p => Path.GetFileName(p).StartsWith(id.Split('_')[0] + "_"));
		// This is the name of the folder holding the scene file: for "a/b/c.unity" it gives "b".
		return Path.GetFileName(Path.GetDirectoryName(path));
	}

	// The level's class as the Unity stand-in picks it (Scene_<id>, else its level table).
	static Type ClassOf(string id)
	{
		MethodInfo find = typeof(Application).Assembly.GetType("UnityEngine.LevelLoader").GetMethod("FindClass", BindingFlags.NonPublic | BindingFlags.Static);
		// The second argument is passed as null. A null result means the id has no class, and Jobs
		// leaves it out.
		return (Type)find.Invoke(null, new object[] { id, null });
	}
}
