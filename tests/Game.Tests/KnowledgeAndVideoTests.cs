using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The knowledge box's gems dragged into its doors, and the bonus menu's Video tab, on the running game as a player
// uses them. The profile's game state comes back afterwards.
[Collection("game")]
public class KnowledgeAndVideoTests
{
	static Host Player { get { return GameRun.Host; } }

	// The left button pressed at a point, held to another and let up there.
	static void Drag(Vector2 from, Vector2 to)
	{
		Player.Press(from);
		Player.Release(to);
		Player.Wait(1);
	}

	// Where the gem of an element of the box lies.
	static Vector2 BigGem(int element)
	{
		// The gem is looked up by its own name and its parent's name, "m_gemElements_" plus the
		// element's index. First throws if no such object exists.
		return Engine.Objects.First(o => o.name == "m_bigGem" && o.transform.parent.name == "m_gemElements_" + element).transform.position;
	}

	// Three gems brought to the box (04_gem, held before the tutorial is done, at the tutorial's step in the box), opened
	// from the panel over 04_catacombs once found, are dragged one by one onto the first door, which holds three: each
	// lands in it, and the door opens, sliding off the note behind it, which a click on the door's place shows.
	[Fact]
	public void GemsDraggedIntoADoorOpenIt()
	{
		string[] gems = { "01_stone", "04_gem", "08_gem" };
		GameRun.OnTheGame(() =>
		{
			GameState.Set("knowledge_box_found", true);
			Profiles.current.lastLevel = "04_catacombs";
			App.StartPlaying();
			Player.Wait(2);
			foreach (string gem in gems)
				Tools.Add(gem);
			InventoryPanel.Reload();
			// The tutorial is made unfinished and put at step 16, the box's step. The first drag
			// is expected to move it on to 17.
			GameState.Set("tutorial_is_complete", false);
			GameState.Set("tutorial_choise_window_showed", true);
			Tutorial2.currentStep = 16;
			// The finally block sets gameType back to 1.
			Profiles.current.options.gameType = 0;
			try
			{
				GameRun.ClearLog();
				Player.Click("m_regionKnowledgeBoxPortal");
				Player.Wait(4);
				Assert.Equal("knowledge_pieces", GameRun.Top());

				// This is a fixed screen point on the first door. All three drags end here, and
				// the closing click lands here too.
				Vector2 door = new Vector2(456, 835);
				Drag(Host.CentreOf("layer_gem_18"), door);
				Assert.Equal(17, Tutorial2.currentStep);
				Drag(BigGem(0), door);
				// After two gems the door is still shut, because it holds three.
				Assert.False(GemContainer.WasOpened("layer_door_1"));
				Drag(BigGem(2), door);

				Assert.All(gems, gem => Assert.True(GameState.Has("gem_" + gem + "_already_used")));
				Assert.True(GemContainer.WasOpened("layer_door_1"));
				Player.Click(door, 0);
				Player.Wait(1);
				Assert.True(GameObject.Find("knowledge_paper").transform.Find("m_layerPaper").GetComponent<Sprite>().visible);
				GameRun.AssertNoErrors();
			}
			finally
			{
				Profiles.current.options.gameType = 1;
				foreach (string gem in gems)
					Tools.Remove(gem);
			}
		});
	}

	// The intro seen (it sets movie_unlock_1), the bonus menu opened from the main menu: its Video tab lists the intro,
	// the movies not seen locked, and plays the intro on a click.
	[Fact]
	public void VideoTabPlaysTheIntroSeen()
	{
		GameRun.OnTheGame(() =>
		{
			GameState.Set("extras_unlocked");
			GameState.Set("movie_unlock_1");
			App.LoadLevel("main_menu");
			Player.Wait(2);
			GameRun.ClearLog();
			Player.Move(Host.CentreOf("m_regionUnlockClosed"));
			Player.Click("m_regionUnlockOpened");
			Player.Wait(2);
			Assert.Equal("ce_menu", GameRun.Top());
			// The movie buttons stay hidden until the Video tab is chosen.
			Assert.False(GameObject.Find("m_movieButtons_0").GetComponent<Button>().visible);

			Player.Click("m_btnVideo");
			Player.Wait(1);
			Assert.True(GameObject.Find("m_movieButtons_0").GetComponent<Button>().visible);
			Assert.False(GameObject.Find("m_movieLocks_0").GetComponent<Sprite>().visible);
			// Only movie_unlock_1 is set, so the second movie still shows its lock.
			Assert.True(GameObject.Find("m_movieLocks_1").GetComponent<Sprite>().visible);
			Player.Click("m_movieButtons_0");
			Player.Wait(1);
			Assert.True(GameObject.Find("00_intro").GetComponent<Movie>().isPlaying);
			GameRun.AssertNoErrors();
		});
	}
}
