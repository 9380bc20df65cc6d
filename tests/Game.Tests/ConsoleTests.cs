using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The debug console is a cheat: the back quote opens it only when mpx.ini enables cheats (App.CHEATS_ENABLED), and
// what it answers is drawn on the screen (OnGUI), which `show` prints.
[Collection("game")]
public class ConsoleTests
{
	static readonly string s_iniFile = Path.Combine(Engine.DataPath, "..", App.SOLVELIX_INI_FILE_NAME);

	// App reads mpx.ini once per process: the test reads it again after writing or removing it
	static void CheatsFile(bool enabled)
	{
		if (enabled)
			File.WriteAllText(s_iniFile, "CommandLineInit = 1953658213\n");
		else
			File.Delete(s_iniFile);
		// The private flag is cleared by reflection so that App reads the file again. The field
		// name has to match App's own.
		typeof(App).GetField("s_cheatsFileRead", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	static void Run(string commandLine)
	{
		GameRun.Host.TypeText(commandLine);
		GameRun.Host.Key("Return");
	}

	[Fact]
	public void OpensOnlyWithCheatsAndShowsItsAnswers()
	{
		GameRun.Ready(true);
		GameRun.Dirty = true;
		try
		{
			CheatsFile(false);
			GameRun.Host.Key("BackQuote");
			// With cheats off, the back quote opens nothing, so the typed command never runs and
			// the main menu stays on top.
			Run("loadlevel 14 prog");
			GameRun.Host.Wait(1);
			Assert.False(Console.visible);
			Assert.Equal("main_menu", GameRun.Top());
			// "gui:" appears in the printout only when something is drawn on the screen.
			Assert.DoesNotContain("gui:", GameRun.Host.Show());

			CheatsFile(true);
			GameRun.Host.Key("BackQuote");
			Run("addtool 01_spoon nosuchtool");
			Run("frobnicate 12");
			Run("loadlevel abc");
			string screen = GameRun.Host.Show();
			// Each answer must be on a line drawn as a Label.
			foreach (string answer in new[] { "tool nosuchtool does not exist", "unknown command frobnicate", "first argument should be integer" })
				Assert.Contains("  Label  ", screen.Split('\n').First(line => line.Contains(answer)));

			Run("loadlevel 32 zoom 1");
			GameRun.Host.Wait(1);
			Assert.Equal("32_zoom_tree_ladder", GameRun.Top());
			GameRun.Host.Key("BackQuote");
			// A second back quote closes the console, so it is drawn no more.
			Assert.DoesNotContain("gui:", GameRun.Host.Show());
		}
		finally
		{
			// The file is removed and the console hidden even on failure, so that later tests in
			// the collection start with cheats off.
			CheatsFile(false);
			Console.visible = false;
		}
	}
}
