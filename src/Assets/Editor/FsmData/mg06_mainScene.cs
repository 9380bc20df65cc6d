/*
 * Runs the labyrinth minigame as a persistent scene that loads numbered stage screens one at a
 * time and animates each move between them with a screenshot sprite. LoadStage snapshots the view,
 * asks App to load "labirint_stage_N" and records which stage led there. Each new stage's Start
 * then registers in m_loadedLevels and calls AlighneStages and WalkToNew, which closes the stage
 * being left, plays a zoom-in (forward) or zoom-back (back portal) animation and makes the
 * newcomer current. FixedUpdate steers a light sprite and two fade planes after the mouse. Stages
 * reach this object through the static Instance assigned in Awake, so Awake has to run before any
 * stage's Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class mg06_mainScene : MinigameScene
{
	/// <summary>
	/// LoadStage appends the stage number, so 3 becomes "labirint_stage_3".
	/// </summary>
	private const string LEVEL_NAME_PREFIX = "labirint_stage_";
	private const float SCREENSHOT_ROTATION_ANGLE_MAX = 5f;
	private const float SCREENSHOT_ROTATION_ANGLE_MIN = -5f;
	private const float SCREENSHOT_ROTATION_DURATION = 0.5f;
	private const float TIME_TO_GO_FORWARD = 2f;
	private const float TIME_TO_GO_BACK = 1f;
	private const float LIGHT_POSITION_CHANGE_MAX_SPEED = 30f;
	/// <summary>
	/// Applied only to the first stage, by AlighneStages(true).
	/// </summary>
	private const float FIRST_LEVEL_RELATIVE_DEPTH = -100f;
	public const string GS_CURRENTLY_IN_LABYRINTH = "06_currently_in_labyrinth";
	private static mg06_mainScene s_instance = null;
		
	[SerializeField] Sprite m_layerScreenshot;
	[SerializeField] Sprite m_layerLight;
	[SerializeField] ColorPlane m_layerHorizontalFade;
	[SerializeField] ColorPlane m_layerVerticalFade;
	[SerializeField] ActiveZone m_zoneExitLabirinth;
	[SerializeField] ActiveZone m_zoneBack;
			
	/// <summary>
	/// Stage whose portals are live; set by the first stage's Start or by the WalkToNew callbacks,
	/// and null after CloseAllStages.
	/// </summary>
	public mg06_thief_stages m_currentStage;
	/// <summary>
	/// Stages in the order their Start ran; WalkToNew treats the last entry as the arriving stage
	/// and the second-to-last as the one being left, and removes the latter once the transition
	/// ends.
	/// </summary>
	public List<mg06_thief_stages> m_loadedLevels = new List<mg06_thief_stages>();
	/// <summary>
	/// Maps a stage number to the stage it was entered from; only forward loads write it, so going
	/// back keeps the earlier link, and re-entering overwrites it.
	/// </summary>
	public Dictionary<int, int> m_BackLevels = new Dictionary<int, int>();
	/// <summary>
	/// Screenshot scale captured in Start and restored after every transition.
	/// </summary>
	public Vector3 m_screenScale = Vector3.zero;
	Vector3 m_screenshotMaxScale = new Vector3 (5f, 5f, 1f);
	Vector3 m_screenshotMinScale = new Vector3 (1f, 1f, 1f);
	public Actions.SingleAction m_act;
	/// <summary>
	/// True while a stage is being loaded through a back portal; stages read it through IsGetBack
	/// to start invisible and take the reverse animation.
	/// </summary>
	bool m_walkBack = false;

	public static mg06_mainScene Instance  {
		get { return s_instance; }
	}

	public bool IsGetBack {
		get { return m_walkBack; }
	}

	public ActiveZone ZomeExit {
		get { return m_zoneExitLabirinth; }
	}
	
	public override void Awake() {
		s_instance = this;
		base.Awake();
	}
	
	public override void Start() {

		// Set before anything else so the rest of the game can tell the player is inside the maze.
		GameState.Set( GS_CURRENTLY_IN_LABYRINTH );
		m_screenScale = m_layerScreenshot.transform.localScale;

		base.Start();
		if (m_returnPortal != null) {
			m_returnPortal.Hide();
		}
		transform.position = new Vector3 (960, 540, 1000);
		AudioSystem.MusicVolume = 0f;
		// Before completion the maze starts at stage 1 with 0 as its predecessor; once complete it
		// jumps to stage 8 with predecessor 1 and shows the inventory panel instead of the
		// minigame panel.
		if (!GameState.Has(name+SUFIX_COMPLETE)) {
			LoadStage(0,1,false);
		} else {
			LoadStage(1,8, false);
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
		}
		// Rotates +5, -5, -5 and +5 degrees at 0.5 s each, so the screenshot wobbles for 2 s and
		// ends at its starting angle; WalkToNew replays it.
		m_act = Actions.Sequence.Create (Actions.RotateBy.Create (SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MAX),
		                                 Actions.RotateBy.Create (SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MIN),
		                                 Actions.RotateBy.Create (SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MIN),
		                                 Actions.RotateBy.Create (SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MAX));

		Show();
		opacity = 1f;
		// Clicking the exit covers the view with a fully opaque snapshot of the current frame.
		m_zoneExitLabirinth.onMouseClick = (a)=>{
			MakeScreenshot();
			m_layerScreenshot.opacity = 1f;
		};
		CreateLevelLink (m_zoneBack, "06_cellar", Cursor.Type.MoveDown);
		CreateLevelLink (m_zoneExitLabirinth, "07_corridor", Cursor.Type.MoveUp);

		// Stays hidden until OnCanExit.
		m_zoneExitLabirinth.Hide ();
	}

	/// <summary>
	/// With GlobalHint.NeedCollectGameInfo set no capture is taken and the sprite keeps its
	/// previous texture, but it is still sized to the view width and centred on screen.
	/// </summary>
	public void MakeScreenshot() {
	
		if (!GlobalHint.NeedCollectGameInfo) {
			m_layerScreenshot.texture = ScreenShot.Make (RenderTextureFormat.ARGB32, "ScreenShotLabirintStage");
		}
		m_layerScreenshot.width = UI.viewSize.x;
		m_layerScreenshot.HotSpotToCenter ();
		m_layerScreenshot.Resize ();
		m_layerScreenshot.globalPos = new Vector2 (App.ScreenWidth / 2f, App.ScreenHeight / 2f);
	}

	/// <summary>
	/// Example: clicking a portal to 5 on stage 2 calls LoadStage(2,5), which loads
	/// "labirint_stage_5" and sets m_BackLevels[5]=2; a back click on stage 5 then calls
	/// LoadStage(5,2,true), which leaves the map untouched.
	/// </summary>
	public void LoadStage(int current, int numer, bool isBackPortal = false) {

		// Taken first so the snapshot shows the stage being left.
		MakeScreenshot ();

		App.LoadScreen (LEVEL_NAME_PREFIX + numer);
		m_walkBack = isBackPortal;
		if (!isBackPortal) {
			if(!m_BackLevels.ContainsKey(numer)) {
				m_BackLevels.Add (numer, current);
			} else {
				m_BackLevels[numer] = current;	
			}
		}
	}

	/// <summary>
	/// Hides the current stage's portals, such as while a nested minigame is open.
	/// </summary>
	public void PrepareSceneForMG() {
		if (m_currentStage != null) {
			m_currentStage.HidePortals ();
		}
	}

	public void OnCanExit() {

		m_zoneExitLabirinth.Show ();
	}

	public void onCompleteMG() {
		if( m_currentStage != null )
		{
			m_currentStage.ShowPortals();
		}
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
	}

	/// <summary>
	/// Snapshots the view, closes every stage object found under this scene plus the current one,
	/// then reveals the exit zone.
	/// </summary>
	public void CloseAllStages() {

		MakeScreenshot ();
		m_layerScreenshot.opacity = 1f;
		foreach( mg06_thief_stages stage in GetObjects<mg06_thief_stages>(true)) {	
			stage.Close();
		}
		m_loadedLevels.Clear ();
		if ( m_currentStage != null) {
			m_currentStage.Close ();
			m_currentStage = null;
		}
		OnCanExit ();
	}

	/// <summary>
	/// Called by a newly started stage when another one is still loaded; at that point the arriving
	/// stage is last in m_loadedLevels and the previous one is second-to-last.
	/// </summary>
	public void WalkToNew() {
		m_zoneBack.Hide ();
		if (!m_walkBack) {
			Vector3 vectorPathForScreenshot=Vector3.zero;
			if (!GlobalHint.NeedCollectGameInfo) {
				// Offset from the old stage to the centre of the clicked portal. Example: a portal
				// 100 px left of the stage gives (100,0); the screenshot then moves 500 px right
				// while growing fivefold, keeping that point near the screen centre.
				vectorPathForScreenshot = m_loadedLevels [m_loadedLevels.Count - 2].transform.position - m_loadedLevels [m_loadedLevels.Count - 2].centerClickedZone;

				// After a skip the zoom runs straight, without an offset.
				if (GameState.Has (name + "_skipped")) {
					vectorPathForScreenshot = Vector3.zero;
				}
			}

			// Points the arriving stage's back portal at the stage just left.
			m_loadedLevels[m_loadedLevels.Count - 1].backPortal.loadlevel = m_loadedLevels[m_loadedLevels.Count - 2].CurrentLevelNumber; 
			if (!GlobalHint.NeedCollectGameInfo) {
				m_layerScreenshot.transform.localPosition = new Vector3 (0, 0, m_loadedLevels [m_loadedLevels.Count - 2].transform.localPosition.z);
			}
			// The old stage closes at once; the screenshot stands in for it during the animation.
			m_loadedLevels[m_loadedLevels.Count - 2].Close();
			if (m_currentStage) {
				m_currentStage.Close ();
			}
			// After 0.4 s, the wobble starts 0.4 s later while an eased 2 s group scales the
			// snapshot to 5x, fades it out over 1 s starting at 0.3 s, and moves it by five times
			// the offset and -201 in z; the callback runs last.
			m_layerScreenshot.RunAction (Actions.Sequence.Create (Actions.Nop.Create (0.4f),
			                                                      Actions.Spawn.Create (Actions.Sequence.Create (Actions.Nop.Create (TIME_TO_GO_FORWARD/5),
				                                                                                                 Actions.Repeat.Create(m_act,1)                                                     
			                                            ), Actions.EaseOut.Create (Actions.Spawn.Create (Actions.ScaleTo.Create (TIME_TO_GO_FORWARD, m_screenshotMaxScale),
			                                                                                                       Actions.Sequence.Create(Actions.Nop.Create (0.3f), Actions.FadeOut.Create(TIME_TO_GO_BACK)),
			                                                                                                      Actions.MoveBy.Create (TIME_TO_GO_FORWARD, new Vector3 (vectorPathForScreenshot.x * 5, vectorPathForScreenshot.y*5, -201f))), 0.5f)),
			                                                      Actions.CallFunc.Create (() => {
				// Finalises the move: places the new stage, drops the old entry, makes the new
				// stage current with live portals, and resets the screenshot.
				m_loadedLevels [m_loadedLevels.Count - 1].SetBestPos (false);
				m_loadedLevels.RemoveAt (m_loadedLevels.Count - 2);
				m_currentStage = m_loadedLevels [m_loadedLevels.Count - 1];
				m_loadedLevels[m_loadedLevels.Count - 1].ShowPortals ();
				m_layerScreenshot.transform.localPosition = Vector3.zero;
				m_layerScreenshot.transform.localScale = m_screenScale;
				m_layerScreenshot.opacity = 1f;
			})));
		} else {
			// Back move: the arriving stage starts at 5x scale and shrinks to 1x while fading in
			// over 1 s, reversing the forward zoom.
			m_layerScreenshot.transform.localPosition = new Vector3 (0, 0, m_loadedLevels [m_loadedLevels.Count - 2].transform.position.z + 20);
			m_loadedLevels[m_loadedLevels.Count - 2].Close();
			if (m_currentStage) {
				m_currentStage.Close ();
			}
			m_loadedLevels[m_loadedLevels.Count - 1].Show();
			m_loadedLevels[m_loadedLevels.Count - 1].transform.localScale = m_screenshotMaxScale; 
			m_loadedLevels[m_loadedLevels.Count - 1].SetBestPos (true);
			m_loadedLevels[m_loadedLevels.Count - 1].RunAction (Actions.Sequence.Create (Actions.Spawn.Create (Actions.ScaleTo.Create (TIME_TO_GO_BACK, m_screenshotMinScale),
			                                                                                                   Actions.FadeIn.Create(TIME_TO_GO_BACK)), Actions.CallFunc.Create (() => {
				m_loadedLevels.RemoveAt (m_loadedLevels.Count - 2);
				m_currentStage = m_loadedLevels [m_loadedLevels.Count - 1];	
				m_loadedLevels[m_loadedLevels.Count - 1].ShowPortals ();
				m_layerScreenshot.transform.localPosition = Vector3.zero;
				m_layerScreenshot.transform.localScale = m_screenScale;
				m_layerScreenshot.opacity = 1f;
				m_walkBack = false;
				// WalkToNew hides the cellar exit at the start of every move, so it is shown again
				// only after returning to stage 1.
				if (m_currentStage.CurrentLevelNumber == 1) {
					MakeScreenshot();
					m_zoneBack.Show();
				}
			})));
			}
		}

	/// <summary>
	/// Puts the newest stage at this scene's x and y; the first one is 100 units lower in z, and
	/// later ones share the scene's z.
	/// </summary>
	public void AlighneStages(bool first = false) {
		if (first) {
			if (!GlobalHint.NeedCollectGameInfo) {
				m_loadedLevels [m_loadedLevels.Count - 1].transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + FIRST_LEVEL_RELATIVE_DEPTH);
			}
		} else {
			if (!GlobalHint.NeedCollectGameInfo) {
				m_loadedLevels [m_loadedLevels.Count - 1].transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			}
		}
	}

	/// <summary>
	/// Inclusive band: IsSame(103,100) is true and IsSame(106,100) is false.
	/// </summary>
	bool IsSame(float val1, float val2, float range = 5f) {
		return val1 >= val2 - range && val1 <= val2 + range;
	}

	public void FixedUpdate() {
		// Unit direction from the mouse to the light; subtracting 30 times it moves the light up
		// to 30 units per step toward the mouse.
		Vector2 temp = (m_layerLight.transform.position - App.mousePosition).normalized;	
		// Each axis follows only while the mouse lies inside the screen on that axis.
		if (App.mousePosition2D.x >= 0) {
			if (App.mousePosition2D.x <= App.ScreenWidth) {
				if (!IsSame (m_layerLight.transform.position.x, temp.x, 5f)) {
					m_layerLight.x -= (temp * LIGHT_POSITION_CHANGE_MAX_SPEED).x;
					// Each fade plane sits half a screen plus its hotspot away from the light, on
					// the side chosen by the sign of the light coordinate.
					if (m_layerLight.x > 0)
						m_layerVerticalFade.x = m_layerLight.x - App.ScreenWidth / 2f - m_layerVerticalFade.hotSpot.x;
					else
						m_layerVerticalFade.x = m_layerLight.x + App.ScreenWidth / 2f + m_layerVerticalFade.hotSpot.x;
				}
			} 
		} 
		if (App.mousePosition2D.y >= 0) {
			if (App.mousePosition2D.y <= App.ScreenHeight) {
				if( !IsSame (m_layerLight.transform.position.y, temp.y, 5f)) {
					m_layerLight.y -= (temp * LIGHT_POSITION_CHANGE_MAX_SPEED).y;
					if (m_layerLight.y > 0)
						m_layerHorizontalFade.y = (m_layerLight.y - (m_layerHorizontalFade.hotSpot.y + App.ScreenHeight / 2f));
					else
						m_layerHorizontalFade.y = m_layerLight.y + m_layerHorizontalFade.hotSpot.y + App.ScreenHeight / 2f;
				}
			}
		}
		// Runs on every step, whatever the mouse is doing.
		m_layerVerticalFade.y = m_layerLight.y;
	}

	public override void OnSkip() {
		base.OnSkip ();
		OnComplete ();
		// Jumps to stage 8 with the current stage recorded as its predecessor, so m_currentStage
		// must not be null here.
		LoadStage (m_currentStage.CurrentLevelNumber, 8, false);
	}

	public override void OnComplete() {
		// Keeps the player in the labyrinth instead of returning to the parent location.
		m_needReturnToParentLocationOnComplete = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();          
		base.OnComplete();
	}

	public void ExitLabirinthBack () {
		GoToLevel ("06_cellar");
	}

	public ActiveZone ZoneBack {
		get { return m_zoneBack; }
	}
}
