/*
 * Holds the shared behaviour of a labyrinth stage screen. On Start a stage registers with
 * mg06_mainScene.Instance, then either becomes current as the first stage or triggers WalkToNew,
 * and wires its portals to LoadStage. Back portals and the back button use the main scene's
 * m_BackLevels map. It also tracks route progress in the float state GS_CURR_STAGE_NUMBER, set
 * from the stage name and, for shared stages, from the previous value. Every few seconds it
 * replays one random idle animation, and Close destroys the stage's objects and pops it from the
 * screen stack.
 */
using System;
using UnityEngine;

public class mg06_thief_stages : Scene {
	private const string MAIN_SCENE_NAME = "06_mg_labirint";
	public const string GS_PREV_STAGE_NUMBER = "06_mg_labyrinth_prev_stage_number";
	public const string GS_CURR_STAGE_NUMBER = "06_mg_labyrinth_curr_stage_number";

	[SerializeField] mg06_thief_portals[] m_portals;
	[SerializeField] mg06_thief_portals m_backportal;
	[SerializeField] int m_levelnum;
	[SerializeField] CompositionSequence[] m_randomAnim;
	[SerializeField] bool m_needMiroreAnim;
	[SerializeField] CompositionSequence[] m_animsNeedRotation;
	protected mg06_mainScene m_mainScene;

	/// <summary>
	/// Seconds since the last random animation.
	/// </summary>
	float m_counterStart = 0;
	public int currentIndex = -1;
	/// <summary>
	/// Collider centre of the last clicked forward portal; WalkToNew reads it to aim the zoom.
	/// </summary>
	public Vector3 centerClickedZone = Vector3.zero;

	public int backLevel {
		// Target number of the back portal, which WalkToNew rewrites to the stage just left.
		get {return m_backportal.GetComponent<mg06_thief_portals> ().levelNum;}
	}

	public mg06_thief_portals backPortal {
		get { return m_backportal; }
	}
	 
	public int CurrentLevelNumber {
		get { return m_levelnum; }
	}
	
	/// <summary>
	/// Hides every portal, blocks its input and disables the return button.
	/// </summary>
	public virtual void HidePortals() {
		foreach (var p in m_portals) {
			p.Hide();
			p.ignoreMouse = true;
		}
		m_backportal.Hide();
		m_backportal.ignoreMouse = true;
		if (!GlobalHint.NeedCollectGameInfo) {
			IngamePanel.instance.returnButton.Disable ();
		}
	}

	/// <summary>
	/// Portals flagged isDisable stay hidden. On stage 1, or after completion, the back button
	/// leaves for the cellar; otherwise it loads the recorded predecessor, looked up in
	/// m_BackLevels when pressed.
	/// </summary>
	public virtual void ShowPortals() {
		foreach (var p in m_portals) {
			if (!p.isDisable) {
				p.Show ();
				p.ignoreMouse = false;
			}
		}
		if (!m_backportal.isDisable) {
			m_backportal.Show();
			m_backportal.ignoreMouse = false;
		}

		if (name=="labirint_stage_1" || GameState.Has(m_mainScene.name + SUFIX_COMPLETE)) {
			IngamePanel.OnBackAction = () => {
				m_mainScene.ExitLabirinthBack();
			};
		} else {
			IngamePanel.OnBackAction = () => {
				m_mainScene.LoadStage (m_levelnum, m_mainScene.m_BackLevels [CurrentLevelNumber], true);
				HidePortals ();
			};
		}
		if (!GlobalHint.NeedCollectGameInfo) {
			IngamePanel.instance.returnButton.Enable ();
		}
	}

	/// <summary>
	/// Centres the stage on screen, 100 units below the main scene in z.
	/// </summary>
	public void SetBestPos( bool isGetBack = false) {
		if (!isGetBack) {
			transform.position = new Vector3 (App.ScreenWidth / 2, App.ScreenHeight / 2, m_mainScene.transform.position.z-100);
		} else {
			transform.position = new Vector3 (App.ScreenWidth / 2, App.ScreenHeight / 2, m_mainScene.transform.position.z-100);
		}
	}

	public override void Start() {
		base.Start ();
		if ( GameState.Has ("06_zoom_box_note_found") )
		{
			Screen.AddPageToJournal("map/map_06_labirint");
		}
		PlaySound("06/06_mg_labirint_fon_sound_x264", false);
		// Requires the main scene's Awake to have run already.
		m_mainScene = mg06_mainScene.Instance;
		m_mainScene.m_loadedLevels.Add (this);
		if (!GlobalHint.NeedCollectGameInfo) {
			transform.parent = m_mainScene.transform;
		}
		m_mainScene.opacity = 1f;
		// A stage reached backwards starts invisible, and WalkToNew fades it in.
		visible = !m_mainScene.IsGetBack;
		HidePortals();
		// Fewer than two entries means nothing to transition from, so the stage becomes current
		// directly.
		if (m_mainScene.m_loadedLevels.Count < 2) {
			m_mainScene.m_currentStage = this;
			m_mainScene.AlighneStages(true);
			ShowPortals();
		} else {
			m_mainScene.AlighneStages();
			if (!GlobalHint.NeedCollectGameInfo) {
				m_mainScene.WalkToNew ();
			}
		}

		currentIndex = m_mainScene.m_loadedLevels.Count - 1;
		foreach (var p in m_portals) {
			if (!p.isloadLockCrackMG) {
				// Records the click point, loads the target and hides the portals so no second
				// click lands during the transition.
				p.onMouseClick = (mr) => {
					centerClickedZone = mr.collider.bounds.center;
					m_mainScene.LoadStage(m_levelnum, mr.GetComponent<mg06_thief_portals>().levelNum);
					HidePortals();
				};
			}
		}

		m_backportal.onMouseClick = (mr) => {
			if (GameState.Has (m_mainScene.name + SUFIX_COMPLETE)) {
				m_mainScene.ExitLabirinthBack ();
			} else {
				m_mainScene.LoadStage (m_levelnum, m_mainScene.m_BackLevels [CurrentLevelNumber], true);
			}
			HidePortals();
		};

		// Stage 1 entered forwards takes a fresh snapshot for the cellar exit.
		if ( CurrentLevelNumber == 1 && m_mainScene != null && !m_mainScene.IsGetBack ) {
			m_mainScene.MakeScreenshot();			
		}
		if( m_needMiroreAnim ) {
			foreach( var anim in m_animsNeedRotation ) {
				MiroreAnim(anim);
			}
		}
		foreach (var anim in m_randomAnim) {
			anim.Stop();
		}
		// Updates route progress. Example: stage_10 entered with 2 gives 4 and with 8 gives 9,
		// while 20 and unlisted values stay unchanged.
		switch (name) {
		case "labirint_stage_1":
			GameState.Set (GS_CURR_STAGE_NUMBER, 0f);
			break;
		case "labirint_stage_2":	
			GameState.Set (GS_CURR_STAGE_NUMBER, 1f);
			break;
		case "labirint_stage_3":
			GameState.Set (GS_CURR_STAGE_NUMBER, 5f);
			break;
		case "labirint_stage_4":
			GameState.Set (GS_CURR_STAGE_NUMBER, 6f);
			break;
		case "labirint_stage_5":
			GameState.Set (GS_CURR_STAGE_NUMBER, 7f);
			break;
		case "labirint_stage_6":
			GameState.Set (GS_CURR_STAGE_NUMBER, 10f);
			break;
		case "labirint_stage_7":
			GameState.Set (GS_CURR_STAGE_NUMBER, 11f);
			break;
		case "labirint_stage_8":
			GameState.Set (GS_CURR_STAGE_NUMBER, 12f);
			break;
		case "labirint_stage_9":
			if((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f) == 2)
				GameState.Set (GS_CURR_STAGE_NUMBER, 3f);
			break;
		case "labirint_stage_10":
			switch ((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f)) {
				case 2:
					GameState.Set (GS_CURR_STAGE_NUMBER, 4f);
					break;
				case 8:
					GameState.Set (GS_CURR_STAGE_NUMBER, 9f);
					break;
				case 7:
					GameState.Set (GS_CURR_STAGE_NUMBER, 17f);
					break;
				case 5:
					GameState.Set (GS_CURR_STAGE_NUMBER, 18f);
					break;
				case 19:
					GameState.Set (GS_CURR_STAGE_NUMBER, 20f);
					break;
				case 21:
					GameState.Set (GS_CURR_STAGE_NUMBER, 24f);
					break;
				case 20:
					break;
			}
			break;
		case "labirint_deadendway2":
			switch ((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f)) {
				case 7:
					GameState.Set (GS_CURR_STAGE_NUMBER, 8f);
					break;
				case 9:
					GameState.Set (GS_CURR_STAGE_NUMBER, 8f);
					break;
				case 1:
					GameState.Set (GS_CURR_STAGE_NUMBER, 19f);
					break;
				case 20:
					GameState.Set (GS_CURR_STAGE_NUMBER, 19f);
					break;
				}
			break;
		case "labirint_deadendway3":
			switch ((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f)) {
				case 11:
					GameState.Set (GS_CURR_STAGE_NUMBER, 13f);
					break;
				case 14:
					GameState.Set (GS_CURR_STAGE_NUMBER, 13f);
					break;
				case 15:
					GameState.Set (GS_CURR_STAGE_NUMBER, 13f);
					break;
				case 16:
					GameState.Set (GS_CURR_STAGE_NUMBER, 13f);
					break;
				case 0:
					GameState.Set (GS_CURR_STAGE_NUMBER, 21f);
					break;
				case 22:
					GameState.Set (GS_CURR_STAGE_NUMBER, 21f);
					break;
				case 23:
					GameState.Set (GS_CURR_STAGE_NUMBER, 21f);
					break;
				case 24:
					GameState.Set (GS_CURR_STAGE_NUMBER, 21f);
					break;
			}
			// At values 21 or 13 the extra handlers are added with +=, so they run alongside the
			// loading handler and record the direction taken from the portal's cursor. Example: at
			// 13, going left sets 14, and coming back maps 14 to 13.
			if((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f) == 21) {
				foreach (var p in m_portals) {
					if (!p.isloadLockCrackMG) {
						p.onMouseClick += (mr) => {	
							switch(((mr as mg06_thief_portals).cursor)) {
								case Cursor.Type.MoveLeft:
									GameState.Set (GS_CURR_STAGE_NUMBER, 22f);
									break;
								case Cursor.Type.MoveUp:
									GameState.Set (GS_CURR_STAGE_NUMBER, 23f);
									break;
							}
						};
					}
				}
			} else if((int)(float)GameState.Get(GS_CURR_STAGE_NUMBER, 0f) == 13) {
				foreach (var p in m_portals) {
					if (!p.isloadLockCrackMG) {
						p.onMouseClick += (mr) => {	
							switch(((mr as mg06_thief_portals).cursor)) {
								case Cursor.Type.MoveLeft:
									GameState.Set (GS_CURR_STAGE_NUMBER, 14f);
									break;
								case Cursor.Type.MoveUp:
									GameState.Set (GS_CURR_STAGE_NUMBER, 15f);
									break;
								case Cursor.Type.MoveRight:
									GameState.Set (GS_CURR_STAGE_NUMBER, 16f);
									break;
							}
						};
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Destroys the GameObject of every MonoBehaviour under the stage, removes this component and
	/// pops the stage from the screen stack.
	/// </summary>
	public virtual void Close() {
		if (!GlobalHint.NeedCollectGameInfo) {
			OnLeave ();
		}
		foreach (var r in GetObjects<MonoBehaviour>(true)) {
			Destroy(r.gameObject);
		}
		if (GetComponent<mg06_thief_stages>())
		{
			Destroy (GetComponent<mg06_thief_stages>());
		}
		App.screenStack.Pop(this);
		
	}

	/// <summary>
	/// Turns the animation 180 degrees about Y and negates each child's local z, so the children
	/// keep their original front-to-back order after the turn.
	/// </summary>
	public void MiroreAnim(CompositionSequence tAnim) {
		tAnim.transform.localEulerAngles = new Vector3 (tAnim.transform.localEulerAngles.x, tAnim.transform.localEulerAngles.y + 180, tAnim.transform.localEulerAngles.z);
		foreach (GameElement elem in tAnim.GetObjects<GameElement> (true)) {
			elem.transform.localPosition = new Vector3 (elem.transform.localPosition.x, elem.transform.localPosition.y, -elem.transform.localPosition.z);
		}
	}

	public override void DoUpdate(float timeDelta) {
		base.DoUpdate (timeDelta);

		m_counterStart += timeDelta;
		// The counter is reset to zero, dropping any overshoot: 4.02 s restarts the count at 0.
		if (m_counterStart > 4) {
			m_counterStart = 0;
			if (m_randomAnim.Length > 0) {

				int rand = Randomizer.Int (0, m_randomAnim.Length - 1);

				m_randomAnim [rand].Rewind(true);
				m_randomAnim [rand].Play ();
			}
		}
	}

	public override void OnSkip ()
	{
		base.OnSkip ();
		// Forwards to the main scene, which completes the minigame and jumps to stage 8.
		m_mainScene.OnSkip ();
	}
}
