/*
 * Runs GameState, Tools and profile saving through Profiles as the game does, each test in a save
 * folder of its own. xUnit builds a new ProfileTests for each test, so its constructor gives every
 * test a fresh SaveFolder and the two test tools, and Dispose hands back the game's own profiles
 * and save folder. SaveFolder reaches the private profile list and current index of Profiles by
 * reflection, copying them before it clears the list and restoring them at Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// GameState, Tools and the saved profiles, through Profiles.current as the game uses them.
[Collection("game")]
public class ProfileTests : IDisposable
{
	readonly SaveFolder m_saves;

	public ProfileTests()
	{
		m_saves = new SaveFolder();
		// Names already in Tools.Registered() are skipped, so building the class again for the
		// next test does not register the same tool twice.
		RegisterTools("test_rope", "test_knife");
	}

	public void Dispose()
	{
		m_saves.Dispose();
	}

	internal static void Play(string profile)
	{
		// The test stops unless AddProfile returns true; the last Play call leaves its profile
		// current, which the save test expects back after Load.
		Assert.True(Profiles.AddProfile(profile, true));
		Profiles.SetCurrent(profile);
	}

	internal static void RegisterTools(params string[] names)
	{
		foreach (string name in names)
			if (!Tools.Registered().ContainsKey(name))
				Tools.RegisterTool(new Tool(name, "tools/test/" + name + "_icon", "tools/test/" + name));
	}

	[Fact]
	public void SetIfNotSetsAStateOnlyOnce()
	{
		UnityEngine.Engine.Reset();
		Play("player");

		Assert.True(GameState.SetIfNot("door_seen"));
		Assert.True(GameState.Get<bool>("door_seen"));
		GameState.Set("door_seen", false);
		Assert.False(GameState.SetIfNot("door_seen"));
		Assert.False(GameState.Get<bool>("door_seen"));
	}

	[Fact]
	public void SavedProfileLoadsBackWithItsStatesAndToolsButNotItsTransientStates()
	{
		UnityEngine.Engine.Reset();
		Play("other");
		Play("player");
		GameState.Set("door_open");
		GameState.Set("coins", 3f);
		GameState.Set("word", "abc");
		// Set with a third argument of true, hint_shown is the transient state that the test
		// expects to be gone after Load while the other three come back.
		GameState.Set("hint_shown", true, true);
		Tools.Add("test_rope");
		Tools.Add("test_knife").state = 0;
		// dummy is not registered by this class; its one found piece is expected back after Load.
		Tools.Add("dummy").piecesFound = 1;

		Profiles.Save();
		Assert.True(Profiles.Load());

		Assert.Equal(new[] { "other", "player" }, Sorted(Profiles.GetProfileNames()));
		Assert.Equal("player", Profiles.current.name);
		Assert.True(GameState.Get<bool>("door_open"));
		Assert.Equal(3f, GameState.Get<float>("coins"));
		Assert.Equal("abc", GameState.Get<string>("word"));
		Assert.False(GameState.Has("hint_shown"));
		Assert.True(Tools.HaveAlive("test_rope"));
		Assert.True(Tools.AlreadyBeenUsed("test_knife"));
		Assert.Equal(1, Tools.Get("dummy").piecesFound);
	}

	[Fact]
	public void ProfileWithAWrongChecksumIsDroppedAndListedAsCorrupt()
	{
		UnityEngine.Engine.Reset();
		Play("intact");
		Play("tampered");
		GameState.Set("coins", 3f);
		Profiles.Save();
		string file = Path.Combine(Profiles.GetSavePath(), "tampered.xml");
		// Turning the saved coins value from 3 into 300 in the file alone is what makes Load drop
		// the profile, list it as corrupt and delete its file.
		File.WriteAllText(file, File.ReadAllText(file).Replace("Value=\"3\"", "Value=\"300\""));

		Profiles.Load();

		Assert.Equal(new[] { "intact" }, Profiles.GetProfileNames());
		Assert.Contains("tampered", Profiles.corruptProfiles);
		Assert.False(File.Exists(file));
	}

	// ApplyToolTask spends a tool by setting its state to 0: it stays in the profile as used.
	[Fact]
	public void UsedToolIsNoLongerAlive()
	{
		UnityEngine.Engine.Reset();
		Play("player");
		Tool rope = Tools.Add("test_rope");
		Assert.True(Tools.ReadyToUse("test_rope"));

		rope.state = 0;

		Assert.True(Tools.Have("test_rope"));
		Assert.True(Tools.AlreadyBeenUsed("test_rope"));
		Assert.False(Tools.ReadyToUse("test_rope"));
		Assert.DoesNotContain("test_rope", Tools.GetAllAliveNames());
	}

	[Fact]
	public void ToolOfSeveralPiecesIsReadyOnlyWhenAllAreFound()
	{
		UnityEngine.Engine.Reset();
		Play("player");
		Tool dummy = Tools.Add("dummy");
		// With one piece found the tool is alive but not ready; at two it is ready.
		dummy.piecesFound = 1;
		Assert.True(Tools.HaveAlive("dummy"));
		Assert.False(Tools.ReadyToUse("dummy"));

		dummy.piecesFound = 2;

		Assert.True(Tools.ReadyToUse("dummy"));
	}

	static string[] Sorted(string[] names)
	{
		// Sorts in place with ordinal order, so the check does not depend on the order
		// GetProfileNames returns.
		Array.Sort(names, StringComparer.Ordinal);
		return names;
	}
}

/// <summary>
/// A save folder of its own (ApplicationData = $XDG_CONFIG_HOME) and no profile, for a test; the profiles of the
/// running game and its save folder come back at Dispose.
/// </summary>
sealed class SaveFolder : IDisposable
{
	/// <summary>
	/// Field initialisers run before the constructor body, so these values are taken while the
	/// game's own profiles are still in place.
	/// </summary>
	readonly string m_configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "profile-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// A copy, since the constructor clears ProfileList itself.
	/// </summary>
	readonly List<Profile> m_profiles = new List<Profile>(ProfileList);
	readonly object m_currentIndex = CurrentIndex.GetValue(null);

	static List<Profile> ProfileList
	{
		get { return (List<Profile>)typeof(Profiles).GetField("m_Profiles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}

	static FieldInfo CurrentIndex
	{
		get { return typeof(Profiles).GetField("m_CurrentIndex", BindingFlags.NonPublic | BindingFlags.Static); }
	}

	public SaveFolder()
	{
		Directory.CreateDirectory(m_folder);	// ApplicationData is "" for a folder that is not there
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_folder);
		// The save path must now lie under the temporary folder, so Save and the file deletion
		// touch only it.
		Assert.StartsWith(m_folder, Profiles.GetSavePath());
		ProfileList.Clear();
	}

	public void Dispose()
	{
		// Restored before the folder and every profile file saved in it are deleted.
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_configHome);
		ProfileList.Clear();
		ProfileList.AddRange(m_profiles);
		CurrentIndex.SetValue(null, m_currentIndex);
		Directory.Delete(m_folder, true);
	}
}
