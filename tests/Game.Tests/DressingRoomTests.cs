using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The dressing room with a character to dress, as the game gets there: the location's note sets the example and,
// its dressing HO complete, the character; the player clicks the dressing region of the in-game panel. The
// character's scenario (gui/dressing_room/scenario/<character>) is read and its own interaction code hooks its tools.
[Collection("game")]
public class DressingRoomTests
{
	// The game continued at the location; a first visit's movie (the in-game panel slides off the screen while it plays) is
	// skipped as a player skips it, and what follows it waited out.
	static void Continue(string location)
	{
		Profiles.current.lastLevel = location;
		App.StartPlaying();
		GameRun.Host.Wait(1);
		// The skip button is active only while a first visit's movie plays.
		if (Player.Host.FindActive("skip_button") != null)
		{
			GameRun.Host.Click("skip_button");
			GameRun.Host.Wait(6);
		}
	}

	// fishman and nurse each have interaction code of their own (LoadFishmanScenary, LoadNurseScenary);
	// the tool is the first one that code hooks.
	[Theory]
	[InlineData("fishman", "05_under_house", "feet")]
	[InlineData("nurse", "10_order_den", "nun_ball_1")]
	public void RoomOpensWithTheCharacterToDress(string character, string location, string firstTool)
	{
		GameRun.Ready();
		Continue(location);
		DressingRoom.CurrentExample = character;
		// Both the example and the character are set, as the note and the completed dressing HO
		// would set them.
		GameState.Set(DressingRoom.GS_CURRENT_CHARACTER, character);
		GameRun.ClearLog();
		GameRun.Dirty = true;
		try
		{
			GameRun.Host.Click("m_dressingRegion");
			GameRun.Host.Wait(2);

			List<string> errors = GameRun.Errors();
			// The message carries the count and the first three errors.
			Assert.True(errors.Count == 0, errors.Count + " errors\n" + string.Join("\n", errors.Take(3)));
			Assert.Equal("dressing_room", GameRun.Top());
			DressingRoom room = GameObject.Find("dressing_room").GetComponent<DressingRoom>();
			Assert.NotNull(room.GetToolSprite(firstTool).onMouseDown);
			// Dirty is cleared only after every assertion has passed.
			GameRun.Dirty = false;
		}
		finally
		{
			// The screens and the dressing states are cleared even on failure, so that later tests
			// do not start inside the room.
			App.screenStack.Clear();
			GameRun.Host.Wait(0.1f);
			GameState.Remove(DressingRoom.GS_CURRENT_CHARACTER);
			GameState.Remove(DressingRoom.GS_CURENT_EXAMPLE);
		}
	}

	// Before any note has set an example there is no target picture under the cover: the player opens the empty
	// dressing room, opens the cover and closes it again, and nothing goes wrong.
	[Fact]
	public void CoverOpensAndClosesWithoutAnExample()
	{
		GameRun.Ready(fresh: true);
		Continue("10_order_den");
		// A copy is kept because the live states are cleared and refilled from it in the finally
		// block.
		Dictionary<string, object> states = new Dictionary<string, object>(GameState.GetAll());
		GameState.Remove(DressingRoom.GS_CURRENT_CHARACTER);
		GameState.Remove(DressingRoom.GS_CURENT_EXAMPLE);
		GameRun.ClearLog();
		GameRun.Dirty = true;
		try
		{
			GameRun.Host.Click("m_dressingRegion");
			GameRun.Host.Wait(2);
			Assert.Equal("dressing_room", GameRun.Top());
			GameRun.Host.Click("m_layerCoverClosed");
			GameRun.Host.Wait(1);
			GameRun.Host.Click("m_layerButtonCloseCover");
			GameRun.Host.Wait(1);

			GameRun.AssertNoErrors();
			GameRun.Dirty = false;
		}
		finally
		{
			App.screenStack.Clear();
			GameRun.Host.Wait(0.1f);
			GameState.GetAll().Clear();
			foreach (KeyValuePair<string, object> state in states)
				GameState.GetAll().Add(state.Key, state.Value);
		}
	}

	// The nurse's cross box zoomed, the player clicks a ball and, while it flies to the cross, a second one: the second
	// click waits for the flight, so the first ball lands in the first hole and only one ball is counted.
	[Fact]
	public void SecondBallClickedDuringAFlightIsHeldBack()
	{
		GameRun.Ready(fresh: true);
		Continue("10_order_den");
		DressingRoom.CurrentExample = "nurse";
		GameState.Set(DressingRoom.GS_CURRENT_CHARACTER, "nurse");
		GameRun.ClearLog();
		GameRun.Dirty = true;
		try
		{
			GameRun.Host.Click("m_dressingRegion");
			GameRun.Host.Wait(2);
			GameRun.Host.Click("m_layerCoverClosed");
			GameRun.Host.Wait(1);
			GameRun.Host.Click(Player.Host.CentreOf(GameObject.Find("slot_cross").transform.Find("box").Find("zone_open_box").gameObject), 0);
			GameRun.Host.Wait(1);
			GameRun.Host.Click("tool_cross_mini");
			GameRun.Host.Wait(1);
			GameRun.Host.Click("tool_nun_ball_1");
			// There is no wait between the two clicks, so the second one falls during the first
			// ball's flight.
			GameRun.Host.Click("tool_nun_ball_2");
			GameRun.Host.Wait(1);

			DressingRoom room = GameObject.Find("dressing_room").GetComponent<DressingRoom>();
			Assert.True(room.GetToolSprite("nun_ball_fit_1").visible, "the first ball is not in the first hole");
			// The cast unboxes the value, which works only if the state is stored as a float.
			Assert.Equal(1.0f, (float)GameState.Get("dressing_room_nurse_cross_bals_already_handled"));
			GameRun.AssertNoErrors();
			GameRun.Dirty = false;
		}
		finally
		{
			App.screenStack.Clear();
			GameRun.Host.Wait(0.1f);
			// ToList gathers the keys first, so removing states does not change the collection
			// being enumerated.
			foreach (string state in GameState.GetAll().Keys.Where(k => k.StartsWith("dressing_")).ToList())
				GameState.Remove(state);
		}
	}

	// The nurse dressed as a player dresses her, through the Player's commands: the wardrobe opened, each box opened and
	// zoomed, its tools clicked or dragged (press / move / release) until the box's item is ready, and the item dragged
	// onto her; the seven items on, her costume is complete.
	[Fact]
	public void NurseIsDressedByDraggingHerItems()
	{
		GameRun.Ready(fresh: true);
		Continue("10_order_den");
		DressingRoom.CurrentExample = "nurse";
		GameState.Set(DressingRoom.GS_CURRENT_CHARACTER, "nurse");
		GameRun.ClearLog();
		GameRun.Dirty = true;
		try
		{
			// A script is split on ';' and each command is handed to the Player in turn.
			Action<string> run = commands => { foreach (string command in commands.Split(';')) GameRun.Host.Execute(command); };
			// A drag is a press on the tool, a move to the point, a release there and a 0.5 s
			// wait.
			Action<string, string> drag = (tool, to) => run("press " + tool + ";move " + to + ";release " + to + ";wait 0.5");
			// a box opened by its zone (all the boxes' zones have one name), then zoomed by its item's mini icon
			Action<string> open = item =>
			{
				GameRun.Host.Click(Player.Host.CentreOf(GameObject.Find("slot_" + item).transform.Find("box").Find("zone_open_box").gameObject), 0);
				run("wait 1;click tool_" + item + "_mini;wait 1");
			};
			run("click m_dressingRegion;wait 2;click m_layerCoverClosed;wait 1");
			open("cross");
			// The cross box takes ten balls, one click every 0.5 s.
			for (int i = 1; i <= 10; i++)
				run("click tool_nun_ball_" + i + ";wait 0.5");
			run("wait 2");
			drag("tool_cross_icon", "1300 650");
			open("hat");
			run("click tool_nun_hat_1;wait 0.5;click tool_nun_hat_2;wait 1.5");
			drag("tool_hat_icon", "1300 950");
			open("apron");
			foreach (string tool in new[] { "stripe_1", "stripe_2", "needle_rope" })
				drag("tool_nun_" + tool, "700 560");
			drag("tool_apron_icon", "1300 500");
			run("click m_layerButtonArrowLeftBottom;wait 2");
			open("shoe");
			run("click tool_nun_cork");
			drag("tool_nun_brush_shoe", "757 792");
			drag("tool_nun_brush_glue_shoe", "725 744");
			run("click tool_nun_glue_shoe_layer;wait 1.5");
			drag("tool_shoe_icon", "1300 150");
			open("parget");
			drag("tool_nun_chalk", "700 600");
			drag("tool_nun_stick", "700 600");
			run("click tool_nun_stick_2;wait 0.5;click tool_nun_stick_2;wait 0.5;click tool_nun_stick_2;wait 1.5");
			drag("tool_parget_icon", "1300 850");
			open("hair");
			drag("tool_nun_ash", "700 600");
			drag("tool_nun_hair_1", "700 600");
			run("click tool_nun_hair_2;wait 2");
			drag("tool_hair_icon", "1300 900");
			open("wart");
			run("click tool_nun_cork_wart");
			drag("tool_nun_brush_wart", "700 600");
			run("click tool_nun_wart_1;click tool_nun_wart_2;click tool_nun_wart_3;wait 0.5");
			drag("tool_nun_brush_wart_glue", "550 400");
			run("wait 1");
			drag("tool_wart_icon", "1300 820");

			// The seven items (cross, hat, apron, shoe, parget, hair, wart) are on, so the costume
			// is complete.
			Assert.True(GameState.Has("dressing_room_nurse_complete"));
			List<string> errors = GameRun.Errors();
			Assert.True(errors.Count == 0, errors.Count + " errors\n" + string.Join("\n", errors.Take(3)));
		}
		finally
		{
			App.screenStack.Clear();
			GameRun.Host.Wait(0.1f);
			foreach (string state in GameState.GetAll().Keys.Where(k => k.StartsWith("dressing_")).ToList())
				GameState.Remove(state);
		}
	}
}
