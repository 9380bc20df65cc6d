/*
 * Runs the note zoom scene as a chain of steps. Opening the left stud plays its animation, and
 * once that finishes DoUpdate adds the stud tool and reveals the parcel. Opening the parcel shows
 * the paper, the message and the sleeping pill. Taking the pill shows the note zone. Taking the
 * note adds the map page and closes the scene after the note finishes flying.
 */
using UnityEngine;
using MG_Tools;
using Actions;

public class Scene_01_zoom_note : ZoomSceneWide
{
	// Gamestates.
	public const string GS_LEFT_STUD_OPEN  = "01_zoom_note_left_stud_open";
	public const string GS_PACKAGE_OPENED  = "01_zoom_note_package_opened";
	public const string GS_RIGHT_STUD_OPEN = "01_zoom_note_right_stud_open";
	public const string GS_NOTE_FOUND      = "01_zoom_note_note_found";

	// Bounds around anims and layers.
	[SerializeField]
	private ActiveZone m_zoneStudLeftOpen;
	[SerializeField]
	private ActiveZone m_zoneStudRightOpen;
	[SerializeField]
	private ActiveZone m_zoneParcelOpen;
	[SerializeField]
	private ActiveZone m_zoneFindSleepingPill;
	[SerializeField]
	private ActiveZone m_zoneFindNote;
	
	[SerializeField]
	private Sprite m_layerParcel;
	[SerializeField]
	private Sprite m_layerSleepingPill;
	[SerializeField]
	private Sprite m_layerStudMask;

	[SerializeField]
	private Sprite m_layerPaper;

	[SerializeField]
	private CompositionSequence m_animStudLeftOpen;
	[SerializeField]
	private CompositionSequence m_animSleepingPillIdle;

	[SerializeField]
	private LocalizedText m_textMessage;

	/// <summary>
	/// Only index 0 is used, for the left stud. It stays true while that animation plays, which
	/// keeps DoUpdate from granting the stud early.
	/// </summary>
	private bool[] m_studAnimInPlaying = new bool[2];

	protected override void FirstVisit(Scene obj)
	{
		base.FirstVisit(obj);
		ShowTip("01_first_visit_zoom_note");
	}

	/// <summary>
	/// Initializing animation elements.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		m_zoneFindSleepingPill.Hide();
		m_zoneFindNote.Hide();

		m_animStudLeftOpen.Stop();
		
		m_animSleepingPillIdle.StopAndHide();
		m_animStudLeftOpen.destroysOnEnd = true;

		m_layerPaper.Hide();

		m_textMessage.Hide();
		
		// The parcel can only be opened after the left stud. If the stud is already open, its
		// animation is destroyed so it is not shown again.
		if (!GameState.Has(GS_LEFT_STUD_OPEN))
		{
			m_zoneParcelOpen.Hide();
		}

		if (GameState.Has(GS_LEFT_STUD_OPEN))
		{
			m_animStudLeftOpen.Destroy();
		}
		m_note.Hide();
		m_note.globalPos -= PositionShift;
	}

	
	/// <summary>
	/// Initializing animation objects from app.gs.
	/// </summary>
	public override void Start()
	{
		base.Start();

		AddTriggerTask(
			m_zoneStudLeftOpen,
			task =>
			{
				m_zoneStudLeftOpen.Hide();

				// The opening animation plays only when this call stores the key, that is, on
				// first opening.
				if (GameState.SetIfNot(GS_LEFT_STUD_OPEN, isTransient:true))
				{
					m_studAnimInPlaying[0] = true;
					PlayAnimWithSound(
						m_animStudLeftOpen,
						"01/01_stud_left"
					);
					m_animStudLeftOpen.destroysOnEnd = true;
					m_animStudLeftOpen.onFinish = (CompositionSequence a) => { m_studAnimInPlaying[0] = false; };
				}
			},
			effectPreference: Cursor.Type.HandAnimated
		);


		AddTriggerTask(
			m_zoneParcelOpen,
			task =>
			{
				m_zoneParcelOpen.Hide();
				m_zoneFindSleepingPill.Show();
				
				m_animSleepingPillIdle.ShowAndPlay();
				
				m_layerParcel.FadeOutAndHide();
				m_layerStudMask.Destroy();
				m_layerPaper.Show();
				m_textMessage.Show();
				
				if (GameState.SetIfNot(GS_PACKAGE_OPENED, isTransient:true))
				{
					ShowTip("01_opened_convolution");
				}
			},
			effectPreference: Cursor.Type.HandAnimated
		); 


		AddFindToolTask(
			"01_sleeping_pill",
			m_layerSleepingPill.gameObject,
			m_zoneFindSleepingPill,
			task =>
			{
				m_animSleepingPillIdle.Destroy();
				m_zoneFindNote.Show();
			}
		);

		// This extra handler shows a tip on every click of the note zone, alongside the trigger
		// task.
		m_zoneFindNote.onMouseClick += (MouseResponder a) => {
			ShowTip("01_on_note_click");
		};

		AddTriggerTask(
			m_zoneFindNote,
			task =>
			{
				m_zoneFindNote.Hide();
				m_layerPaper.Hide();
				m_textMessage.Hide();

				// The game state, journal page and flying note happen only on first completion.
				// After the flight the scene closes through the close button, but only while the
				// note still has a screen. DisableWithoutClosing runs in both cases.
				if(!task.complete)
				{
					GameState.Set(GS_NOTE_FOUND, isTransient:true);
					Screen.AddPageToJournal("map/map_01_04");
					m_note.Show();
					m_noteWasVisible = true;
					m_note.OnFinishFly += () => {
						if(m_note.Screen != null){
							Close(m_closeButton);
						}
					};
				}
				DisableWithoutClosing();
			},
			effectPreference: Cursor.Type.HandAnimated
		);
	}
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);
		// The stud is granted on any frame where it is not held, the left stud state is stored and
		// the opening animation has finished.
		if(!Tools.Have ("01_stud") && GameState.Has(GS_LEFT_STUD_OPEN) && !m_studAnimInPlaying[0])
		{
			m_zoneParcelOpen.Show();
			ToolFoundScreen.Show(Tools.Add("01_stud"));
		}
	}
}
