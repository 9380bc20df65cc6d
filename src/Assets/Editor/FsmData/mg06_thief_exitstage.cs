/*
 * Serves as the final labyrinth stage, which holds the lock-crack minigame link and the exit
 * animation. Starting it marks the labyrinth complete. Once the lock-crack minigame is complete,
 * ValidateLayers or OnLockClose hide the portals, run the exit animation and reveal the main
 * scene's exit zone. The back button depends on these two game-state flags.
 */
using UnityEngine;

public class mg06_thief_exitstage : mg06_thief_stages {
	[SerializeField] Sprite[] m_spritesForHiding;
	[SerializeField] ActiveZone m_zoneMgLockcrack;
	[SerializeField] CompositionSequence m_animExit;
	[SerializeField] ActiveZone m_portalBack;

	public override void Awake() {
		base.Awake ();
		CreateLockcrackLink (m_zoneMgLockcrack, "06_mg_labirinth_lockcrack");
		m_animExit.Stop ();
	}
	public override void Start() {
		base.Start ();
		ValidateLayers ();
		SetOnButtonBackAction ();
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		GameState.Set ("06_mg_labirint_complete");
	}

	/// <summary>
	/// The lock-crack flag disables back, the labyrinth flag returns to the cellar, and otherwise
	/// back loads the stage in backLevel. Start sets the labyrinth flag only after this call, so on
	/// a first visit back leads to the previous stage.
	/// </summary>
	public override void SetOnButtonBackAction() {

		if (GameState.Has ("06_mg_labirinth_lockcrack_complete")) {
			IngamePanel.OnBackAction = null;
		} else if (GameState.Has ("06_mg_labirint_complete")) {
			IngamePanel.OnBackAction = ()=>{
				GoToLevel ("06_cellar");
			};
		} else {
			IngamePanel.OnBackAction = ()=>{
				m_mainScene.LoadStage (CurrentLevelNumber, backLevel, true);
			};
		}
	}

	public override void ValidateLayers() {
		base.ValidateLayers ();
		if (GameState.Has ("06_mg_labirinth_lockcrack_complete")) {
			m_zoneMgLockcrack.Hide();
			HidePortals();
			m_animExit.Rewind(true);
			m_mainScene.OnCanExit();
			backPortal.Hide();
			m_portalBack.Hide();
			m_mainScene.ZoneBack.Hide();
			SetOnButtonBackAction();
		}
	}

	public override void OnLockClose( LockCrackScene scene ) {
		if (GameState.Has ("06_mg_labirinth_lockcrack_complete")) {
			m_zoneMgLockcrack.Hide();
			HidePortals();	
			// Once the exit animation finishes, the exit is enabled and the back action and layers
			// are reapplied.
			PlayAnimWithSound (m_animExit, string.Empty, false).onFinish += (anim) => {
				m_mainScene.OnCanExit();
				SetOnButtonBackAction();
				ValidateLayers();
			};
		}
	}

	public override void Close() {
		if (GetComponent<mg06_thief_exitstage>())
		{
			Destroy (GetComponent<mg06_thief_exitstage>());
		}
		base.Close ();
	}

	public override Vector2? GlobalHintCandidate()
	{
		// The base candidate wins; otherwise the hint points to the exit zone, then to the
		// lock-crack zone.
		Vector2? pos = base.GlobalHintCandidate();
		if (!pos.HasValue)
		{
			if( m_mainScene.ZomeExit.visible )	pos = m_mainScene.ZomeExit.globalPos;
			else if( m_zoneMgLockcrack.visible )	pos = m_zoneMgLockcrack.globalPos;
		}
		return pos;
	}
}
