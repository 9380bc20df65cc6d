/*
 * Runs a dressing-room scene in which the player drags tools from two scrollable columns of slots
 * onto a character, and finished supertasks complete that character's outfit. Awake builds the
 * background from a saved choice. Start hides the other panels, places the target picture, parses
 * the scenario XML into tools, slots and supertask icons, and then wires the scenario's own step
 * chains in LoadFishmanScenary or LoadNurseScenary. Progress is kept in GameState under
 * "dressing_room_..." keys, so most steps either attach live handlers when their key is missing or
 * replay their end state when it exists. m_inputBlocker holds off input during animations, and
 * OnLeave restores the panels that Start hid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The static events and static properties let other code observe the room and query dressing
/// progress without holding an instance.
/// </summary>
public class DressingRoom : Scene
{
	
	/// <summary>
	/// GameState key for the background name as a string; Awake passes it through ConvertBg, so any
	/// value other than "wood", "stone" or "grass" falls back to Default.
	/// </summary>
	public const string GS_DRESSING_ROOM_BG = "dressing_room_bg";


	/// <summary>
	/// Default and Stone resolve to the same stone texture in Awake.
	/// </summary>
	public enum Background {
		Default,
		Stone,
		Wood,
		Grass,
	};


	/// <summary>
	/// The glass starts at x 1809 and slides left to 1309.5 when used, keeping its current y and z.
	/// </summary>
	const float GLASS_BEGIN_X = 1809.0f;
	const float GLASS_END_X = 1309.5f;
	/// <summary>
	/// Set while the glass covers the face. Start clears it on every visit, and ExecuteSupertask
	/// compares it with each task's Face flag to decide whether the glass must move.
	/// </summary>
	public const string GS_GLASS_USED = "dressing_room_glass_used";


	const float TIME_TO_MOVE_GLASS = 0.5f;

	/// <summary>
	/// Name of the character being dressed, "default" when none is stored; it also selects which
	/// scenario file Start reads.
	/// </summary>
	public const string GS_CURRENT_CHARACTER = "dressing_room_current_character";

	/// <summary>
	/// Raised near the top of Start; OnClose is raised in OnLeave before the base class runs.
	/// </summary>
	public static event Action<DressingRoom> OnStart;
	public static event Action<DressingRoom> OnClose;
	/// <summary>
	/// Key for the example scenario whose target picture the room shows; IsCompleteDressing removes
	/// it once a non-default scenario is finished.
	/// </summary>
	public const string GS_CURENT_EXAMPLE = "dressing_room_current_example";
	/// <summary>
	/// Holds the scenario name of the last completed dressing so a later visit can show that result
	/// again through ContinuePrevExample; SetTargetImage removes it when the target's gate state
	/// already exists.
	/// </summary>
	public const string GS_PREV_EXAMPLE = "dressing_room_prev_example";


	/// <summary>
	/// Reading falls back to "default" when nothing is stored; writing goes through
	/// GameState.SetIfNot rather than Set.
	/// </summary>
	public static string CurrentExample {
		get { return GameState.Get(GS_CURENT_EXAMPLE, "default").ToString(); }
		set { GameState.SetIfNot(GS_CURENT_EXAMPLE, value); }
	}

	public const string GS_NAME_TAG = "<name>";
	/// <summary>
	/// Per-character completion key template; replacing GS_NAME_TAG with "fishman" gives
	/// "dressing_room_fishman_complete".
	/// </summary>
	public const string GS_COMPLETE = "dressing_room_" + GS_NAME_TAG + "_complete";


	/// <summary>
	/// Resources path prefix; ReadScenary and SetTargetImage append the scenario name, e.g.
	/// "gui/dressing_room/scenario/nurse".
	/// </summary>
	private const string SCENARIES_FOLDER = "gui/dressing_room/scenario/";

	/// <summary>
	/// Maps each Background to its texture path; filled in Awake just before the lookup that uses
	/// it.
	/// </summary>
	private Dictionary<Background, string> m_backgrounds = new Dictionary<Background, string>();
	private Sprite m_background;
	[SerializeField]
	private Sprite m_layerGlass;
	[SerializeField]
	private Button m_layerFaceIcon;
	[SerializeField]
	private Sprite m_layerHead;

	/// <summary>
	/// Last scenario TextAsset loaded; SetTargetImage and ReadScenary both overwrite it.
	/// </summary>
	private TextAsset m_scenary;

	[SerializeField]
	private Button m_layerButtonArrowLeftBottom;
	[SerializeField]
	private Button m_layerButtonArrowLeftTop;
	[SerializeField]
	private Button m_layerButtonArrowRightBottom;
	[SerializeField]
	private Button m_layerButtonArrowRightTop;

	[SerializeField]
	private Sprite m_layerBigBox;
	[SerializeField]
	private ActiveZone m_slotsBlocker;
	[SerializeField]
	private Sprite m_layerCloseButton;


	[SerializeField]
	private ActiveZone m_zoneTip;
	[SerializeField]
	private ActiveZone m_zoneZoomedBoxBg;

	[SerializeField]
	private Sprite m_layerCheck;
	/// <summary>
	/// Multicast collection of every slot's ZoomOut; ReadScenary adds to it, Start fires it once
	/// after setup, and BoxZoomOut fires it on each close.
	/// </summary>
	private Action<MouseResponder> m_onZoomOut;

	/// <summary>
	/// Per-slot delay step when a column scrolls, so slots move one after another instead of all at
	/// once; with four slots the delays are 0, 0.07, 0.14 and 0.21 seconds in some order.
	/// </summary>
	private const float RESIN_EFFECT = 0.07f;

	private const float TIME_TO_MOVE_SLOT = 0.5f;

	/// <summary>
	/// Every tool from the scenario's inventory in file order; looked up by name through
	/// GetDressingToolByName.
	/// </summary>
	private List<DressingToolData> m_tools = new List<DressingToolData>();
	/// <summary>
	/// Supertasks built from the scenario's tasks; completion requires each one to report Executed.
	/// </summary>
	private List<DressingSupertaskData> m_supertasks = new List<DressingSupertaskData>();

	/// <summary>
	/// Two columns of slots, index 0 left and 1 right; the inner arrays are sized in ReadScenary
	/// from the highest slot index seen in each column.
	/// </summary>
	private DressingToolSlot[][] m_slots = new DressingToolSlot[2][];
	/// <summary>
	/// Position of slot 0 in column 0; slot (col, slot) sits at this anchor plus (205 × col, 190 ×
	/// slot), so column 1, slot 2 lands at (665, 690, -7).
	/// </summary>
	private Vector3 m_slotsLeftBottomAnchor = new Vector3(460.0f, 310.0f, -7.0f);
	private Vector3 m_slotsShift = new Vector3(205.0f, 190.0f, 0.0f);
	/// <summary>
	/// Per-column window of slot indices currently shown; the scroll handlers shift it with ++ and
	/// -- and UpdateSlotsVisibility applies it.
	/// </summary>
	private Interval[] m_visibleSlots = new Interval[2];

	/// <summary>
	/// Column the next scroll acts on; the arrow buttons set it just before the scroll handler
	/// runs, and the scroll timer callbacks read it again when they fire.
	/// </summary>
	private ushort m_slotsLineToMove;

	[SerializeField]
	private Sprite m_layerCoverClosed;
	[SerializeField]
	private Sprite m_layerCoverOpened;
	[SerializeField]
	private Button m_layerButtonCloseCover;
	/// <summary>
	/// Cover fade time, and also how long m_coverInProcess locks out further cover clicks.
	/// </summary>
	private const float TIME_TO_CLOSE_AND_OPEND_COVER = 0.5f;

	/// <summary>
	/// Picture of the target outfit parented to the closed cover; stays null when SetTargetImage
	/// returned false, which is why the cover handlers test it.
	/// </summary>
	private Sprite m_layerTargetResult;

	/// <summary>
	/// Scenario name from the XML root; drives LoadScenarioInteraction, the completion key and the
	/// "_used" keys of drag and trigger tasks.
	/// </summary>
	private string m_scenarioName = "default";

	/// <summary>
	/// True for the cover fade time after a cover click, so repeated clicks cannot start a second
	/// open or close.
	/// </summary>
	private bool m_coverInProcess;

	public override void Awake()
	{
		base.Awake();

		m_zoneZoomedBoxBg.Hide();

		m_layerCheck.Hide();

		// Default maps to the stone texture, so an unknown or missing background name still finds
		// an entry in the dictionary.
		m_backgrounds.Add(Background.Wood, "gui/dressing_room/texture/bg_wood");
		m_backgrounds.Add(Background.Stone, "gui/dressing_room/texture/bg_stone");
		m_backgrounds.Add(Background.Grass, "gui/dressing_room/texture/bg_grass");
		m_backgrounds.Add(Background.Default, "gui/dressing_room/texture/bg_stone");

		// Reads the saved name (default "stone"), turns it into a Background with ConvertBg and
		// then into a texture path: "grass" gives bg_grass, anything unrecognised gives bg_stone.
		Texture bgTexture = (Texture)SubstituteHDTextures.ResourcesLoad(m_backgrounds[ConvertBg((string)GameState.Get(GS_DRESSING_ROOM_BG, ConvertBg(Background.Default)))]);

		GameObject bgGO = new GameObject("background");
		m_background = bgGO.AddComponent<Sprite>();
		// Leaving ignoreMouse false lets the background receive mouse input rather than pass it
		// through.
		m_background.ignoreMouse = false;
		m_background.Init(Shader.Find("vexillum/Sprites/Normal"), bgTexture);

		m_background.transform.position = Vector3.zero;
		m_background.AttachTo(this.gameObject);

		// The face icon is the glass toggle; ExecuteSupertask also calls MoveGlass with this icon
		// as responder.
		m_layerFaceIcon.onMouseClick += MoveGlass;

		// Both columns start with the same window; InitArrowButtonsSet later compares each
		// column's length with its Size.
		for(ushort x = 0; x < m_visibleSlots.Length; x++)
		{
			m_visibleSlots[x] = new Interval(0, 2, 1);
		}

		// Level the completion click returns to; ExecuteSupertask skips the jump when it is empty.
		m_returnLocationID = Profiles.current.lastLevel;
	}

	/// <summary>
	/// Binds one column's arrow pair. Each button gets two handlers in order, first one storing the
	/// column in m_slotsLineToMove and then the scroll handler; delegates run in subscription
	/// order, so the scroll always acts on the right column.
	/// </summary>
	void InitArrowButtonsSet(Button bottom, Button top, ushort line)
	{
		bottom.onMouseClick += (MouseResponder responder) => { m_slotsLineToMove = line; };
		bottom.onMouseClick += SlotsScrollDown;
		top.onMouseClick += (MouseResponder responder) => { m_slotsLineToMove = line; };
		top.onMouseClick += SlotsScrollUp;

		// The column starts at its first slots, so scrolling up begins disabled;
		// UpdateArrowButtons re-enables it after a scroll down.
		top.Disable();

		// Scrolling down is enabled only when the column holds more slots than the window's Size;
		// m_slots must already be sized by ReadScenary.
		bottom.enabled = m_slots[line].Length > m_visibleSlots[line].Size;
	}

	public override void Start()
	{
		base.Start();

		if(OnStart != null)
		{
			OnStart.Invoke(this);
		}

		string character = (string)GameState.Get(GS_CURRENT_CHARACTER, "default");
		// The tip zone is visible only when no character is being dressed or the current one is
		// already finished.
		m_zoneTip.visible = character == "default" || IsCompleteDressing(character);

		// Remembers the three panels' visibility so OnLeave can restore exactly what was shown
		// before they are hidden here.
		m_inventoryPanelWasVisible = GenericPanel<InventoryPanel>.visible;
		m_minigamePanelWasVisible = GenericPanel<MinigamePanel>.visible;
		m_hiddenObjectPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
		GenericPanel<HiddenObjectPanel>.Hide();
		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();

		// Clears any glass flag left from a previous visit, so the first MoveGlass call slides the
		// glass in.
		GameState.Remove(GS_GLASS_USED);


		// The target picture comes from the previously completed scenario when ContinuePrevExample
		// holds, otherwise from CurrentExample. When a picture is placed and it is not a replay, a
		// finished current character gets the "example while no dress" tip; when none is placed
		// the tip reports an empty box.
		if(SetTargetImage(ContinuePrevExample ? GameState.Get(GS_PREV_EXAMPLE).ToString() : CurrentExample))
		{
			if(!ContinuePrevExample && !HasNoDressedCharacter)
			{
				ShowTipOnClick(m_zoneTip, "dressing_room_if_have_example_while_no_dress");
			}
		}
		else
		{
			ShowTipOnClick(m_zoneTip, "dressing_box_empty");
		}
		// An unfinished character loads its own scenario; a finished one loads the "default"
		// scenario instead.
		if(!GameState.Has(GS_COMPLETE.Replace(GS_NAME_TAG, character)))
		{
			ReadScenary(character);
		}
		else
		{
			ReadScenary("default");
		}

		// Must follow ReadScenary, which sizes the m_slots arrays these calls read.
		InitArrowButtonsSet(m_layerButtonArrowLeftBottom, m_layerButtonArrowLeftTop, 0);
		InitArrowButtonsSet(m_layerButtonArrowRightBottom, m_layerButtonArrowRightTop, 1);



		// The box starts zoomed out and the cover closed; clicking the closed cover opens it and
		// the cover's close button shuts it again.
		m_slotsBlocker.Hide();
		m_layerBigBox.Hide();
		m_layerCloseButton.Hide();
		m_layerCloseButton.onMouseClick += BoxZoomOut;

		m_layerCoverClosed.Show();
		m_layerCoverOpened.Hide();
		m_layerButtonCloseCover.Hide();
		m_layerButtonCloseCover.onMouseClick += CloseCover;
		m_layerCoverClosed.onMouseClick += OpenCover;
		m_layerCoverClosed.cursor = Cursor.Type.HandAnimated;

		// Scenario-specific handlers are wired after ReadScenary so every GetToolSprite lookup
		// finds its slot.
		LoadScenarioInteraction();

		// Fires every slot's ZoomOut once, with the close button as responder, before any player
		// input.
		if(m_onZoomOut != null)
		{
			m_onZoomOut.Invoke(m_layerCloseButton);
		}
	}

	/// <summary>
	/// Only "fishman" and "nurse" have step chains; any other scenario name, including "default",
	/// keeps just the supertask drags set up in ReadScenary.
	/// </summary>
	private void LoadScenarioInteraction()
	{
		switch(m_scenarioName)
		{
			case "fishman":
				LoadFishmanScenary();
				break;
			case "nurse":
				LoadNurseScenary();
				break;
		}
	}

	/// <summary>
	/// Toggles the glass. When SetIfNot stores GS_GLASS_USED, the glass slides to GLASS_END_X over
	/// 0.5 s; otherwise the flag is removed, the face layers fade out, and after 0.25 s (half of
	/// TIME_TO_MOVE_GLASS) the glass slides back to GLASS_BEGIN_X. Input stays blocked until the
	/// slide finishes in either direction.
	/// </summary>
	private void MoveGlass(MouseResponder responder)
	{
		PlaySound("dressing_room/common/zoom");
		m_inputBlocker.Show();
		if(GameState.SetIfNot(GS_GLASS_USED, true))
		{
			PositionChanger pc = m_layerGlass.gameObject.AddComponent<PositionChanger>();
			// The head layer and the icons of executed face supertasks fade in only after the
			// glass has arrived.
			pc.onFinish += (() => { 
				m_inputBlocker.Hide();
				m_layerHead.FadeIn();
				foreach(DressingSupertaskData task in m_supertasks)
				{
					if(task.Face && task.Executed)
					{
						task.FaceIcon.ShowAndFadeIn();
					}
				}
			});
			pc.Change(new Vector3(GLASS_END_X, m_layerGlass.globalPos.y, m_layerGlass.transform.position.z), 0.0f, TIME_TO_MOVE_GLASS, ChangeType.StartToEnd);
		}
		else
		{
			GameState.Remove(GS_GLASS_USED);
			m_layerHead.FadeOut();
			foreach(DressingSupertaskData task in m_supertasks)
			{
				if(task.Face && task.Executed)
				{
					task.FaceIcon.FadeOutAndHide();
				}
			}
			// The face layers start fading first; the glass begins its return only after half the
			// move time.
			AddTimer(TIME_TO_MOVE_GLASS* 0.5f, (Timer t) => {				
				PositionChanger pc = m_layerGlass.gameObject.AddComponent<PositionChanger>();
				pc.onFinish += (() => { 
					m_inputBlocker.Hide();
				});
				pc.Change(new Vector3(GLASS_BEGIN_X, m_layerGlass.globalPos.y, m_layerGlass.transform.position.z), 0.0f, TIME_TO_MOVE_GLASS, ChangeType.StartToEnd);
			});
		}
	}

	/// <summary>
	/// Shifts the column's window with the decrement operator, reveals the slot now at Min, then
	/// moves every slot of the column up by m_slotsShift.y (190 units). The first slot waits
	/// longest: for four slots the delays are 0.28, 0.21, 0.14 and 0.07 seconds.
	/// </summary>
	private void SlotsScrollUp(MouseResponder responder)
	{
		PlaySoundMultiShot("dressing_room/common/scrolling");
		m_inputBlocker.Show();
		m_visibleSlots[m_slotsLineToMove]--;

		// The bounds check guards the index; the Min slot is shown before the move so it slides
		// into view instead of appearing at the end.
		if(m_visibleSlots[m_slotsLineToMove].Min < m_slots[m_slotsLineToMove].Length && m_visibleSlots[m_slotsLineToMove].Min >= 0)
		{
			m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Min].InViewZone = true;
			m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Min].Show();	
		}

		int n = m_slots[m_slotsLineToMove].Length;
		PositionChanger pc = null;
		for(ushort i = 0; i < m_slots[m_slotsLineToMove].Length; i++)
		{
			pc = m_slots[m_slotsLineToMove][i].gameObject.AddComponent<PositionChanger>();
			pc.Change(m_slots[m_slotsLineToMove][i].transform.position + new Vector3(0.0f, m_slotsShift.y, 0.0f), RESIN_EFFECT * n--, TIME_TO_MOVE_SLOT, ChangeType.StartToEnd);
		}


		// Fires when the first slot, which starts last, finishes: 0.5 + 0.07 × length, e.g. 0.78 s
		// for four slots. Only then is the slot just past Max hidden, the arrows updated and input
		// released.
		AddTimer(TIME_TO_MOVE_SLOT + RESIN_EFFECT * m_slots[m_slotsLineToMove].Length, (Timer t) => 
			{
				if(m_visibleSlots[m_slotsLineToMove].Max + 1 < m_slots[m_slotsLineToMove].Length && m_visibleSlots[m_slotsLineToMove].Max + 1 >= 0)
				{
					m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Max + 1].InViewZone = false;
					m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Max + 1].Hide();	
				}
				UpdateArrowButtons();
				m_inputBlocker.Hide();
			}
		);
	}

	/// <summary>
	/// Mirror of SlotsScrollUp: the window is incremented, the slot at Max is revealed, and all
	/// slots move down by 190 units, this time with the first slot starting first at delays 0,
	/// 0.07, 0.14 and so on.
	/// </summary>
	private void SlotsScrollDown(MouseResponder responder)
	{
		PlaySoundMultiShot("dressing_room/common/scrolling");
		m_inputBlocker.Show();
		m_visibleSlots[m_slotsLineToMove]++;

		if(m_visibleSlots[m_slotsLineToMove].Max < m_slots[m_slotsLineToMove].Length && m_visibleSlots[m_slotsLineToMove].Max >= 0)
		{
			m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Max].InViewZone = true;
			m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Max].Show();	
		}

		int n = 0;
		PositionChanger pc = null;
		for(ushort i = 0; i < m_slots[m_slotsLineToMove].Length; i++)
		{
			pc = m_slots[m_slotsLineToMove][i].gameObject.AddComponent<PositionChanger>();
			pc.Change(m_slots[m_slotsLineToMove][i].transform.position - new Vector3(0.0f, m_slotsShift.y, 0.0f), RESIN_EFFECT * n++, TIME_TO_MOVE_SLOT, ChangeType.StartToEnd);
		}

		// n equals the slot count after the loop, so the wait is 0.5 + 0.07 × count; then the slot
		// just before Min is hidden and flagged out of view.
		AddTimer(TIME_TO_MOVE_SLOT + RESIN_EFFECT * n, (Timer t) => 
			{
				if(m_visibleSlots[m_slotsLineToMove].Min - 1 < m_slots[m_slotsLineToMove].Length && m_visibleSlots[m_slotsLineToMove].Min - 1 >= 0)
				{
					m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Min - 1].InViewZone = false;
					m_slots[m_slotsLineToMove][m_visibleSlots[m_slotsLineToMove].Min - 1].Hide();	
				}
				UpdateArrowButtons();
				m_inputBlocker.Hide();
			}
		);
	}

	/// <summary>
	/// Enables scrolling down only while Max is below the column's last index and up only while Min
	/// is above 0. Only the column in m_slotsLineToMove is updated; the other column's arrows keep
	/// their state.
	/// </summary>
	private void UpdateArrowButtons()
	{
		bool allowScrollDown = !(m_visibleSlots[m_slotsLineToMove].Max == m_slots[m_slotsLineToMove].Length - 1);
		bool allowScrollUp = !(m_visibleSlots[m_slotsLineToMove].Min == 0);
		switch(m_slotsLineToMove)
		{
			case 0:
				m_layerButtonArrowLeftBottom.enabled = allowScrollDown;
				m_layerButtonArrowLeftTop.enabled = allowScrollUp;
				break;
			case 1:
				m_layerButtonArrowRightBottom.enabled = allowScrollDown;
				m_layerButtonArrowRightTop.enabled = allowScrollUp;
				break;
		}
	}

	/// <summary>
	/// Applies the window to one column: slots inside it become visible and flagged InViewZone, the
	/// rest hidden. Null entries, slot indices that no inventory item used, are skipped.
	/// </summary>
	private void UpdateSlotsVisibility(ushort line)
	{
		for(ushort i = 0; i < m_slots[line].Length; i++)
		{
			if(m_slots[line][i] != null)
			{
				m_slots[line][i].visible = m_visibleSlots[line].InInterval(i);
				m_slots[line][i].InViewZone = m_slots[line][i].visible;
			}
		}
	}

	/// <summary>
	/// Shows the enlarged box with a blocker over the slots and the close button; passed to AddTool
	/// as each tool's zoom-in callback.
	/// </summary>
	private void BoxZoomIn(MouseResponder responder)
	{
		m_layerBigBox.Show();
		m_slotsBlocker.Show();
		m_layerCloseButton.Show();
		m_zoneZoomedBoxBg.Show();
	}

	/// <summary>
	/// Undoes BoxZoomIn and fires m_onZoomOut with the responder; scenario steps call it with null
	/// from timers once a sub-task is done.
	/// </summary>
	private void BoxZoomOut(MouseResponder responder)
	{
		m_layerBigBox.Hide();
		m_slotsBlocker.Hide();
		PlaySound("dressing_room/common/button_close");
		if(m_onZoomOut != null)
		{
			m_onZoomOut.Invoke(responder);
		}
		m_layerCloseButton.Hide();

		m_zoneZoomedBoxBg.Hide();
	}

	/// <summary>
	/// Panel visibility saved in Start and written back in OnLeave.
	/// </summary>
	private bool m_inventoryPanelWasVisible;
	private bool m_minigamePanelWasVisible;
	private bool m_hiddenObjectPanelWasVisible;

	/// <summary>
	/// Opening swaps the closed cover for the open one and hides the target picture. When the fade
	/// ends, tutorial step 21 is added if the tutorial is at that step, and the lock is released.
	/// The tip zone is hidden even when a fade is already running.
	/// </summary>
	private void OpenCover(MouseResponder responder)
	{
		if(!m_coverInProcess)
		{
			PlaySound("dressing_room/common/open_cover");
			m_coverInProcess = true;
			AddTimer(TIME_TO_CLOSE_AND_OPEND_COVER, (Timer t) => 
				{ 
					if(Tutorial2.currentStep == 21)
					{
						AddTutorial();
					}
					m_coverInProcess = false;
				}
			);
			m_layerButtonCloseCover.ShowAndFadeIn();
			m_layerCoverClosed.FadeOutAndHide();
			m_layerCoverOpened.ShowAndFadeIn();
			if(m_layerTargetResult != null)
			{
				m_layerTargetResult.FadeOutAndHide();
			}
		}
		m_zoneTip.Hide();
	}

	/// <summary>
	/// Reverse of OpenCover: the target picture returns but still ignores the mouse. Tip zone
	/// visibility is recomputed with the same rule as Start, even while a fade is running.
	/// </summary>
	private void CloseCover(MouseResponder responder)
	{
		if(!m_coverInProcess)
		{
			PlaySound("dressing_room/common/open_cover");
			m_coverInProcess = true;
			AddTimer(TIME_TO_CLOSE_AND_OPEND_COVER, (Timer t) => { m_coverInProcess = false;});
			m_layerButtonCloseCover.FadeOutAndHide();
			m_layerCoverClosed.ShowAndFadeIn();
			m_layerCoverOpened.FadeOutAndHide();
			if(m_layerTargetResult != null)
			{
				m_layerTargetResult.ShowAndFadeIn();
				m_layerTargetResult.ignoreMouse = true;
			}
		}

		string character = (string)GameState.Get(GS_CURRENT_CHARACTER, "default");
		m_zoneTip.visible = character == "default" || IsCompleteDressing(character);
	}

	/// <summary>
	/// Parses the scenario XML: a root scenario element with a name attribute and resources,
	/// inventory and tasks children. A missing section logs and returns, leaving later setup
	/// undone; resources is only checked for presence. XmlResolver is null, so no external
	/// resources are fetched while parsing.
	/// </summary>
	private void ReadScenary(string name)
	{
		m_scenary = (TextAsset)Resources.Load(SCENARIES_FOLDER + name);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.InnerXml = m_scenary.text;
		XmlNode scenario = doc.SelectSingleNode("scenario");
		if(scenario == null)
		{
			Debug.Log("file reading error (scenario)");
			return;
		}

		m_scenarioName = scenario.Attributes["name"].Value;
		XmlNode resources = scenario.SelectSingleNode("resources");
		if(resources == null)
		{
			Debug.Log("file reading error (resources)");
			return;
		}

		XmlNode inventory = scenario.SelectSingleNode("inventory");
		if(inventory == null)
		{
			Debug.Log("file reading error (inventory)");
			return;
		}

		ushort maxSlotsLeft = 0;
		ushort maxSlotsRight = 0;

		foreach(XmlNode item in inventory.SelectNodes("item"))
		{

			// The target attribute is optional and counts only when it is exactly "1"; name, col,
			// slot and ready are read without checks, and ushort.Parse throws on malformed
			// numbers.
			bool target = item.Attributes["target"] != null ? item.Attributes["target"].Value == "1" : false;
			string tool = item.Attributes["name"].Value;
			ushort col = ushort.Parse(item.Attributes["col"].Value);
			ushort slot = ushort.Parse(item.Attributes["slot"].Value);
			bool ready = (item.Attributes["ready"].Value == "1" ? true : false);
			// Target tools carry three images (icon, prev, mini), each with an x/y offset; plain
			// tools carry one tool image with its offset.
			if(target)
			{
				string icon = item.Attributes["icon"].Value;
				string prev = item.Attributes["prev"].Value;
				string mini = item.Attributes["mini"].Value;
				Vector2 iconOffset = new Vector2(float.Parse(item.Attributes["icon_x"].Value), float.Parse(item.Attributes["icon_y"].Value));
				Vector2 prevOffset = new Vector2(float.Parse(item.Attributes["prev_x"].Value), float.Parse(item.Attributes["prev_y"].Value));
				Vector2 miniOffset = new Vector2(float.Parse(item.Attributes["mini_x"].Value), float.Parse(item.Attributes["mini_y"].Value));
				m_tools.Add(new DressingToolData(scenario.Attributes["name"].Value, tool, col, slot, ready, icon, prev, mini, iconOffset, prevOffset, miniOffset, target));
			}
			else
			{
				string toolIcon = item.Attributes["tool"].Value;
				Vector2 toolOffset = new Vector2(float.Parse(item.Attributes["tool_x"].Value), float.Parse(item.Attributes["tool_y"].Value));
				m_tools.Add(new DressingToolData(scenario.Attributes["name"].Value, tool, col, slot, ready, toolIcon, toolOffset));
			}

			// Tracks slot counts, not indices: column-0 items with slots 0, 2, 1 raise
			// maxSlotsLeft to 1, then 3, and leave it at 3 because 3 <= 1 is false.
			if(col == 0 && maxSlotsLeft <= slot)
			{
				maxSlotsLeft = slot =(ushort)(slot + 1);
				continue;
			}
			if(col == 1 && maxSlotsRight <= slot)
			{
				maxSlotsRight = slot =(ushort)(slot + 1);
				continue;
			}
		}

		XmlNode tasks = scenario.SelectSingleNode("tasks");
		if(tasks == null)
		{
			Debug.Log("file reading error (tasks)");
			return;
		}

		// Arrays are sized only after the whole inventory is read, so slot indices may appear in
		// any order in the file.
		m_slots[0] = new DressingToolSlot[maxSlotsLeft];
		m_slots[1] = new DressingToolSlot[maxSlotsRight];

		// One DressingToolSlot per (col, slot) pair, created by the first tool placed there; later
		// tools with the same pair go into that slot. The slot's zoom-out is added to m_onZoomOut
		// once per tool.
		foreach(DressingToolData item in m_tools)
		{
			if(m_slots[item.Col][item.Slot] == null)
			{
				m_slots[item.Col][item.Slot] = DressingToolSlot.Create(item.Name, gameObject, m_slotsLeftBottomAnchor + new Vector3(m_slotsShift.x * item.Col, m_slotsShift.y * item.Slot, 0.0f), item.Col == 0);
			}

			m_slots[item.Col][item.Slot].AddTool(item, BoxZoomIn);
			m_onZoomOut += m_slots[item.Col][item.Slot].ZoomOut;
		}

		// Only supertask children count; any other element under tasks is ignored.
		foreach(XmlNode child in tasks.ChildNodes)
		{
			if(child.Name == "supertask")
			{
				DressingSupertaskData taskData = new DressingSupertaskData(child, m_tools, name, transform);
				Sprite icon;
				
				// Finds the first slot with an icon for the task's tool and links the two through
				// the icon's userInfo. An unexecuted task makes the icon draggable through
				// ExecuteSupertask; an executed one is re-applied with Execute and its icon
				// deactivated, which restores a saved dressing.
				for(ushort i = 0; i < m_slots.Length; i ++)
				{
					for(ushort j = 0; j < m_slots[i].Length; j ++)
					{
						icon = m_slots[i][j].GetIconSprite(taskData.Tool);
						if(icon != null)
						{
							icon.userInfo.Add("supertask", taskData);
							if(!taskData.Executed)
							{
								icon.onMouseDown += ExecuteSupertask;
							}
							else
							{
								taskData.Execute();
								icon.gameObject.SetActive(false);
							}

							// Setting i past the end together with break leaves both loops after
							// the first match.
							i = (ushort)m_slots.Length;
							break;
						}
					}
				}

				// The task is kept even when no slot icon matched it.
				m_supertasks.Add(taskData);
			}
		}

		// Applies the starting windows to both columns once all slots exist.
		UpdateSlotsVisibility(0);
		UpdateSlotsVisibility(1);
	}

	/// <summary>
	/// Places the finished-outfit picture from the scenario's target_result element under the
	/// closed cover. Returns false without a picture when the element is missing, or when its "gs"
	/// state already exists, in which case GS_PREV_EXAMPLE is also removed. The texture path is
	/// "gui/dressing_room/texture/&lt;name&gt;/&lt;src&gt;" and the picture sits at z -200.
	/// </summary>
	private bool SetTargetImage(string name)
	{
		m_scenary = (TextAsset)Resources.Load(SCENARIES_FOLDER + name);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.InnerXml = m_scenary.text;
		XmlNode scenario = doc.SelectSingleNode("scenario");

		XmlNode targetResult = scenario.SelectSingleNode("target_result");
		if(targetResult == null)
		{
			Debug.Log("file reading error (target_result)");
			return false;
		}
		string requireGamestate = targetResult.Attributes["gs"].Value;
		if(GameState.Has(requireGamestate))
		{
			GameState.Remove(GS_PREV_EXAMPLE);
			return false;
		}

		GameObject goTargetResult = new GameObject(targetResult.Attributes["name"].Value);
		goTargetResult.transform.parent = m_layerCoverClosed.transform;
		m_layerTargetResult = goTargetResult.AddComponent<Sprite>();
		m_layerTargetResult.Init((Shader)Resources.Load("vexi_shared_res/Shaders/Normal"), (Texture)SubstituteHDTextures.ResourcesLoad("gui/dressing_room/texture/" + name + "/" + targetResult.Attributes["src"].Value));
		m_layerTargetResult.transform.position = new Vector3(float.Parse(targetResult.Attributes["x"].Value), float.Parse(targetResult.Attributes["y"].Value), -200.0f);
		m_layerTargetResult.ignoreMouse = true;
		return true;
	}

	/// <summary>
	/// Drag handler for a supertask icon. The icon is pulled to z -500 so it draws above the scene
	/// while dragged, and its old z is restored 0.1 s after a missed or cancelled drop.
	/// </summary>
	private void ExecuteSupertask(MouseResponder responder)
	{
		DressingSupertaskData task = (DressingSupertaskData)((Sprite)responder).userInfo["supertask"];

		float iconZ = responder.transform.position.z;
		responder.transform.position = new Vector3(responder.transform.position.x, responder.transform.position.y, -500.0f);
		// && binds tighter than ||, so this reads (face task and glass away) or (non-face task and
		// glass in front): the glass is toggled whenever its state does not match the task.
		if(task.Face && !GameState.Has(GS_GLASS_USED) || !task.Face && GameState.Has(GS_GLASS_USED))
		{
			m_inputBlocker.Show();
			MoveGlass(m_layerFaceIcon);
			AddTimer(TIME_TO_MOVE_GLASS, (Timer t) => {
				m_inputBlocker.Hide();
			});
		}

		DragItem(responder, (Vector2 targetPos) => {
					App.OverrideCursor(Cursor.Type.Default);
					// A drop counts when it lands closer than task.R to task.Position2.
					if(Vector2.Distance(targetPos, task.Position2) < task.R)
					{
						// The icon is removed only when CanBeExecuted holds before Execute runs;
						// Execute is still called either way, and its result picks the sound and
						// the return value.
						if(task.CanBeExecuted)
						{
							((Sprite)responder).Hide();
							responder.onMouseDown = null;
							responder.gameObject.SetActive(false);
						}
						bool exe = task.Execute();
						// Completion is checked after each drop on target. The first time every
						// supertask is executed, the scenario is recorded as the previous example,
						// the cover closes, the check mark appears when the close fade ends, and
						// the input blocker becomes a click-anywhere button back to the return
						// location.
						if(IsCompleteDressing())
						{
							GameState.Set(GS_PREV_EXAMPLE, m_scenarioName);
							CloseCover(m_layerButtonCloseCover);
							AddTimer(TIME_TO_CLOSE_AND_OPEND_COVER, (Timer t) => 
								{
									PlaySound("common/dressing_finish");
									m_layerCheck.ShowAndFadeIn();	
								}
							);
							m_inputBlocker.Show();
							m_inputBlocker.onMouseClick += (MouseResponder resp) => 
								{
									// Skips the jump when no return location was stored.
									if(m_returnLocationID != string.Empty)
									{
										GoToLevel(m_returnLocationID);
									}
								};
							NeedToShowTipAboutDressingComplete = true;
						}
						if(exe)
						{
							if(task.Face)
							{
								PlaySound("dressing_room/common/apply_face_tool");
							}
							else
							{
								PlaySound("dressing_room/common/apply_tool");
							}
							// Returning true ends the drag without scheduling the z restore below.
							return exe;
						}
					}
					responder.ignoreMouse = true;
					AddTimer(0.1f, (Timer t) => 
						{
							responder.transform.position = new Vector3(responder.transform.position.x, responder.transform.position.y, iconZ);
							responder.ignoreMouse = false;
						}
					);
					return false;
				}, 
			(Vector2 vector) => 
				{
					// Cancelled drag: the same delayed z restore and mouse re-enable as a missed
					// drop.
					responder.ignoreMouse = true;
					AddTimer(0.1f, (Timer t) => 
						{
							responder.transform.position = new Vector3(responder.transform.position.x, responder.transform.position.y, iconZ);
							responder.ignoreMouse = false;
						}
					);
				}
		);
		// Hides the cursor for the drag; the drop handler sets it back to Default.
		App.OverrideCursor(Cursor.Type.None);	
	}

	/// <summary>
	/// Linear search by name; returns the first match or null.
	/// </summary>
	public DressingToolData GetDressingToolByName(string name)
	{
		foreach(DressingToolData tool in m_tools)
		{
			if(tool.Name == name) return tool;
		}
		return null;
	}

	/// <summary>
	/// Finds the sprite of a non-target tool by asking each slot, left column first; target tools
	/// and tools no slot contains give null.
	/// </summary>
	public Sprite GetToolSprite(DressingToolData tool)
	{
		if(!tool.TargetTool)
		{
			for(ushort i = 0; i < m_slots.Length; i ++)
			{
				for(ushort j = 0; j < m_slots[i].Length; j ++)
				{
					if(m_slots[i][j].ContainsTool(tool))
					{
						return m_slots[i][j].GetToolSprite(tool);
					}
				}
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Name-based overload used throughout the scenario chains.
	/// </summary>
	public Sprite GetToolSprite(string name)
	{
		return GetToolSprite(GetDressingToolByName(name));
	}

	/// <summary>
	/// Maps lower-case names to Background; any other string, including "default", gives Default.
	/// </summary>
	public static Background ConvertBg(string bg)
	{
		switch(bg)
		{
			case "wood":
				return Background.Wood;
			case "stone":
				return Background.Stone;
			case "grass":
				return Background.Grass;
			default:
				return Background.Default;
		}
	}

	/// <summary>
	/// Inverse mapping, except Default becomes "stone", so Default round-trips to Stone.
	/// </summary>
	public static string ConvertBg(Background bg)
	{
		switch(bg)
		{
			case Background.Wood:
				return "wood";
			case Background.Stone:
				return "stone";
			case Background.Grass:
				return "grass";
			default:
				return "stone";
		}
	}

	/// <summary>
	/// True only when every supertask is executed and the scenario is not "default". As a side
	/// effect it stores the scenario's completion key and removes GS_CURENT_EXAMPLE, so calling it
	/// records progress.
	/// </summary>
	private bool IsCompleteDressing()
	{
		foreach(DressingSupertaskData task in m_supertasks)
		{
			if(!task.Executed)
			{
				return false;
			}
		}
		// The default scenario never reports completion, whatever its supertasks.
		if(m_scenarioName != "default") 
		{
			GameState.Set(GS_COMPLETE.Replace(GS_NAME_TAG, m_scenarioName), true);
			GameState.Remove(GS_CURENT_EXAMPLE);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Static check by character name; "nurse" looks up "dressing_room_nurse_complete".
	/// </summary>
	public static bool IsCompleteDressing(string character) 
	{
		return GameState.Has(GS_COMPLETE.Replace(GS_NAME_TAG, character));
	}

	/// <summary>
	/// Shows the dressing button again with a 0.5 s argument, restores the panel visibility saved
	/// in Start, then raises OnClose before the base scene leaves.
	/// </summary>
	public override void OnLeave()
	{
		IngamePanel.DressingButtonShow(0.5f);
		GenericPanel<InventoryPanel>.visible = m_inventoryPanelWasVisible;
		GenericPanel<MinigamePanel>.visible = m_minigamePanelWasVisible;
		GenericPanel<HiddenObjectPanel>.visible = m_hiddenObjectPanelWasVisible;

		if(OnClose != null)
		{
			OnClose.Invoke(this);
		}
		base.OnLeave();
	}

	/// <summary>
	/// Overload whose extra condition always passes.
	/// </summary>
	private void CreateDragTask(string dressingToolName, float r, Vector2 destination, Func<bool> taskIncomplete, Action taskComplete)
	{
		CreateDragTask(dressingToolName, r, destination, taskIncomplete, taskComplete, () => true);
	}

	/// <summary>
	/// One-shot drag step keyed by "dressing_room_&lt;scenario&gt;_&lt;tool&gt;_used". Without the
	/// key, the tool's mouse-down becomes a drag whose drop succeeds within r of destination when
	/// condition() holds; the key is stored before taskIncomplete runs and its result ends the
	/// drag. With the key, taskComplete replays the finished state instead.
	/// </summary>
	private void CreateDragTask(string dressingToolName, float r, Vector2 destination, Func<bool> taskIncomplete, Action taskComplete, Func<bool> condition)
	{
		if(!GameState.Has("dressing_room_" + m_scenarioName + '_' + dressingToolName + "_used"))
		{
			// The tool's z is captured once here so each failed drop returns it to that depth
			// after 0.25 s.
			float feetZ = GetToolSprite(dressingToolName).transform.position.z;
			// Assigning with = replaces any earlier mouse-down handlers on this sprite.
			GetToolSprite(dressingToolName).onMouseDown = (MouseResponder a) => {
				GetToolSprite(dressingToolName).transform.position = new Vector3(GetToolSprite(dressingToolName).transform.position.x, GetToolSprite(dressingToolName).transform.position.y, -500.0f);
				DragItem(GetToolSprite(dressingToolName), 
					(Vector2 targetPlace) => {
						App.OverrideCursor(Cursor.Type.Default);
						// condition is evaluated at drop time, so a prerequisite finished after
						// load still counts.
						if(Vector2.Distance(targetPlace, destination) < r && condition())
						{
							GameState.Set("dressing_room_" + m_scenarioName + '_' + dressingToolName + "_used", true);
							if(taskIncomplete != null)
							{
								return taskIncomplete();
							}
							else
							{
								Debug.Log("empty delegate taskIncomplete");
								return false;
							}
						}
						AddTimer(0.25f, (Timer t) => {GetToolSprite(dressingToolName).transform.position = new Vector3(GetToolSprite(dressingToolName).transform.position.x, GetToolSprite(dressingToolName).transform.position.y, feetZ);});
						return false;
					}, 
					(Vector2 vector) => 
					{
						AddTimer(0.25f, (Timer t) => {GetToolSprite(dressingToolName).transform.position = new Vector3(GetToolSprite(dressingToolName).transform.position.x, GetToolSprite(dressingToolName).transform.position.y, feetZ);});
					}
				);
				App.OverrideCursor(Cursor.Type.None);
			};
		}
		else
		{
			if(taskComplete != null)
			{
				taskComplete();
			}
			else
			{
				Debug.Log("empty delegate taskComplete");
			}
		}
	}


	private void CreateTriggerTask(string dressingToolName, Action taskIncomplete, Action taskComplete)
	{
		CreateTriggerTask(dressingToolName, taskIncomplete, taskComplete, () => true);
	}

	/// <summary>
	/// Click variant of CreateDragTask using the same "_used" key: each mouse-down checks
	/// condition() and, when it holds, stores the key and runs taskIncomplete. The handler is added
	/// with +=, so other handlers on the sprite keep running alongside it. A null condition stops
	/// setup with an empty log line.
	/// </summary>
	private void CreateTriggerTask(string dressingToolName, Action taskIncomplete, Action taskComplete, Func<bool> condition)
	{
		if(condition == null)
		{
			Debug.Log("");
			return;
		}

		if(!GameState.Has("dressing_room_" + m_scenarioName + '_' + dressingToolName + "_used"))
		{
			GetToolSprite(dressingToolName).onMouseDown += 
				(MouseResponder responder) => 
					{
						if(condition())
						{
							GameState.Set("dressing_room_" + m_scenarioName + '_' + dressingToolName + "_used", true);
							if(taskIncomplete != null)
							{
								taskIncomplete();
							}
							else
							{
								Debug.Log("");
							}
						}
					};
		}
		else
		{
			if(taskComplete != null)
			{
				taskComplete();
			}
			else
			{
				Debug.Log("");
			}
		}
	}

	/// <summary>
	/// Hint target, used only when the base scene offers none. While an unfinished character is
	/// dressed: the closed cover first; with the cover open and the box not zoomed, the centre of
	/// the first unexecuted supertask slot in view; failing that, an arrow for the first unexecuted
	/// off-screen slot. With no active character or a finished one, the return button.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? candidate = base.GlobalHintCandidate();
		if(!candidate.HasValue)
		{
			string character = (string)GameState.Get(GS_CURRENT_CHARACTER, "default");
			if(character != "default" && !IsCompleteDressing(character))
			{
				if(m_layerCoverClosed.visible)
				{
					candidate = m_layerCoverClosed.globalPos;
				}
				else if(!m_layerBigBox.visible)
				{
					foreach(DressingSupertaskData task in m_supertasks)
					{
						if(!task.Executed && m_slots[task.Tool.Col][task.Tool.Slot].InViewZone)
						{
							candidate = m_slots[task.Tool.Col][task.Tool.Slot].CentralPoint;
							break;
						}
					}
					if(!candidate.HasValue)
					{
						foreach(DressingSupertaskData task in m_supertasks)
						{
							if(!task.Executed && !m_slots[task.Tool.Col][task.Tool.Slot].InViewZone)
							{
								// OnRightSide of the column's window selects the bottom arrow; any
								// other off-screen slot gets the top arrow.
								if(m_visibleSlots[task.Tool.Col].OnRightSide(task.Tool.Slot))
								{
									candidate = task.Tool.Col == 0 ? m_layerButtonArrowLeftBottom.globalPos : m_layerButtonArrowRightBottom.globalPos;
								}
								else
								{
									candidate = task.Tool.Col == 0 ? m_layerButtonArrowLeftTop.globalPos : m_layerButtonArrowRightTop.globalPos;
								}
								break;
							}
						}
					}
				}
			}
			else
			{
				candidate = IngamePanel.instance.returnButton.globalPos;
			}
		}
		return candidate;
	}


	#region DressingRoom.fishman

	/// <summary>
	/// Wires the fishman chains: feet, nails and hammer ready the boots; three anchor parts and
	/// anchor_2 ready the anchor and coat; needle, logo and threaded needle ready the hat; the
	/// rouge tool readies rouge; brush, glue and fur ready the mustache.
	/// </summary>
	private void LoadFishmanScenary()
	{
		// The hand-written keys follow the same "dressing_room_<scenario>_<tool>_used" pattern as
		// CreateDragTask, so both kinds persist alike.
		if(!GameState.Has("dressing_room_fishman_feet_used"))
		{
			
			float feetZ = GetToolSprite("feet").transform.position.z;
			GetToolSprite("feet").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("feet").transform.position = new Vector3(GetToolSprite("feet").transform.position.x, GetToolSprite("feet").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("feet"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// Drop zone: closer than 200 units to (650, 630).
							if(Vector2.Distance(targetPlace, new Vector2(650.0f, 630.0f)) < radius)
							{
								PlaySound("dressing_room/fishman/boots/apply_feet");
								GameState.Set("dressing_room_fishman_feet_used", true);
								// Swaps the loose feet for feet_used; the nails step below accepts
								// a drop only once feet_used is Ready.
								GetDressingToolByName("feet").Ready = false;
								GetToolSprite("feet").Hide();
								GetDressingToolByName("feet_used").Ready = true;
								GetToolSprite("feet_used").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("feet").transform.position = new Vector3(GetToolSprite("feet").transform.position.x, GetToolSprite("feet").transform.position.y, feetZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("feet").transform.position = new Vector3(GetToolSprite("feet").transform.position.x, GetToolSprite("feet").transform.position.y, feetZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			// Restore branch: the same Ready and sprite swap as a successful drop, without the
			// sound.
			GetDressingToolByName("feet").Ready = false;
			GetToolSprite("feet").Hide();
			GetDressingToolByName("feet_used").Ready = true;
			GetToolSprite("feet_used").Show();
		}

		// The destination is feet_used's position read now, at load time.
		CreateDragTask("nails_not_ready_all", 200.0f, GetToolSprite("feet_used").globalPos, 
			() => {
				GetToolSprite("nails_not_ready_all").Hide();
				GetDressingToolByName("nails_not_ready_all").Ready = false;
				GetToolSprite("nails_ready_all").Show();
				GetDressingToolByName("nails_ready_all").Ready = true;
				PlaySound("dressing_room/fishman/boots/apply_nails");
				return true;
			},
			() => {	
				GetDressingToolByName("nails_not_ready_all").Ready = false;
				GetDressingToolByName("nails_ready_all").Ready = true;	
			},
			() => { 
				return GetDressingToolByName("feet_used").Ready; 
			}
		);

		if(!GameState.Has("dressing_room_fishman_hammer_used"))
		{
			
			float feetZ = GetToolSprite("hammer").transform.position.z;
			GetToolSprite("hammer").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("hammer").transform.position = new Vector3(GetToolSprite("hammer").transform.position.x, GetToolSprite("hammer").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("hammer"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// Also needs nails_ready_all Ready, so the hammer is refused until the
							// nails step is done.
							if(Vector2.Distance(targetPlace, new Vector2(650.0f, 630.0f)) < radius && GetDressingToolByName("nails_ready_all").Ready)
							{
								PlaySound("dressing_room/fishman/boots/apply_hammer");
								GameState.Set("dressing_room_fishman_hammer_used", true);
								GetDressingToolByName("hammer").Ready = false;
								GetToolSprite("hammer").Hide();
								GetDressingToolByName("nails_used_all").Ready = true;
								GetToolSprite("nails_used_all").Show();
								GetDressingToolByName("boots").Ready = true;
								GetDressingToolByName("nails_ready_all").Ready = false;
								GetToolSprite("nails_ready_all").Hide();
								// The box zooms out 0.3 s after success.
								AddTimer(0.3f, (Timer t) => {BoxZoomOut(null);});
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("hammer").transform.position = new Vector3(GetToolSprite("hammer").transform.position.x, GetToolSprite("hammer").transform.position.y, feetZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("hammer").transform.position = new Vector3(GetToolSprite("hammer").transform.position.x, GetToolSprite("hammer").transform.position.y, feetZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("hammer").Ready = false;
			GetToolSprite("hammer").Hide();
			GetDressingToolByName("nails_used_all").Ready = true;
			GetToolSprite("nails_used_all").Show();
			GetDressingToolByName("boots").Ready = true;
			GetDressingToolByName("nails_ready_all").Ready = false;
			GetToolSprite("nails_ready_all").Hide();
		
			// The restore branch also schedules the zoom-out, so reloading with the hammer done
			// ends zoomed out.
			AddTimer(0.3f, (Timer t) => 
				{
					BoxZoomOut(null);
					return;
				}
			);
		}

		if(!GameState.Has("dressing_room_fishman_anchor_arrow_right_used"))
		{
			float arrowRightZ = GetToolSprite("anchor_arrow_right").transform.position.z;
			GetToolSprite("anchor_arrow_right").onMouseDown = 
				(MouseResponder responder) => 
				{
					GetToolSprite("anchor_arrow_right").transform.position = new Vector3(GetToolSprite("anchor_arrow_right").transform.position.x, GetToolSprite("anchor_arrow_right").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("anchor_arrow_right"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// Each anchor part snaps to its fixed spot on success, keeps that spot
							// on later loads, and loses its drag handler; UpdateAnchorReady then
							// checks whether all three are placed.
							if(Vector2.Distance(targetPlace, new Vector2(782.3981f, 532.7974f)) < radius)
							{
								PlaySound("dressing_room/fishman/anchor/apply_part");
								GetToolSprite("anchor_arrow_right").globalPos = new Vector2(782.3981f, 532.7974f);
								GameState.Set("dressing_room_fishman_anchor_arrow_right_used", true);
								AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_right").transform.position = new Vector3(GetToolSprite("anchor_arrow_right").transform.position.x, GetToolSprite("anchor_arrow_right").transform.position.y, arrowRightZ);});
								responder.onMouseDown = null;
								UpdateAnchorReady();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_right").transform.position = new Vector3(GetToolSprite("anchor_arrow_right").transform.position.x, GetToolSprite("anchor_arrow_right").transform.position.y, arrowRightZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_right").transform.position = new Vector3(GetToolSprite("anchor_arrow_right").transform.position.x, GetToolSprite("anchor_arrow_right").transform.position.y, arrowRightZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetToolSprite("anchor_arrow_right").globalPos = new Vector2(782.3981f, 532.7974f);
		}

		if(!GameState.Has("dressing_room_fishman_anchor_arrow_left_used"))
		{
			float arrowLeftZ = GetToolSprite("anchor_arrow_left").transform.position.z;
			GetToolSprite("anchor_arrow_left").onMouseDown = 
				(MouseResponder responder) => 
				{
					GetToolSprite("anchor_arrow_left").transform.position = new Vector3(GetToolSprite("anchor_arrow_left").transform.position.x, GetToolSprite("anchor_arrow_left").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("anchor_arrow_left"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(665.0262f, 571.4515f)) < radius)
							{
								PlaySound("dressing_room/fishman/anchor/apply_part");
								GetToolSprite("anchor_arrow_left").globalPos = new Vector2(665.0262f, 571.4515f);
								GameState.Set("dressing_room_fishman_anchor_arrow_left_used", true);
								AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_left").transform.position = new Vector3(GetToolSprite("anchor_arrow_left").transform.position.x, GetToolSprite("anchor_arrow_left").transform.position.y, arrowLeftZ);});
								responder.onMouseDown = null;
								UpdateAnchorReady();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_left").transform.position = new Vector3(GetToolSprite("anchor_arrow_left").transform.position.x, GetToolSprite("anchor_arrow_left").transform.position.y, arrowLeftZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_arrow_left").transform.position = new Vector3(GetToolSprite("anchor_arrow_left").transform.position.x, GetToolSprite("anchor_arrow_left").transform.position.y, arrowLeftZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetToolSprite("anchor_arrow_left").globalPos = new Vector2(665.0262f, 571.4515f);
		}

		// The ring snaps to (784.3897, 733.0458) on success and on reload.
		if(!GameState.Has("dressing_room_fishman_anchor_ring_used"))
		{
			float arrowLeftZ = GetToolSprite("anchor_ring").transform.position.z;
			GetToolSprite("anchor_ring").onMouseDown = 
				(MouseResponder responder) => 
				{
					GetToolSprite("anchor_ring").transform.position = new Vector3(GetToolSprite("anchor_ring").transform.position.x, GetToolSprite("anchor_ring").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("anchor_ring"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(784.3897f, 733.0458f)) < radius)
							{
								PlaySound("dressing_room/fishman/anchor/apply_part");
								GetToolSprite("anchor_ring").globalPos = new Vector2(784.3897f, 733.0458f);
								GameState.Set("dressing_room_fishman_anchor_ring_used", true);
								AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_ring").transform.position = new Vector3(GetToolSprite("anchor_ring").transform.position.x, GetToolSprite("anchor_ring").transform.position.y, arrowLeftZ);});
								responder.onMouseDown = null;
								UpdateAnchorReady();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_ring").transform.position = new Vector3(GetToolSprite("anchor_ring").transform.position.x, GetToolSprite("anchor_ring").transform.position.y, arrowLeftZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_ring").transform.position = new Vector3(GetToolSprite("anchor_ring").transform.position.x, GetToolSprite("anchor_ring").transform.position.y, arrowLeftZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetToolSprite("anchor_ring").globalPos = new Vector2(784.3897f, 733.0458f);
		}

		// Covers a load where all three parts were already saved as placed: the assembled anchor_2
		// replaces them at once.
		UpdateAnchorReady();

		// anchor_2 is accepted within 200 of (740.0592, 568.9363).
		if(!GameState.Has("dressing_room_fishman_anchor_2_used"))
		{
			
			float anchorLeftZ = GetToolSprite("anchor_2").transform.position.z;
			GetToolSprite("anchor_2").onMouseDown = 
				(MouseResponder responder) => 
				{
					GetToolSprite("anchor_2").transform.position = new Vector3(GetToolSprite("anchor_2").transform.position.x, GetToolSprite("anchor_2").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("anchor_2"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(740.0592f, 568.9363f)) < radius)
							{
								PlaySound("dressing_room/fishman/anchor/apply_anchor");
								GetToolSprite("anchor_2").globalPos = new Vector2(740.0592f, 568.9363f);
								GameState.Set("dressing_room_fishman_anchor_2_used", true);
								AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_2").transform.position = new Vector3(GetToolSprite("anchor_2").transform.position.x, GetToolSprite("anchor_2").transform.position.y, anchorLeftZ);});
								responder.onMouseDown = null;
								// Placing anchor_2 readies coat and anchor and swaps in the anchor
								// sprite.
								GetDressingToolByName("coat").Ready = true;
								GetToolSprite("anchor").Show();
								GetDressingToolByName("anchor").Ready = true;
								GetToolSprite("anchor_2").Hide();
								AddTimer(0.3f, (Timer t) => {BoxZoomOut(null);});
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_2").transform.position = new Vector3(GetToolSprite("anchor_2").transform.position.x, GetToolSprite("anchor_2").transform.position.y, anchorLeftZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("anchor_2").transform.position = new Vector3(GetToolSprite("anchor_2").transform.position.x, GetToolSprite("anchor_2").transform.position.y, anchorLeftZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetToolSprite("anchor_2").globalPos = new Vector2(740.0592f, 568.9363f);
			GetDressingToolByName("coat").Ready = true;
			GetDressingToolByName("anchor").Ready = true;
		}


		// The needle dropped within 200 of (730, 470) turns into needle_with_thread.
		if(!GameState.Has("dressing_room_fishman_needle_used"))
		{
			
			float needleZ = GetToolSprite("needle").transform.position.z;
			GetToolSprite("needle").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("needle").transform.position = new Vector3(GetToolSprite("needle").transform.position.x, GetToolSprite("needle").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("needle"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(730.0f, 470.0f)) < radius)
							{
								PlaySound("dressing_room/fishman/hat/apply_needle");
								GameState.Set("dressing_room_fishman_needle_used", true);
								GetDressingToolByName("needle").Ready = false;
								GetToolSprite("needle").Hide();
								GetDressingToolByName("needle_with_thread").Ready = true;
								GetToolSprite("needle_with_thread").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("needle").transform.position = new Vector3(GetToolSprite("needle").transform.position.x, GetToolSprite("needle").transform.position.y, needleZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("needle").transform.position = new Vector3(GetToolSprite("needle").transform.position.x, GetToolSprite("needle").transform.position.y, needleZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("needle").Ready = false;
			GetToolSprite("needle").Hide();
			GetDressingToolByName("needle_with_thread").Ready = true;
			GetToolSprite("needle_with_thread").Show();
		}

		// The logo must land first; the threaded-needle step checks its key.
		if(!GameState.Has("dressing_room_fishman_fishman_logo_used"))
		{
			float fishmanLogoZ = GetToolSprite("fishman_logo").transform.position.z;
			GetToolSprite("fishman_logo").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("fishman_logo").transform.position = new Vector3(GetToolSprite("fishman_logo").transform.position.x, GetToolSprite("fishman_logo").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("fishman_logo"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(680.0f, 620.0f)) < radius)
							{
								PlaySound("dressing_room/fishman/hat/apply_fishman_logo");
								GameState.Set("dressing_room_fishman_fishman_logo_used", true);
								GetDressingToolByName("fishman_logo").Ready = false;
								GetToolSprite("fishman_logo").Hide();
								GetDressingToolByName("fishman_logo_ready").Ready = true;
								GetToolSprite("fishman_logo_ready").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("fishman_logo").transform.position = new Vector3(GetToolSprite("fishman_logo").transform.position.x, GetToolSprite("fishman_logo").transform.position.y, fishmanLogoZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("fishman_logo").transform.position = new Vector3(GetToolSprite("fishman_logo").transform.position.x, GetToolSprite("fishman_logo").transform.position.y, fishmanLogoZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("fishman_logo").Ready = false;
			GetToolSprite("fishman_logo").Hide();
			GetDressingToolByName("fishman_logo_ready").Ready = true;
			GetToolSprite("fishman_logo_ready").Show();
		}


		if(!GameState.Has("dressing_room_fishman_needle_with_thread_used"))
		{
			
			float needleWithThreadZ = GetToolSprite("needle_with_thread").transform.position.z;
			GetToolSprite("needle_with_thread").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("needle_with_thread").transform.position = new Vector3(GetToolSprite("needle_with_thread").transform.position.x, GetToolSprite("needle_with_thread").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("needle_with_thread"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// The threaded needle is accepted only after the logo's key exists and
							// within 200 of (680, 620); success shows the seam and readies the
							// hat.
							if(Vector2.Distance(targetPlace, new Vector2(680.0f, 620.0f)) < radius && GameState.Has("dressing_room_fishman_fishman_logo_used"))
							{
								PlaySound("dressing_room/fishman/hat/apply_needle_with_thread");
								GameState.Set("dressing_room_fishman_needle_with_thread_used", true);
								GetDressingToolByName("needle_with_thread").Ready = false;
								GetToolSprite("needle_with_thread").Hide();
								GetDressingToolByName("seam").Ready = true;
								GetToolSprite("seam").Show();
								GetDressingToolByName("hat").Ready = true;
								AddTimer(0.3f, (Timer t) => 
									{
										BoxZoomOut(null);
									}
								);
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("needle_with_thread").transform.position = new Vector3(GetToolSprite("needle_with_thread").transform.position.x, GetToolSprite("needle_with_thread").transform.position.y, needleWithThreadZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("needle_with_thread").transform.position = new Vector3(GetToolSprite("needle_with_thread").transform.position.x, GetToolSprite("needle_with_thread").transform.position.y, needleWithThreadZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("needle_with_thread").Ready = false;
			GetToolSprite("needle_with_thread").Hide();
			GetDressingToolByName("seam").Ready = true;
			GetToolSprite("seam").Show();
			GetDressingToolByName("hat").Ready = true;
		}


		// Target point and per-pass duration for the root tool animation in the rouge step.
		Vector2 rootEndPosition = new Vector2(656.0f, 592.0f);
		float timeForRootAnim = 0.3f;

		// Rouge dropped within 200 of (700, 640): the root tool ping-pongs to (656, 592) twice;
		// after the first pass a clone of rouge_cut_5 appears 30 units to the right, and one
		// second after the second pass the clone is destroyed and the box zooms out. Input is
		// blocked through both passes.
		CreateDragTask("rouge_tool", 200.0f, new Vector2(700.0f, 640.0f), () => 
			{ 
				PlaySound("dressing_room/fishman/rouge/apply_rouge");
				GetDressingToolByName("rouge_tool").Ready = false;
				GetToolSprite("rouge_tool").Hide();
				GetDressingToolByName("rouge_cut_5").Ready = true;
				GetDressingToolByName("rouge").Ready = true;
				GetToolSprite("rouge_cut_5").ShowAndFadeIn();
				GetToolSprite("root_tool_1").Show();
				PositionChanger pcRootExe = GetToolSprite("root_tool_1").gameObject.AddComponent<PositionChanger>();
				m_inputBlocker.Show();
				pcRootExe.Change(new Vector3(rootEndPosition.x, rootEndPosition.y, pcRootExe.transform.position.z), 0.0f, timeForRootAnim, ChangeType.PingPong).onFinish += 
					() => 
					{
						PositionChanger pcRootNotExe = GetToolSprite("root_tool_1").gameObject.AddComponent<PositionChanger>();
						Sprite sCopy = GetToolSprite("rouge_cut_5").Clone();
						sCopy.ShowAndFadeIn();
						sCopy.pos += Vector2.right * 30.0f;
						pcRootNotExe.Change(new Vector3(rootEndPosition.x, rootEndPosition.y, pcRootExe.transform.position.z), 0.0f, timeForRootAnim, ChangeType.PingPong).onFinish += 
							() => 
							{
								m_inputBlocker.Hide();
								GetToolSprite("root_tool_1").Hide();
								AddTimer(1.0f, (Timer t) => 
									{
										if(sCopy != null)
										{
											sCopy.Destroy();
										}
										BoxZoomOut(null);
									}
								);
							};
					};
				return true; 
			}, 
			() => 
			{
				// Restore marks the rouge results Ready without replaying the animation or the
				// clone.
				GetDressingToolByName("rouge_tool").Ready = false;
				GetDressingToolByName("root_tool_1").Ready = true;
				GetDressingToolByName("rouge_cut_5").Ready = true;
				GetDressingToolByName("rouge").Ready = true;
			}
		);

		if(!GameState.Has("dressing_room_fishman_mustache_brush_used"))
		{
			float mustacheBrushZ = GetToolSprite("mustache_brush").transform.position.z;
			GetToolSprite("mustache_brush").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("mustache_brush").transform.position = new Vector3(GetToolSprite("mustache_brush").transform.position.x, GetToolSprite("mustache_brush").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("mustache_brush"), 
						(Vector2 targetPlace) => {
							// The brush sound plays before the distance test, so a missed drop
							// also plays it.
							PlaySound("dressing_room/fishman/mustache/apply_brush");
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(530.0f, 780.0f)) < radius)
							{
								GameState.Set("dressing_room_fishman_mustache_brush_used", true);
								GetDressingToolByName("mustache_brush").Ready = false;
								GetToolSprite("mustache_brush").Hide();
								GetDressingToolByName("brush_in_glue").Ready = true;
								GetToolSprite("brush_in_glue").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("mustache_brush").transform.position = new Vector3(GetToolSprite("mustache_brush").transform.position.x, GetToolSprite("mustache_brush").transform.position.y, mustacheBrushZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("mustache_brush").transform.position = new Vector3(GetToolSprite("mustache_brush").transform.position.x, GetToolSprite("mustache_brush").transform.position.y, mustacheBrushZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("mustache_brush").Ready = false;
			GetToolSprite("mustache_brush").Hide();
			GetDressingToolByName("brush_in_glue").Ready = true;
			GetToolSprite("brush_in_glue").Show();
		}

		// The glue-loaded brush within 200 of (740, 710) lays glue_layer.
		if(!GameState.Has("dressing_room_fishman_brush_in_glue_used"))
		{
			float BrushInGlueZ = GetToolSprite("brush_in_glue").transform.position.z;
			GetToolSprite("brush_in_glue").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("brush_in_glue").transform.position = new Vector3(GetToolSprite("brush_in_glue").transform.position.x, GetToolSprite("brush_in_glue").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("brush_in_glue"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(740.0f, 710.0f)) < radius)
							{
								PlaySound("dressing_room/fishman/mustache/apply_brush_in_glue");
								GameState.Set("dressing_room_fishman_brush_in_glue_used", true);
								GetDressingToolByName("brush_in_glue").Ready = false;
								GetToolSprite("brush_in_glue").Hide();
								GetDressingToolByName("glue_layer").Ready = true;
								GetToolSprite("glue_layer").Show();
								GetDressingToolByName("mustache_brush").Ready = true;
								GetToolSprite("mustache_brush").Show();
								// The brush returns as a plain sprite: clearing its mouse-down
								// handler stops it being dragged again.
								GetToolSprite("mustache_brush").onMouseDown = null;
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("brush_in_glue").transform.position = new Vector3(GetToolSprite("brush_in_glue").transform.position.x, GetToolSprite("brush_in_glue").transform.position.y, BrushInGlueZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("brush_in_glue").transform.position = new Vector3(GetToolSprite("brush_in_glue").transform.position.x, GetToolSprite("brush_in_glue").transform.position.y, BrushInGlueZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("brush_in_glue").Ready = false;
			GetToolSprite("brush_in_glue").Hide();
			GetDressingToolByName("glue_layer").Ready = true;
			GetToolSprite("glue_layer").Show();
			GetDressingToolByName("mustache_brush").Ready = true;
			GetToolSprite("mustache_brush").Show();
			GetToolSprite("mustache_brush").onMouseDown = null;

		}

		if(!GameState.Has("dressing_room_fishman_mustache_fur_used"))
		{
			float mustacheBrushZ = GetToolSprite("mustache_fur").transform.position.z;
			GetToolSprite("mustache_fur").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("mustache_fur").transform.position = new Vector3(GetToolSprite("mustache_fur").transform.position.x, GetToolSprite("mustache_fur").transform.position.y, -500.0f);
					float radius = 200.0f;
					DragItem(GetToolSprite("mustache_fur"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// The fur needs the glue key and a drop within 200 of (750, 630);
							// success readies the mustache and zooms out.
							if(Vector2.Distance(targetPlace, new Vector2(750.0f, 630.0f)) < radius && GameState.Has("dressing_room_fishman_brush_in_glue_used"))
							{
								GameState.Set("dressing_room_fishman_mustache_fur_used", true);
								GetDressingToolByName("mustache_fur").Ready = false;
								GetToolSprite("mustache_fur").Hide();
								GetDressingToolByName("mustache_on_paper").Ready = true;
								GetToolSprite("mustache_on_paper").Show();
								GetDressingToolByName("mustache").Ready = true;
								AddTimer(0.3f, (Timer t) => {BoxZoomOut(null);});
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("mustache_fur").transform.position = new Vector3(GetToolSprite("mustache_fur").transform.position.x, GetToolSprite("mustache_fur").transform.position.y, mustacheBrushZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("mustache_fur").transform.position = new Vector3(GetToolSprite("mustache_fur").transform.position.x, GetToolSprite("mustache_fur").transform.position.y, mustacheBrushZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("mustache_fur").Ready = false;
			GetToolSprite("mustache_fur").Hide();
			GetDressingToolByName("mustache_on_paper").Ready = true;
			GetToolSprite("mustache_on_paper").Show();
			GetDressingToolByName("mustache").Ready = true;
		}
	}

	/// <summary>
	/// Swaps the three parts and anchor_middle_part for the assembled anchor_2 once all three keys
	/// exist; called after each part lands and once on load.
	/// </summary>
	private void UpdateAnchorReady()
	{
		if(GameState.Has("dressing_room_fishman_anchor_arrow_right_used")
			&& GameState.Has("dressing_room_fishman_anchor_arrow_left_used")
			&& GameState.Has("dressing_room_fishman_anchor_ring_used"))
		{
			GetToolSprite("anchor_arrow_right").Hide();
			GetToolSprite("anchor_arrow_left").Hide();
			GetToolSprite("anchor_ring").Hide();
			GetToolSprite("anchor_middle_part").Hide();
			GetToolSprite("anchor_2").Show();

			GetDressingToolByName("anchor_arrow_right").Ready = false;
			GetDressingToolByName("anchor_arrow_left").Ready = false;
			GetDressingToolByName("anchor_ring").Ready = false;
			GetDressingToolByName("anchor_middle_part").Ready = false;
			GetDressingToolByName("anchor_2").Ready = true;
		}
	}

	/// <summary>
	/// True when every listed number has a "dressing_room_fishman_nail_&lt;n&gt;_used" key; an
	/// empty array gives true.
	/// </summary>
	private bool AllNailsApplyed(string[] numbers)
	{
		foreach(string n in numbers)
		{
			if(!GameState.Has("dressing_room_fishman_nail_" + n + "_used"))
			{
				return false;
			}
		}
		return true;
	}
		
	#endregion

	#region DressingRoom.nurse
	/// <summary>
	/// Wires the nurse chains: ten nun_ball clicks fill the cross, two hat clicks ready the hat,
	/// two stripes and a needle ready the apron, brush, glue and sole ready the shoe, chalk, stick
	/// and clicks ready parget, ash and hair steps ready the hair, and three paper warts plus glue
	/// ready the wart.
	/// </summary>
	private void LoadNurseScenary()
	{
		{
			// Count of balls already placed, stored as a float in GameState and cast back to int;
			// the first that many fit slots are marked Ready on load.
			string ballsAlreadyHandledStateName = "dressing_room_nurse_cross_bals_already_handled";
			int ballsAlreadyHandled = (int)((float)GameState.Get(ballsAlreadyHandledStateName, 0.0f));
			for(int i = 1; i <= ballsAlreadyHandled; i++)
			{
				GetDressingToolByName("nun_ball_fit_" + i).Ready = true;
			}

			// Path stops for balls 1 to 5: a shared entry point (830, 565, -500), then fit slots 5
			// down to 2; greater holds the same for 6 to 10 with fit slots 10 down to 7.
			Vector3[] lesser =  new Vector3[5]{new Vector3(830.0f, 565.0f, -500.0f), GetToolSprite("nun_ball_fit_5").transform.position, GetToolSprite("nun_ball_fit_4").transform.position, GetToolSprite("nun_ball_fit_3").transform.position, GetToolSprite("nun_ball_fit_2").transform.position};
			Vector3[] greater =  new Vector3[5]{new Vector3(830.0f, 565.0f, -500.0f), GetToolSprite("nun_ball_fit_10").transform.position, GetToolSprite("nun_ball_fit_9").transform.position, GetToolSprite("nun_ball_fit_8").transform.position, GetToolSprite("nun_ball_fit_7").transform.position};

			Dictionary<int, List<Vector3>> ways = new Dictionary<int, List<Vector3>>();
			// Ball i's path takes lesser[0..5-i] then its own fit slot: ball 3 goes entry, fit_5,
			// fit_4, fit_3; ball 5 goes entry then fit_5.
			for(int i = 1; i <= 5; i++)
			{
				List<Vector3> way = new List<Vector3>();
				for(int j = 0; j <= 5 - i; j++)
				{
					way.Add(lesser[j]);
				}
				way.Add(GetToolSprite("nun_ball_fit_" + i).transform.position);
				ways.Add(i, way);
			}
			// For 6 to 10 the prefix is greater[0..9-i]: ball 8 goes entry, fit_10, fit_8; ball 10
			// goes straight to fit_10.
			for(int i = 6; i <= 10; i++)
			{
				List<Vector3> way = new List<Vector3>();
				for(int j = 0; j < 10 - i; j++)
				{
					way.Add(greater[j]);
				}
				way.Add(GetToolSprite("nun_ball_fit_" + i).transform.position);
				ways.Add(i, way);
			}

			// Any ball may be clicked; the shared ballsAlreadyHandled counter, not the ball's own
			// number, picks which fit slot and path it takes.
			for(int i = 1; i <= 10; i++)
			{
				string toolName = "nun_ball_" + i;
				if(!GameState.Has("dressing_room_nurse_" + toolName + "_used"))
				{
					GetToolSprite(toolName).onMouseDown += 
						(MouseResponder responder) => 
						{	
							m_inputBlocker.Show();
							// Incremented at click time so the path lookup below uses the new
							// count; the count is written to GameState only when the move
							// finishes.
							ballsAlreadyHandled++;
							GetDressingToolByName(toolName).Ready = false;
							PositionChanger pc = GetToolSprite(toolName).gameObject.AddComponent<PositionChanger>();
							List<Vector3> curWay = new List<Vector3>();
							curWay.Add(GetToolSprite(toolName).transform.position);
							// The path is the ball's current position followed by the precomputed
							// stops for the new count.
							curWay.AddRange(ways[ballsAlreadyHandled]);
							PlaySoundMultiShot("dressing_room/nurse/apply_ball_fit");
							pc.Change(curWay, 0.0f, 0.3f, ChangeType.StartToEnd).onFinish += 
								() => 
								{
									m_inputBlocker.Hide();
									GetToolSprite(toolName).Hide();
									GetDressingToolByName("nun_ball_fit_" + ballsAlreadyHandled).Ready = true;
									GetToolSprite("nun_ball_fit_" + ballsAlreadyHandled).Show();
									GameState.Set(ballsAlreadyHandledStateName, (float)ballsAlreadyHandled);
									GameState.Set("dressing_room_nurse_" + toolName + "_used", true);
									// The tenth ball readies the cross, swaps the rope sprites and
									// zooms out after 1.5 s.
									if(ballsAlreadyHandled == 10)
									{
										GetDressingToolByName("cross").Ready = true;
										GetDressingToolByName("nun_rope_on").Ready = true;
										GetToolSprite("nun_rope_on").ShowAndFadeIn();
										GetDressingToolByName("nun_rope_off").Ready = false;
										GetToolSprite("nun_rope_off").FadeOutAndHide();
										AddTimer(1.5f, (Timer t) => {BoxZoomOut(null);});
									}
								};
						};
				}
				else
				{
					GetDressingToolByName(toolName).Ready = false;
					GetToolSprite(toolName).Hide();
				}
			}
		
			// Load-time replay of the same completion when all ten were saved.
			if(ballsAlreadyHandled == 10)
			{
				GetDressingToolByName("cross").Ready = true;
				GetDressingToolByName("nun_rope_on").Ready = true;
				GetDressingToolByName("nun_rope_off").Ready = false;
			}
		}

		// n lives outside the loop, so a handler reading it would see its final value of 3; each
		// hat sprite therefore stores its own number in userInfo.
		int n = 1;
		string proto, nextN;
		while(n <= 2)
		{
			string toolName = "nun_hat_" + n;
			if(!GameState.Has("dressing_room_nurse_" + toolName + "_used"))
			{
				GetToolSprite(toolName).userInfo.Add("number", n);
				GetToolSprite(toolName).onMouseDown += 
					(MouseResponder responder) => 
						{
							GameState.Set("dressing_room_nurse_" + toolName + "_used", true);
							PlaySoundMultiShot("dressing_room/nurse/create_hat");
							GetToolSprite(toolName).FadeOutAndHide();
							GetDressingToolByName(toolName).Ready = false;
							// Clicking hat n shows hat n+1; clicking hat 2 shows nun_hat_3 and
							// readies the hat.
							string curN =  "nun_hat_" + ((int)responder.userInfo["number"] + 1).ToString();
							GetToolSprite(curN).ShowAndFadeIn();
							GetDressingToolByName(curN).Ready = true;
							if((int)responder.userInfo["number"] == 2)
							{
								GetDressingToolByName("hat").Ready = true;
								AddTimer(0.5f, (Timer t) => {BoxZoomOut(null);});
							}
						};
			}
			else if(n != 2)
			{
				// A finished hat 1 is replaced by hat 2 on load; a finished hat 2 only readies the
				// hat.
				GetToolSprite(toolName).Hide();
				GetDressingToolByName(toolName).Ready = false;
				proto = "nun_hat_";
				nextN = proto + (n + 1);
				GetToolSprite(nextN).Show();
				GetDressingToolByName(nextN).Ready = true;
			}
			else
			{
				GetDressingToolByName("hat").Ready = true;
			}
			n++;
		}

		// N is declared inside the loop, so each stripe's handlers capture their own copy.
		for(n = 1; n <= 2; n++)
		{
			string N = n.ToString();
			if(!GameState.Has("dressing_room_nurse_nun_stripe_" + N + "_used"))
			{
				float feetZ = GetToolSprite("nun_stripe_" + N).transform.position.z;
				GetToolSprite("nun_stripe_" + N).onMouseDown = 
					(MouseResponder a) => 
					{
						GetToolSprite("nun_stripe_" + N).transform.position = new Vector3(GetToolSprite("nun_stripe_" + N).transform.position.x, GetToolSprite("nun_stripe_" + N).transform.position.y, -500.0f);
						float radius = 100.0f;
						DragItem(GetToolSprite("nun_stripe_" + N), 
							(Vector2 targetPlace) => {
								App.OverrideCursor(Cursor.Type.Default);
								// Both stripes share the drop zone within 100 of (700, 560).
								if(Vector2.Distance(targetPlace, new Vector2(700.0f, 560.0f)) < radius)
								{
									PlaySoundMultiShot("dressing_room/nurse/apply_stripe");
									GameState.Set("dressing_room_nurse_nun_stripe_" + N + "_used", true);
									GetDressingToolByName("nun_stripe_" + N).Ready = false;
									GetToolSprite("nun_stripe_" + N).Hide();
									GetDressingToolByName("nun_stripe_ready_" + N).Ready = true;
									GetToolSprite("nun_stripe_ready_" + N).Show();
									return true;
								}
								AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_stripe_" + N).transform.position = new Vector3(GetToolSprite("nun_stripe_" + N).transform.position.x, GetToolSprite("nun_stripe_" + N).transform.position.y, feetZ);});
								return false;
							}, 
							(Vector2 vector) => 
							{
								AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_stripe_" + N).transform.position = new Vector3(GetToolSprite("nun_stripe_" + N).transform.position.x, GetToolSprite("nun_stripe_" + N).transform.position.y, feetZ);});
							}
						);
						App.OverrideCursor(Cursor.Type.None);
					};
			}
			else
			{
				GetDressingToolByName("nun_stripe_" + N).Ready = false;
				GetToolSprite("nun_stripe_" + N).Hide();
				GetDressingToolByName("nun_stripe_ready_" + N).Ready = true;
				GetToolSprite("nun_stripe_ready_" + N).Show();
			}
		}

		if(!GameState.Has("dressing_room_nurse_needle_used"))
		{
			// The rope sprite is what the player clicks; it is hidden and the loose needle shown
			// and dragged in its place, and a missed or cancelled drop swaps them back.
			float feetZ = GetToolSprite("nun_needle").transform.position.z;
			GetToolSprite("nun_needle_rope").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("nun_needle_rope").Hide();
					GetToolSprite("nun_needle").transform.position = new Vector3(GetToolSprite("nun_needle").transform.position.x, GetToolSprite("nun_needle").transform.position.y, -500.0f);
					GetToolSprite("nun_needle").Show();
					float radius = 100.0f;
					DragItem(GetToolSprite("nun_needle"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// Sewing needs both stripe keys as well as the drop zone.
							if(Vector2.Distance(targetPlace, new Vector2(700.0f, 560.0f)) < radius
								&& GameState.Has("dressing_room_nurse_nun_stripe_1_used") && GameState.Has("dressing_room_nurse_nun_stripe_2_used"))
							{
								PlaySoundMultiShot("dressing_room/nurse/apply_neddle");
								GameState.Set("dressing_room_nurse_needle_used", true);
								GetDressingToolByName("nun_needle").Ready = false;
								GetToolSprite("nun_needle").Hide();
								GetDressingToolByName("nun_needle_rope").Ready = false;
								GetDressingToolByName("nun_rope_mount").Ready = true;
								GetToolSprite("nun_rope_mount").Show();

								GetDressingToolByName("apron").Ready = true;

								AddTimer(0.5f, (Timer t) => {BoxZoomOut(null);});

								return true;
							}
							GetToolSprite("nun_needle").Hide();
							GetToolSprite("nun_needle_rope").Show();
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_needle").transform.position = new Vector3(GetToolSprite("nun_needle").transform.position.x, GetToolSprite("nun_needle").transform.position.y, feetZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							GetToolSprite("nun_needle").Hide();
							GetToolSprite("nun_needle_rope").Show();
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_needle").transform.position = new Vector3(GetToolSprite("nun_needle").transform.position.x, GetToolSprite("nun_needle").transform.position.y, feetZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("nun_needle").Ready = false;
			GetToolSprite("nun_needle").Hide();
			GetDressingToolByName("nun_needle_rope").Ready = false;
			GetToolSprite("nun_needle_rope").Hide();
			GetDressingToolByName("nun_rope_mount").Ready = true;
			GetToolSprite("nun_rope_mount").Show();
			GetDressingToolByName("apron").Ready = true;
			AddTimer(0.5f, (Timer t) => {BoxZoomOut(null);});
		}

		// The cork is a plain click that hides it and sets its key; the shoe brush checks that
		// key.
		if(!GameState.Has("dressing_room_nurse_nun_cork_used"))
		{
			GetToolSprite("nun_cork").onMouseDown += 
				(MouseResponder responder) =>
					{
						PlaySoundMultiShot("dressing_room/nurse/remove_cork");
						GameState.Set("dressing_room_nurse_nun_cork_used", true);
						GetToolSprite("nun_cork").Hide();
						GetDressingToolByName("nun_cork").Ready = false;
					};
		}
		else
		{
			GetDressingToolByName("nun_cork").Ready = false;
		}

		// The brush dropped within 50 of (757, 792) becomes the glue-loaded brush, but only after
		// the cork key exists.
		if(!GameState.Has("dressing_room_fishman_nun_brush_shoe_used"))
		{
			float feetZ = GetToolSprite("nun_brush_shoe").transform.position.z;
			GetToolSprite("nun_brush_shoe").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("nun_brush_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_shoe").transform.position.x, GetToolSprite("nun_brush_shoe").transform.position.y, -500.0f);
					float radius = 50.0f;
					DragItem(GetToolSprite("nun_brush_shoe"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							if(Vector2.Distance(targetPlace, new Vector2(757.0f, 792.0f)) < radius && GameState.Has("dressing_room_nurse_nun_cork_used"))
							{
								PlaySoundMultiShot("dressing_room/nurse/apply_brush");
								GameState.Set("dressing_room_fishman_nun_brush_shoe_used", true);
								GetDressingToolByName("nun_brush_shoe").Ready = false;
								GetToolSprite("nun_brush_shoe").Hide();
								GetDressingToolByName("nun_brush_glue_shoe").Ready = true;
								GetToolSprite("nun_brush_glue_shoe").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_brush_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_shoe").transform.position.x, GetToolSprite("nun_brush_shoe").transform.position.y, feetZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_brush_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_shoe").transform.position.x, GetToolSprite("nun_brush_shoe").transform.position.y, feetZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("nun_brush_shoe").Ready = false;
			GetToolSprite("nun_brush_shoe").Hide();
			GetDressingToolByName("nun_brush_glue_shoe").Ready = true;
			GetToolSprite("nun_brush_glue_shoe").Show();
		}

		if(!GameState.Has("dressing_room_fishman_nun_brush_glue_shoe_used"))
		{
			float feetZ = GetToolSprite("nun_brush_glue_shoe").transform.position.z;
			GetToolSprite("nun_brush_glue_shoe").onMouseDown = 
				(MouseResponder a) => 
				{
					GetToolSprite("nun_brush_glue_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_glue_shoe").transform.position.x, GetToolSprite("nun_brush_glue_shoe").transform.position.y, -500.0f);
					float radius = 70.0f;
					DragItem(GetToolSprite("nun_brush_glue_shoe"), 
						(Vector2 targetPlace) => {
							App.OverrideCursor(Cursor.Type.Default);
							// The glue brush within 70 of (725, 744) leaves the glue layer and
							// returns the plain brush.
							if(Vector2.Distance(targetPlace, new Vector2(725.0f, 744.0f)) < radius)
							{
								GameState.Set("dressing_room_fishman_nun_brush_glue_shoe_used", true);
								PlaySoundMultiShot("dressing_room/nurse/apply_brush");
								GetDressingToolByName("nun_brush_glue_shoe").Ready = false;
								GetToolSprite("nun_brush_glue_shoe").Hide();
								GetDressingToolByName("nun_brush_shoe").Ready = true;
								GetToolSprite("nun_brush_shoe").Show();
								GetDressingToolByName("nun_glue_shoe_layer").Ready = true;
								GetToolSprite("nun_glue_shoe_layer").Show();
								return true;
							}
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_brush_glue_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_glue_shoe").transform.position.x, GetToolSprite("nun_brush_glue_shoe").transform.position.y, feetZ);});
							return false;
						}, 
						(Vector2 vector) => 
						{
							AddTimer(0.25f, (Timer t) => {GetToolSprite("nun_brush_glue_shoe").transform.position = new Vector3(GetToolSprite("nun_brush_glue_shoe").transform.position.x, GetToolSprite("nun_brush_glue_shoe").transform.position.y, feetZ);});
						}
					);
					App.OverrideCursor(Cursor.Type.None);
				};
		}
		else
		{
			GetDressingToolByName("nun_brush_glue_shoe").Ready = false;
			GetToolSprite("nun_brush_glue_shoe").Hide();
			GetDressingToolByName("nun_brush_shoe").Ready = true;
			GetToolSprite("nun_brush_shoe").Show();
			GetDressingToolByName("nun_glue_shoe_layer").Ready = true;
			GetToolSprite("nun_glue_shoe_layer").Show();
		}

		// Clicking the sole without glue shows a tip; with glue, the glue layer is reparented to
		// the sole so both slide together to (702.542, 627.6683) over 0.5 s, and the shoe becomes
		// Ready.
		if(!GameState.Has("dressing_room_nun_shoe_part_1_used"))
		{
			GetToolSprite("nun_shoe_part_1").onMouseDown += 
				(MouseResponder responder) => 
					{
						if(GameState.Has("dressing_room_fishman_nun_brush_glue_shoe_used"))
						{	
							GameState.Set("dressing_room_nun_shoe_part_1_used", true);
							GetToolSprite("nun_glue_shoe_layer").gameObject.transform.parent = GetToolSprite("nun_shoe_part_1").gameObject.transform;
							PositionChanger pc = GetToolSprite("nun_shoe_part_1").gameObject.AddComponent<PositionChanger>();
							pc.Change(new Vector3(702.542f, 627.6683f, pc.transform.position.z), 0.0f, 0.5f, ChangeType.StartToEnd);
							GetDressingToolByName("shoe").Ready = true;
							AddTimer(0.5f, (Timer t) => {BoxZoomOut(null);});
						}
						else
						{
							ShowTip("dressing_room_nurse_on_clear_boot_click");
						}
					};
			// The glue layer gets the same handler, so clicking it acts like clicking the sole.
			GetToolSprite("nun_glue_shoe_layer").onMouseDown += GetToolSprite("nun_shoe_part_1").onMouseDown;
		}
		else
		{
			GetDressingToolByName("shoe").Ready = true;
		}
		// Chalk dropped within 50 of the mortar's load-time position turns into nun_chalk_2.
		CreateDragTask("nun_chalk", 50.0f, GetToolSprite("nun_mortar").globalPos, 
			() => {
				GetToolSprite("nun_chalk").Hide();
				GetDressingToolByName("nun_chalk").Ready = false;
				GetToolSprite("nun_chalk_2").Show();
				GetDressingToolByName("nun_chalk_2").Ready = true;
				return true;
			},
			() => {	
				GetDressingToolByName("nun_chalk").Ready = false;
				GetDressingToolByName("nun_chalk_2").Ready = true;	
			}
		);

		// The stick is refused until nun_chalk_2 is Ready.
		CreateDragTask("nun_stick", 50.0f, GetToolSprite("nun_mortar").globalPos, 
			() => {
				GetToolSprite("nun_stick").Hide();
				GetDressingToolByName("nun_stick").Ready = false;
				GetToolSprite("nun_stick_2").Show();
				GetDressingToolByName("nun_stick_2").Ready = true;
				return true;
			},
			() => {	
				GetDressingToolByName("nun_stick").Ready = false;
				GetDressingToolByName("nun_stick_2").Ready = true;	
			},
			() => { 
				return GetDressingToolByName("nun_chalk_2").Ready; 
			}
		);

		// Each click on the ground stick bumps it up 15 units and back and adds to the count.
		GetToolSprite("nun_stick_2").cursor = Cursor.Type.HandAnimated;
		// The counter lives in this method's scope and starts from 0 on every load.
		int currentClicksNum = 0;
		int maxClicksNum = 3;
		GetToolSprite("nun_stick_2").onMouseDown += 
			(MouseResponder resp) => 
				{
					currentClicksNum++;
					PositionChanger pc = resp.gameObject.AddComponent<PositionChanger>();
					PlaySoundMultiShot("dressing_room/nurse/create_wart");
					pc.Change(pc.transform.position + new Vector3(0.0f, 15.0f, 0.0f), 0.0f, 0.2f, ChangeType.PingPong);
				};
		// Registered after the counter, so on the third click the counter already reads 3 when the
		// condition runs; the first two clicks do nothing here.
		CreateTriggerTask("nun_stick_2", 
			() => 
			{	
				GetDressingToolByName("parget").Ready = true;
				GetToolSprite("nun_chalk_2").FadeOutAndHide();
				GetToolSprite("nun_chalk_3").ShowAndFadeIn();
				AddTimer(1.0f, (Timer t) => {BoxZoomOut(null);});
			},
			() => 
			{
				GetDressingToolByName("parget").Ready = true;	
			},
			() => 
			{
				return currentClicksNum == maxClicksNum;	
			}
		);
		// Ash on paint_1 gives paint_2, which the hair step requires.
		CreateDragTask("nun_ash", 50.0f, GetToolSprite("nun_paint_1").globalPos, 
			() => {
				PlaySoundMultiShot("dressing_room/nurse/apply_ash");
				GetToolSprite("nun_ash").Hide();
				GetDressingToolByName("nun_ash").Ready = false;
				GetToolSprite("nun_paint_2").Show();
				GetDressingToolByName("nun_paint_2").Ready = true;
				return true;
			},
			() => {	
				GetDressingToolByName("nun_ash").Ready = false;
				GetDressingToolByName("nun_paint_2").Ready = true;	
			}
		);
		CreateDragTask("nun_hair_1", 50.0f, GetToolSprite("nun_paint_2").globalPos, 
			() => {
				PlaySoundMultiShot("dressing_room/nurse/paint_hair");
				GetToolSprite("nun_hair_1").Hide();
				GetDressingToolByName("nun_hair_1").Ready = false;
				GetToolSprite("nun_hair_2").Show();
				GetDressingToolByName("nun_hair_2").Ready = true;
				return true;
			},
			() => {	
				GetDressingToolByName("nun_hair_1").Ready = false;
				GetDressingToolByName("nun_hair_2").Ready = true;	
			},
			() => { 
				return GetDressingToolByName("nun_paint_2").Ready; 
			}
		);

		// Clicking hair_2 finishes the hair and zooms out after 1.5 s.
		CreateTriggerTask("nun_hair_2", 
			() => 
			{	
				GetToolSprite("nun_hair_2").FadeOutAndHide();
				GetDressingToolByName("nun_hair_2").Ready = false;
				GetToolSprite("nun_hair_3").ShowAndFadeIn();
				GetDressingToolByName("nun_hair_3").Ready = true;

				GetDressingToolByName("hair").Ready = true;
				AddTimer(1.5f, (Timer t) => {BoxZoomOut(null);});
			},
			() => 
			{	
				GetDressingToolByName("nun_hair_2").Ready = false;
				GetDressingToolByName("nun_hair_3").Ready = true;
				GetDressingToolByName("hair").Ready = true;
			}
		);

		// Removing the wart cork is a plain click; the wart brush waits for it.
		CreateTriggerTask("nun_cork_wart", 
			() => 
			{	
				PlaySoundMultiShot("dressing_room/nurse/remove_cork");
				GetToolSprite("nun_cork_wart").Hide();
				GetDressingToolByName("nun_cork_wart").Ready = false;
			},
			() => 
			{	
				GetDressingToolByName("nun_cork_wart").Ready = false;
			}
		);	

		// The target point is 50 units below the wart cork in y; the brush needs the cork removed,
		// i.e. nun_cork_wart not Ready.
		CreateDragTask("nun_brush_wart", 150.0f, GetToolSprite("nun_cork_wart").globalPos - 50.0f * Vector2.up, 
			() => {
				PlaySoundMultiShot("dressing_room/nurse/apply_brush");
				GetToolSprite("nun_brush_wart").Hide();
				GetDressingToolByName("nun_brush_wart").Ready = false;
				GetToolSprite("nun_brush_wart_glue").Show();
				GetDressingToolByName("nun_brush_wart_glue").Ready = true;
				return true;
			},
			() => {	
				GetDressingToolByName("nun_brush_wart").Ready = false;
				GetDressingToolByName("nun_brush_wart_glue").Ready = true;	
			},
			() => { 
				return !GetDressingToolByName("nun_cork_wart").Ready; 
			}
		);	

		// Each paper wart is a click that readies its wart_ready counterpart; all three gate the
		// final glue step.
		CreateTriggerTask("nun_wart_1", 
			() => 
			{	
				PlaySoundMultiShot("dressing_room/nurse/scroll_paper");
				GetToolSprite("nun_wart_1").FadeOutAndHide();
				GetDressingToolByName("nun_wart_1").Ready = false;
				GetToolSprite("nun_wart_ready_1").ShowAndFadeIn();
				GetDressingToolByName("nun_wart_ready_1").Ready = true;
			},
			() => 
			{	
				GetDressingToolByName("nun_wart_1").Ready = false;
				GetDressingToolByName("nun_wart_ready_1").Ready = true;
			}
		);	

		CreateTriggerTask("nun_wart_2", 
			() => 
			{	
				PlaySoundMultiShot("dressing_room/nurse/scroll_paper");
				GetToolSprite("nun_wart_2").FadeOutAndHide();
				GetDressingToolByName("nun_wart_2").Ready = false;
				GetToolSprite("nun_wart_ready_2").ShowAndFadeIn();
				GetDressingToolByName("nun_wart_ready_2").Ready = true;
			},
			() => 
			{	
				GetDressingToolByName("nun_wart_2").Ready = false;
				GetDressingToolByName("nun_wart_ready_2").Ready = true;
			}
		);	

		CreateTriggerTask("nun_wart_3", 
			() => 
			{	
				PlaySoundMultiShot("dressing_room/nurse/scroll_paper");
				GetToolSprite("nun_wart_3").FadeOutAndHide();
				GetDressingToolByName("nun_wart_3").Ready = false;
				GetToolSprite("nun_wart_ready_3").ShowAndFadeIn();
				GetDressingToolByName("nun_wart_ready_3").Ready = true;
			},
			() => 
			{	
				GetDressingToolByName("nun_wart_3").Ready = false;
				GetDressingToolByName("nun_wart_ready_3").Ready = true;
			}
		);	

		// The glue brush within 250 of nun_glue_wart, once all three warts are ready, shows the
		// glue, readies the wart and zooms out after 1 s.
		CreateDragTask("nun_brush_wart_glue", 250.0f, GetToolSprite("nun_glue_wart").globalPos, 
			() => {
				PlaySoundMultiShot("dressing_room/nurse/apply_brush");
				GetToolSprite("nun_brush_wart_glue").Hide();
				GetToolSprite("nun_glue_wart").Show();
				GetDressingToolByName("wart").Ready = true;
				AddTimer(1.0f, (Timer t) => {BoxZoomOut(null);});
				return true;
			},
			() => {	
				GetDressingToolByName("nun_brush_wart_glue").Ready = false;
				GetDressingToolByName("nun_glue_wart").Ready = true;	
				GetDressingToolByName("wart").Ready = true;
			},
			() => { 
				return GetDressingToolByName("nun_wart_ready_1").Ready && GetDressingToolByName("nun_wart_ready_2").Ready && GetDressingToolByName("nun_wart_ready_3").Ready; 
			}
		);	
	}

	/// <summary>
	/// True when a previous example is recorded and no dressing is in progress, so Start shows that
	/// finished result instead of CurrentExample.
	/// </summary>
	bool ContinuePrevExample
	{
		get
		{
			return GameState.Has(GS_PREV_EXAMPLE) && !IsActive;
		}
	}

	/// <summary>
	/// A dressing is in progress when the current example is not "default", matches the current
	/// character and is not yet complete.
	/// </summary>
	public static bool IsActive
	{
		get
		{
			if(!DressingRoom.IsCompleteDressing(CurrentExample) && (string)GameState.Get(GS_CURRENT_CHARACTER, "default") == CurrentExample && CurrentExample != "default")
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Reads the current character twice: the first read is compared with "default" and the second
	/// is passed to IsCompleteDressing; both tests must pass.
	/// </summary>
	public static bool HasNoDressedCharacter
	{
		get
		{
			return (GameState.Get(GS_CURRENT_CHARACTER, "default") != ((object)"default") && IsCompleteDressing((string)GameState.Get(GS_CURRENT_CHARACTER, "default")));	
		}
	}
	#endregion

	/// <summary>
	/// Adds tutorial step 21 for the right column's second slot: its ZoneOpen is the only allowed
	/// object, arrows point from the slot centre to (1300, 700), and the text sits at (1000, 200).
	/// Nothing happens when the tutorial is complete or no IngamePanel exists; m_slots[1] must hold
	/// at least two slots.
	/// </summary>
	private void AddTutorial()
	{
		if(Tutorial2.isComplete)
		{
			return;
		}
		Tutorial2 tutorial = Tutorial2.instance;
		if(IngamePanel.instance == null)
			return;
		
		MouseResponder actionObject = m_slots[1][1].ZoneOpen;
		Vector2 p = new Vector2(1000, 200);
		
		Tutorial2Step step21 = new Tutorial2Step {
			number = 21,
			actionText = "in_dressing_room_action",
			text = "in_dressing_room_text",
			position = p,
			scene = this,
			arrows = new List<Vector2>{ m_slots[1][1].CentralPoint.Value, new Vector2(1300, 700) },
			availableObjects = new HashSet<Tutorial2Step.TutorialActionObject>{new Tutorial2Step.TutorialActionObject{alredyUsed = false, displayAction = Tutorial2Step.DisplayAction.None, stepAction = Tutorial2Step.StepAction.None, element = actionObject}}
		};
		
		// Clicking the slot's zone advances the tutorial through OnElementAction.
		actionObject.onMouseDown += step21.OnElementAction;
		
		tutorial.RegisterTutorialStep(step21);
		
		tutorial.Start(this);
	}
}
