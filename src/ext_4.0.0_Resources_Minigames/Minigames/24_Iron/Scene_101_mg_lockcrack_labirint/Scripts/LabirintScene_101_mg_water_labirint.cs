/*
 * Base class for labyrinth stops. Each stop hides its clickable zones on Awake and shows them
 * again through LoadPortals two seconds after Start. Moving on animates a screenshot sprite,
 * stores the target id in game state, clears the screen stack, loads the mapped scene and destroys
 * this one. Going back sets GS_RETURNING_TO_BACK_LOCAION, which the next scene's first DoUpdate
 * reads to play a shrink-in animation. Awake swaps in a back-button delay of 2 that OnLeave
 * restores, and OnLeave saves the skip cooldown that Start reads back.
 */
using UnityEngine;

public class LabirintScene_101_mg_water_labirint :  MinigameScene
{
	private const float TIME_TO_GO_FORWARD = 1.5f;
	private const float TIME_TO_GO_BACK = 1.5f;
	private const float TIME_TO_GO_BACK_A = 1.0f;

	private const float SCREENSHOT_ROTATION_ANGLE_MAX = 5f;
	private const float SCREENSHOT_ROTATION_ANGLE_MIN = -5f;

	private const float SCREENSHOT_ROTATION_DURATION = 0.5f;
	public const string GS_RETURNING_TO_BACK_LOCAION = "101_mg_labirint_returning_to back_location";
	public const string GS_SKIP_COOLDOWN_CACH = "101_mg_labirint_skip_cooldown_cach";
	public Actions.SingleAction m_act;
	public Actions.SingleAction m_moveNext;
	public bool m_wasBackAnimShown;
	protected int m_backPortalId;


	[UnityEngine.SerializeField]
	private Sprite	m_layerScreenshot;
	public Vector3 m_screenScale = Vector3.zero;
	public Vector3 m_backSreenMinScale = new Vector3(1,1,1);
	public Vector3 m_backSreenMaxScale = new Vector3(3,3,1);
	private Vector3 m_screenshotMaxScale = new Vector3(5f,5f,1f);
	private Vector3 m_screenshotMinScale = new Vector3(1,1,1);

	private System.Collections.Generic.List<ActiveZone> m_zonesForHidding;
	protected Vector2 m_backTunel = Vector2.zero;

	float m_cachTimeToEnableButtonBack = 0.7f;
	public override void Awake()
	{
		m_cachTimeToEnableButtonBack = IngamePanel.s_timeToEnableButtonBack;
		IngamePanel.s_timeToEnableButtonBack = 2;

		base.Awake();
		
		// Shake of +5, −5, −5 and +5 degrees, 0.5 s each: 2 s in total, ending at the starting
		// rotation.
		m_act = 
			Actions.Sequence.Create(
				Actions.RotateBy.Create(SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MAX),
				Actions.RotateBy.Create(SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MIN),
				Actions.RotateBy.Create(SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MIN),
				Actions.RotateBy.Create(SCREENSHOT_ROTATION_DURATION, SCREENSHOT_ROTATION_ANGLE_MAX));
		
		
		m_zonesForHidding = new System.Collections.Generic.List<ActiveZone>();
		{
			// Only zones visible at this point are collected, so zones already hidden in the scene
			// stay hidden when LoadPortals shows the list.
			ActiveZone[] zones = this.GetComponentsInChildren<ActiveZone>();
			for (int i = 0; i < zones.Length; i++)
				if (zones[i].visible)
				{
					m_zonesForHidding.Add(zones[i]);
					zones[i].Hide();
				}
		}
	}
	
	public override void Start() 
	{	
		base.Start();
		if (m_returnPortal != null)
		{
			m_returnPortal.Hide();
		}
		PlaySound(m_sounds["idle"], true);
		PlayInternoise(m_sounds["internoise"]);
		// After 2 s, a GameObject named "screenshot", if one exists, is reparented under this
		// scene, and the portals become clickable.
		AddTimer(2f,(action)=>{
			var goScreenshot = GameObject.Find("screenshot");
			if(goScreenshot != null)
				goScreenshot.transform.parent = transform;

			LoadPortals();
		});
		// Restores the skip cooldown that OnLeave saved, so it carries over between stops.
		if(GameState.Has(GS_SKIP_COOLDOWN_CACH))
			MinigamePanel.skipCooldown = (float)GameState.Get(GS_SKIP_COOLDOWN_CACH, 60f);
	}
	
	public override void DoUpdate(float timeDelta) 
	{
		base.DoUpdate(timeDelta);
		if (!m_wasBackAnimShown && GameState.Has(GS_RETURNING_TO_BACK_LOCAION) && (bool)GameState.Get(GS_RETURNING_TO_BACK_LOCAION))
		{
			// Starts at 3× scale with z −300; ScreenShotBackAction shrinks it to 1× over 1 s, then
			// pins it at (960, 540, 0).
			m_layerScreenshot.transform.localScale = m_backSreenMaxScale;
			m_layerScreenshot.opacity =1;
			m_layerScreenshot.transform.position = new Vector3(960,540,-300);
			m_layerScreenshot.RunAction(ScreenShotBackAction(new Vector3(960,540,0)));
			m_wasBackAnimShown = true;
		}
		// Cleared on every update, so only the first update after a back navigation can see the
		// flag.
		GameState.Set(GS_RETURNING_TO_BACK_LOCAION, false);
	}

	public void NavigateToNextStage(int locationId, Vector3 navigatePoint)
	{
		Navigate(navigatePoint);
		// Stored as a float; the subclass reads it back with Convert.ToInt32.
		GameState.Set(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, (float)locationId);
		screenStack.Clear();
		App.LoadScreen(LabirintLocations_101_mg_water_labirint.GetLocationSceneName(locationId));
		this.Destroy();
	}

	public void NavigateToPreviousStage(int locationId, Vector3 navigatePoint)
	{
		GameState.Set(GS_RETURNING_TO_BACK_LOCAION, true);
		m_layerScreenshot.opacity =1;
		// Shifted −200 in z and detached before the scene is destroyed; ScreenShotBackActionA then
		// shrinks it to scale 1 and destroys it.
		m_layerScreenshot.transform.position += new Vector3(0, 0, -200);
		m_layerScreenshot.Detach();
		m_layerScreenshot.RunAction(ScreenShotBackActionA(navigatePoint));
		GameState.Set(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, (float)locationId);
		screenStack.Clear();
		App.LoadScreen(LabirintLocations_101_mg_water_labirint.GetLocationSceneName(locationId));
		this.Destroy();
	}
	
	private Actions.SingleAction ScreenShotAction(Vector3 navigationPoint)
	{
		// x and y are negated, then scaled by 5 for the move. For LEFT_TUNNEL (−200, 150, 0), the
		// screenshot moves by (1000, −750, −201) while it zooms to 5× and fades out starting at
		// 0.3 s.
		Vector3 moveVector = new Vector3(-navigationPoint.x, -navigationPoint.y, navigationPoint.z);
		
		Actions.SingleAction sa = 
			Actions.Sequence.Create(
				Actions.Nop.Create(0.4f),
				
				Actions.Spawn.Create(
					Actions.Sequence.Create(
						Actions.Nop.Create(0.4f),
						Actions.Repeat.Create(m_act, 1)
					), 
					Actions.EaseOut.Create(
						
						Actions.Spawn.Create(
							Actions.ScaleTo.Create(1.5f, m_screenshotMaxScale),
							Actions.Sequence.Create(
								Actions.Nop.Create(0.3f), 
								Actions.FadeOut.Create(1.0f)
							),
							Actions.MoveBy.Create(1.5f, new Vector3(moveVector.x * 5, moveVector.y * 5 , -201))
						),
						0.5f
					)
				),
				Actions.CallFunc.Create( () =>
				{
					// Resets the screenshot once the animation ends: local origin, scale
					// m_screenScale (initialized to zero), fully opaque.
					m_layerScreenshot.transform.localPosition = Vector3.zero;
					m_layerScreenshot.transform.localScale = m_screenScale;
					m_layerScreenshot.opacity = 1;
				})
			);
		return sa;
	}	
	private Actions.SingleAction ScreenShotBackAction(Vector3 navigationPoint)
	{
		Vector3 moveVector = new Vector3(-navigationPoint.x, -navigationPoint.y, navigationPoint.z);
		
		Actions.SingleAction sa = 
			Actions.Sequence.Create(
					Actions.Spawn.Create(
									Actions.ScaleTo.Create(1f, m_backSreenMinScale)
					),
					Actions.CallFunc.Create( () =>
					{
						m_layerScreenshot.transform.localScale = m_backSreenMinScale;
						m_layerScreenshot.transform.position = new Vector3(960,540,0);

				})
			);
		return sa;
	}	
	private Actions.SingleAction ScreenShotBackActionA(Vector3 navigationPoint)
	{
		Vector3 moveVector = new Vector3(-navigationPoint.x, -navigationPoint.y, navigationPoint.z);
		
		Actions.SingleAction sa = 
			Actions.Sequence.Create(
					Actions.Spawn.Create(
						Actions.ScaleTo.Create(1f, m_backSreenMinScale)
				),
					Actions.CallFunc.Create( () =>
					{
						m_layerScreenshot.transform.localScale = m_backSreenMinScale;
						m_layerScreenshot.transform.position = new Vector3(960,540,0);
						m_layerScreenshot.Destroy();
					})
			);
		return sa;
	}	
	public void Navigate(Vector3 navigationPoint)
	{
		m_layerScreenshot.opacity = 1;
		m_layerScreenshot.transform.position += new Vector3(0, 0, -200);
		m_layerScreenshot.Detach();
		m_layerScreenshot.RunAction(ScreenShotAction(navigationPoint));
	}
	
	private void SetLayers(Sprite[] sprites)
	{
		foreach(Sprite s in sprites)
		{
			s.gameObject.layer = 11;
		}
	}
	/// <summary>
	/// Virtual: the subclass calls this base version first, then binds portal targets.
	/// </summary>
	protected virtual void LoadPortals()
	{
		foreach (ActiveZone zone in m_zonesForHidding)
			zone.Show();
	}
	public override void OnSkip() {
		// Sets a skip flag and loads location 5 directly; base.OnSkip is not called.
		GameState.Set ("101_mg_water_labirint_skipped");
		GoToLevel("101_mg_water_labirint_5");
	}
	public override void OnLeave(){
		base.OnLeave();
		// Saved here and read back in Start, so the next stop keeps the current skip cooldown.
		GameState.Set (GS_SKIP_COOLDOWN_CACH, MinigamePanel.skipCooldown);
		IngamePanel.s_timeToEnableButtonBack = m_cachTimeToEnableButtonBack;

	}

	public override void SetOnButtonBackAction()
	{
		Debug.Log("SetOnButtonBackAction()");
		IngamePanel.OnBackAction = null;
		// The back button repeats the back-portal move with m_backPortalId and m_backTunel, which
		// has z 0 because the field is a Vector2.
		IngamePanel.OnBackAction = () =>
		{
			NavigateToPreviousStage(m_backPortalId,  m_backTunel);
		};
		// Reinstalls this handler whenever the knowledge panel closes.
		KnowledgePieces.OnClose = SetOnButtonBackAction;

	}
}
