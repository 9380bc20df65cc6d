/*
 * Runs the backstreet location. Awake sets up the links to the courtyard and the zooms, and sets
 * the door sprites from the saved door flag. Start adds timers and click triggers. ValidateLayers
 * then rebuilds the conditional sprites and zones from GameState and the tool checks. The door and
 * lamp zooms write much of that state, so ValidateLayers runs again after each zoom closes and
 * after the door animation ends. GlobalHintCandidate picks the next hint target from the same
 * state.
 */
using UnityEngine;

public class Scene_102_backstreet : QuestScene
{
	public const string GS_GERBERT_DIALOG_PLAYED = "102_backstreet_gerbert_dialog_already_done";
	public const string GS_WINDOW_ILUMINATE = "103_castle_courtyard_window_iluminate";

	private const string MOVIE_GERBERT_DIALOG = "102_gerbert_dialog";
	private const float MOVIE_DURATION_GERBERT_DIALOG = 28f;
	private const string MOVIE_GERBERT_DIALOG_2 = "102_gerbert_dialog_2";
	private const float MOVIE_DURATION_GERBERT_DIALOG_2 = 7f;
	private const string SUBTITLE_GERBERT_DIALOG_1 = "102_gerbert_dialog_1.srt";
	private const string SUBTITLE_GERBERT_DIALOG_2 = "102_gerbert_dialog_2.srt";

	[SerializeField] private ActiveZone m_portal34CastleCourtyard;
	[SerializeField] private ActiveZone m_zoneBackstreetHo;
	[SerializeField] private ActiveZone m_zoneGerbertDialog;
	[SerializeField] private ActiveZone m_zoneGerbertDialogRevisit;
	[SerializeField] private ActiveZone m_zoneOpenDoor;
	[SerializeField] private ActiveZone m_zoneZoomDoor;
	[SerializeField] private ActiveZone m_zoneZoomLamp;
	[SerializeField] private ActiveZone m_zoneZoomTowerWindow;

	[SerializeField] private CompositionSequence m_animDoorClose;
	[SerializeField] private CompositionSequence m_animDoorOpen;
	[SerializeField] private CompositionSequence m_animRatRunning1;
    [SerializeField] private CompositionSequence m_animRatRunning2;
    [SerializeField] private CompositionSequence m_animGerbert;

	[SerializeField] private Sprite m_layerArmor;
	[SerializeField] private Sprite m_layerHelmet;
	[SerializeField] private Sprite m_layerJacket;
	[SerializeField] private Sprite m_layerWindowOff;
	[SerializeField] private Sprite m_lamp;
	[SerializeField] private Sprite m_lampLight;
	[SerializeField] private Sprite m_lampLight1;
	[SerializeField] private Sprite m_lampTop;
	[SerializeField] private Sprite m_lampTopLight;
	[SerializeField] private Sprite m_lampTopOpen;
	[SerializeField] private Sprite m_teech;
	[SerializeField] private Sprite m_stone;

	/// <summary>
	/// Set to true only when the door is clicked open during this visit. It starts false on each
	/// load, so the courtyard portal and the portal hint wait until the door is reopened.
	/// </summary>
	private bool m_doorCurrentlyOpened;

    public override void Awake()
    {
		base.Awake ();

      	CreateLevelLink(m_portal34CastleCourtyard, "103_castle_courtyard", Cursor.Type.MoveLeftUp);
		CreateZoomLink (m_zoneZoomTowerWindow, "102_zoom_tower_window");
		CreateFSZoomLink (m_zoneZoomDoor, "102_zoom_door", Cursor.Type.Zoom);
		CreateFSZoomLink (m_zoneBackstreetHo, "102_backstreet_ho", Cursor.Type.Zoom);
		CreateZoomLink (m_zoneZoomLamp, "102_zoom_lamp");

		m_zoneGerbertDialogRevisit.Hide ();
		m_note.Hide ();

		PlayRandomAnimation (m_animRatRunning1, "common/animals/mouses", 0, 8, 3);
		PlayRandomAnimation (m_animRatRunning2, "common/animals/mouses", 0, 10, 7);
		m_lampTopOpen.Hide ();
		m_lampLight.Hide ();
		m_lampLight1.Hide ();
		m_lampTopLight.Hide ();

		// The door zoom sets this flag. While it is unset, both door animations are hidden and the
		// open-door zone is removed. Once it is set, the closed door plays and the open-door zone
		// is offered.
		if (!GameState.Has ("102_zoom_door_opened")) {
			m_animDoorClose.StopAndHide ();
			m_animDoorOpen.Stop ();
			m_zoneOpenDoor.Hide ();
		} else {
			m_animDoorClose.Play ();
			m_animDoorOpen.StopAndHide ();
			m_zoneOpenDoor.Show ();
		}

    }

	public override void Start ()
	{
		base.Start ();

		PlaySound ("102/33_zone_main_idle", true);

		Screen.AddPageToJournal ("map/map_102_106");

		// This branch runs only before the window has been lit and before the tower zoom has been
		// seen. A timer then sets the flag and hides the dark window layer. In every other case
		// the layer is hidden at once.
		if (!GameState.Has(GS_WINDOW_ILUMINATE) && !GameState.Has ("102_zoom_tower_window_visited")) {
			AddTimer (3, delegate {
				GameState.Set(GS_WINDOW_ILUMINATE);
				m_layerWindowOff.Hide();
				AddTimer(30, delegate {
					m_layerWindowOff.Hide();
				});
				AddTimer(3, delegate {
					m_layerWindowOff.Show();
				});
			});
		} else {
			m_layerWindowOff.Hide ();
		}
			
		// The click hides the closed door and this zone, then plays the opening animation.
		// ValidateLayers runs when the animation ends, so the portal check sees
		// m_doorCurrentlyOpened.
		AddTrigger (m_zoneOpenDoor, delegate(MouseResponder responder) {
			m_doorCurrentlyOpened = true;
           m_animDoorClose.Hide();
           m_zoneOpenDoor.Hide();
			PlayAnimWithSound(m_animDoorOpen, "102/33_zone_main_door_open", false).onFinish += delegate(CompositionSequence anim) {
           		ValidateLayers();
            };
        }, Cursor.Type.HandAnimated, false);

		// The click always swaps in the revisit zone. The first-time part runs only while the task
		// is incomplete: guard as dressing example, dialog flag, two journal pages and the long
		// dialog, followed by the note.
		AddTriggerTask(m_zoneGerbertDialog, delegate(Task task) {
           m_zoneGerbertDialog.Hide();
			m_zoneGerbertDialogRevisit.Show ();
           	if (!task.complete) {
               DressingRoom.CurrentExample = "guard";
               GameState.Set(GS_GERBERT_DIALOG_PLAYED);
               Screen.AddPageToJournal("chapter_05/102_backstreet_gerbert_note");
               Screen.AddPageToJournal("chapter_05/102_guard_note");
               Movie movie = PlayDialogMovie(MOVIE_GERBERT_DIALOG, MOVIE_DURATION_GERBERT_DIALOG, SUBTITLE_GERBERT_DIALOG_1, "movie_voice/102_gerbert_dialog");
               movie.onFinish += delegate {
                  m_note.Show();
                  m_noteWasVisible = true;
               };
           }
             // This dialog or finishing the hidden-object scene can come second. Each checks the
             // other's flag, so the guard becomes the current character once both are done.
             if(GameState.Has("102_backstreet_ho_complete")) {
               GameState.Set("dressing_room_current_character", "guard");
           }
        }, Cursor.Type.Zoom);


		AddTrigger (m_zoneGerbertDialogRevisit, delegate(MouseResponder resp) {
			 PlayDialogMovie(MOVIE_GERBERT_DIALOG_2, MOVIE_DURATION_GERBERT_DIALOG_2, SUBTITLE_GERBERT_DIALOG_2, "movie_voice/102_gerbert_dialog_2");
		}, Cursor.Type.Zoom, false);

		ValidateLayers ();
	}

	/// <summary>
	/// Zooms change the door and lamp flags, so the layers are rebuilt on return. Leaving the tower
	/// window zoom keeps the dark window layer hidden.
	/// </summary>
	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose (zoom);
		ValidateLayers ();
		if(zoom.name == "102_zoom_tower_window") {
			m_layerWindowOff.Hide();
		}
	}

	public override void ValidateLayers ()
	{
		base.ValidateLayers ();

		m_zoneZoomDoor.visible =  !GameState.Has("102_zoom_door_opened");

		// The portal shows while the door is opened but the courtyard is unvisited. After the
		// courtyard visit, it shows only once the door is reopened this visit. For example, coming
		// back from the courtyard leaves m_doorCurrentlyOpened false, so the portal stays hidden
		// until the door zone is clicked.
		m_portal34CastleCourtyard.visible = (GameState.Has("102_zoom_door_opened") && !GameState.Has("103_castle_courtyard_visited")) ||
			(GameState.Has("103_castle_courtyard_visited") && m_doorCurrentlyOpened);

		m_zoneBackstreetHo.visible = !GameState.Has("102_backstreet_ho_complete");

		m_layerArmor.visible = !DressingItem.IsAlreadyFound ("102_backstreet_ho", "armor_1");
		m_layerHelmet.visible = !DressingItem.IsAlreadyFound ("102_backstreet_ho", "helmet");
		m_layerJacket.visible = !DressingItem.IsAlreadyFound ("102_backstreet_ho", "jacket");

		// The &= can only clear visibility. A Gerbert zone hidden by its own trigger stays hidden,
		// and after the courtyard visit both zones and his animation go away.
		m_zoneGerbertDialogRevisit.visible &= !GameState.Has("103_castle_courtyard_visited");
		m_zoneGerbertDialog.visible &= !GameState.Has("103_castle_courtyard_visited");
		m_animGerbert.visible = !GameState.Has("103_castle_courtyard_visited");

		// The lamp sprites follow the lamp zoom flags. When the lamp is enabled and closed, both
		// light sprites, the lit top and the plain top show. When it is opened but not closed, the
		// open top replaces the plain top.
		m_lampTopLight.visible = GameState.Has ("102_zoom_lamp_lamp_enabled") && GameState.Has ("102_zoom_lamp_lamp_closed");
		m_lampLight.visible = GameState.Has ("102_zoom_lamp_lamp_enabled");
		m_lampLight1.visible = GameState.Has ("102_zoom_lamp_lamp_enabled");
		m_lampTop.visible = !GameState.Has ("102_zoom_lamp_lamp_opened") || GameState.Has ("102_zoom_lamp_lamp_closed");
		m_lampTopOpen.visible = GameState.Has ("102_zoom_lamp_lamp_opened") && !GameState.Has ("102_zoom_lamp_lamp_closed");

		// Once the lamp has been taken as a tool, every lamp sprite is hidden whatever the flags
		// say.
		if (Tools.Have ("102_lamp")) {
			m_lampTopLight.visible = false;
			m_lampLight.visible = false;
			m_lampLight1.visible = false;
			m_lampTop.visible = false;
			m_lampTopOpen.visible = false;
			m_lamp.visible = false;
		}

		m_teech.visible = !Tools.Have ("102_denture");
		m_stone.visible = !Tools.Have ("102_gem");

		// A finished guard outfit marks the door zoom as the next place to visit.
		if(DressingRoom.IsCompleteDressing("guard")) {
			SetNeedToVisitScene("102_zoom_door");
		}

	}

	protected override void FirstVisit (Scene scene)
	{
		base.FirstVisit (scene);
		ShowTip ("102_on_first_visit");
	}

	/// <summary>
	/// Base hints come first. Next, holding the lamp with the door open points at the portal and
	/// records it as hinted. A closed but clickable door points at the door and clears those
	/// records. An active dressing room points at its button.
	/// </summary>
	public override Vector2? GlobalHintCandidate () {
		Vector2? pos = base.GlobalHintCandidate ();
		if (pos != null)
			return pos;
		if(Tools.Have("102_lamp") && m_doorCurrentlyOpened) {
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portal34CastleCourtyard.name);
			return m_portal34CastleCourtyard.globalPos;
		} else if(!m_doorCurrentlyOpened && m_zoneOpenDoor.visible) {
			GameState.Remove("is_transition_hinted");
			GameState.Remove("is_portal_hinted");
			return m_zoneOpenDoor.globalPos;
		} else if (DressingRoom.IsActive) {
			return IngamePanel.instance.DressingButtonPosition;
		}
		return null;
	}
}
