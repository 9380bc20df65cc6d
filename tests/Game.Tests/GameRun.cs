using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

// The engine and the game are static: every test that runs the game is in this one collection, never in parallel.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>
/// The running game shared by the tests: saves in a fresh temp folder, standard output teed to a log
/// from which the "[error]" entries (the stand-in's Debug writes exceptions there) are read back.
/// </summary>
public static class GameRun
{
	/// <summary>
	/// The Guid makes the folder unique per process, so two runs never share saves.
	/// </summary>
	public static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	static readonly StringBuilder s_log = new StringBuilder();
	static Host s_host;
	static HashSet<GameObject> s_base;

	public static Host Host { get { return s_host; } }

	/// <summary>The levels the boot went through, in the order they were made (the game boots once per process).</summary>
	public static readonly List<string> BootLevels = new List<string>();

	/// <summary>Set when a job left the game in a state of its own (it failed): the next one boots again.</summary>
	public static bool Dirty;

	// Before anything of the game runs: the save folder (ApplicationData = $XDG_CONFIG_HOME) and the log tee.
	[ModuleInitializer]
	internal static void Init()
	{
		Directory.CreateDirectory(ConfigHome);
		// The variables are set in the module initializer, which runs before any other code of
		// this assembly. The game therefore reads them before it resolves its save path or the
		// user's folders.
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
		Environment.SetEnvironmentVariable("HOME", ConfigHome);
		// Output still goes to the original writer; the tee only keeps a copy that Errors can
		// read.
		System.Console.SetOut(new Tee(System.Console.Out));
		// A folder still in use at exit is left behind rather than failing the shutdown.
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(ConfigHome, true); } catch (IOException) { } };
	}

	sealed class Tee : TextWriter
	{
		readonly TextWriter m_out;
		public Tee(TextWriter output) { m_out = output; }
		public override Encoding Encoding { get { return m_out.Encoding; } }
		/// <summary>
		/// Appends, ClearLog and Errors all take the lock on s_log, so Errors never reads a
		/// half-written builder.
		/// </summary>
		public override void Write(char value) { lock (s_log) s_log.Append(value); m_out.Write(value); }
		public override void Write(string value) { lock (s_log) s_log.Append(value); m_out.Write(value); }
		/// <summary>
		/// A whole line goes into the log in one append, with the "\n" that Errors splits on.
		/// </summary>
		public override void WriteLine(string value) { Write(value + "\n"); }
	}

	public static void ClearLog() { lock (s_log) s_log.Clear(); }

	/// <summary>The "[error]" entries logged since ClearLog, each with its stack lines.</summary>
	public static List<string> Errors()
	{
		List<string> errors = new List<string>();
		string text;
		lock (s_log) text = s_log.ToString();
		bool inError = false;
		foreach (string line in text.Split('\n'))
		{
			// Stack frames ("   at ") and inner-exception markers (" ---") join the last entry;
			// any other line ends it. Example: "[error] X", "   at A", "text", "   at B" gives one
			// entry, "[error] X\n   at A".
			if (line.StartsWith("[error]"))
				errors.Add(line);
			else if (inError && (line.StartsWith("   at ") || line.StartsWith(" ---")))
				errors[errors.Count - 1] += "\n" + line;
			else
				inError = false;
			// This is set after the branches, so an "[error]" line that follows another starts an
			// entry of its own.
			inError |= line.StartsWith("[error]");
		}
		return errors;
	}

	public static string Top()
	{
		// An empty stack gives "(empty)" instead of null, so the result can always be compared and
		// printed.
		global::Screen top = App.screenStack.Top();
		return top != null ? top.name : "(empty)";
	}

	/// <summary>
	/// The game as a player leaves it ready to play: booted, past the publisher logo and the loading screen,
	/// on the main menu with a current profile (made through the newProfile dialog on a first boot). Booted once
	/// per run while the game stays up; after a job that failed, or when fresh is asked, the objects that the boot
	/// did not leave are destroyed and the main menu is loaded again.
	/// </summary>
	public static void Ready(bool fresh = false)
	{
		// another test may have reset the engine (the game's objects are gone) or the profiles
		if (s_host == null || App.instance == null || Profiles.current == null)
			Boot();
		else if (fresh || Dirty)
			Recover();
		// Dirty is cleared after a boot, after a recover, and when neither was needed.
		Dirty = false;
	}

	static void Boot()
	{
		// This stops a boot from writing into a profile folder outside the temp home.
		if (!Profiles.GetSavePath().StartsWith(ConfigHome))
			throw new InvalidOperationException("the game saves in " + Profiles.GetSavePath() + ", not under " + ConfigHome);
		// Order matters: the engine is reset, then the per-process statics are emptied (App.Awake
		// throws otherwise), then leftover screens are taken out.
		Engine.Reset();
		NewProcess();
		foreach (global::Screen screen in Host.ScreenStackContents())
			TakeOut(screen);
		s_host = new Host();
		// The handler is attached only for the boot, so BootLevels holds just the levels loaded
		// from boot to the first ready main menu.
		Engine.LevelLoaded += BootLevels.Add;
		s_host.Boot();
		Until(() => Top() == "loading", 5);
		// Click returns true, so the condition keeps clicking Continue every 0.25 s until
		// main_menu is on top.
		Until(() => Host.FindActive("m_zoneContinue") != null && Click("m_zoneContinue") && Top() == "main_menu", 20);
		Until(() => Top() == "main_menu", 5);
		// Only a first boot in a fresh folder has no profile.
		if (Profiles.current == null)
		{
			Until(() => Top() == "newProfile", 5);
			s_host.TypeText("Tester");
			s_host.Key("Return");
			Until(() => Top() == "main_menu" && Profiles.current != null, 5);
		}
		Engine.LevelLoaded -= BootLevels.Add;
		// the choice the mode_select_2 dialog makes on the first Play (Advanced: no tutorial question)
		Profiles.current.options.gameType = 1;
		// These are the root objects the boot left, screens excluded. Recover destroys every root
		// object that is not in this set.
		s_base = new HashSet<GameObject>(Engine.Objects.Where(o => o.transform.parent == null && o.GetComponent<global::Screen>() == null));
	}

	/// <summary>
	/// What App's start fills once per process, emptied as a new process has it: App.Awake registers the tools and
	/// loads the text tables, and throws on a second start in the same process (a tool registered twice); the
	/// profiles found corrupt, which the main menu reports.
	/// </summary>
	public static void NewProcess()
	{
		const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		// A null s_tools lets App.Awake register the tools again instead of throwing.
		typeof(Tools).GetField("s_tools", statics).SetValue(null, null);
		((IDictionary)typeof(Localization).GetField("m_tables", statics).GetValue(null)).Clear();
		Profiles.corruptProfiles.Clear();
	}

	/// <summary>The next Ready boots the game again (for a test that started the game on its own and reset the engine).</summary>
	public static void BootAgain()
	{
		s_host = null;
	}

	static void Recover()
	{
		// a broken screen may throw in OnLeave: the screens are only taken out, and destroyed with their objects
		foreach (global::Screen screen in Host.ScreenStackContents())
			TakeOut(screen);
		foreach (GameObject obj in Engine.Objects.Where(o => o.transform.parent == null && !s_base.Contains(o)).ToList())
			UnityEngine.Object.Destroy(obj);
		// Object.Destroy takes effect at the end of a frame; this wait lets it happen before the
		// main menu loads.
		s_host.Wait(0.1f);
		App.LoadLevel("main_menu");
		Until(() => Top() == "main_menu", 3);
	}

	/// <summary>Runs a test on the running game; the profile's game state is put back and the next test starts afresh.</summary>
	public static void OnTheGame(Action test)
	{
		Ready(fresh: true);
		// This is a copy, because GetAll is cleared and refilled in the finally block. Only the
		// dictionary is copied, not its values.
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		try
		{
			test();
		}
		finally
		{
			GameState.GetAll().Clear();
			foreach (KeyValuePair<string, object> state in states)
				GameState.GetAll().Add(state.Key, state.Value);
			// Dirty is set even when the test passes, so the next Ready always recovers.
			Dirty = true;
		}
	}

	public static void AssertNoErrors()
	{
		List<string> errors = Errors();
		// The count decides the result; only the first three entries go into the message.
		Assert.True(errors.Count == 0, string.Join("\n", errors.Take(3)));
	}

	/// <summary>The tool, whole, put in the inventory, taken from its slot and applied by a click on the zone.</summary>
	public static void ApplyTool(string tool, string zone)
	{
		// Setting piecesFound to pieces makes the tool count as whole.
		Tools.Add(tool).piecesFound = Tools.Get(tool).pieces;
		InventoryPanel.Reload();
		s_host.Wait(0.3f);
		// First throws when no slot holds the tool after the reload.
		s_host.Click(InventoryPanel.instance.slots.First(s => s.tool != null && s.tool.name == tool).name);
		s_host.Click(zone);
		s_host.Wait(1);
	}

	// A screen taken out without OnLeave keeps the lock-cracks' observer it drops there (Scene.OnLeaveEx): dropped here.
	static void TakeOut(global::Screen screen)
	{
		App.screenStack.Remove(screen);
		if (screen is Scene)
			NotificationCenter.RemoveObserver(((Scene)screen).MGLockStarted);
	}

	static bool Click(string name) { s_host.Click(name); return true; }

	static void Until(Func<bool> done, float seconds)
	{
		// The condition is polled every 0.25 s of game time and throws once t passes seconds. For
		// 5 s that is 22 checks over 5.25 s of waiting.
		for (float t = 0; !done(); t += 0.25f)
		{
			if (t > seconds)
				throw new InvalidOperationException("boot stuck: top screen " + Top() + "\n" + string.Join("\n", Errors()));
			s_host.Wait(0.25f);
		}
	}
}
