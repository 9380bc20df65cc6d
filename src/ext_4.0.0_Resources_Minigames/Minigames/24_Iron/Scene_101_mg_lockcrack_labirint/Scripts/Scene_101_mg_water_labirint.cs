/*
 * First labyrinth stop. It reads the current location id from game state (default 1) and binds its
 * four portals to target ids. At id 6 the portals lead to 16, 17 and 7, and back to 5. Any other
 * id is reset to 1: the portals lead to 21, 2 and 22, the back portal is hidden, and the return
 * location becomes "101_order_den".
 */
using UnityEngine;

public class Scene_101_mg_water_labirint :  LabirintScene_101_mg_water_labirint
{
	[SerializeField]
	ActiveZone m_portalForward = null;
	[SerializeField]
	ActiveZone m_portalLeft = null;
	[SerializeField]
	ActiveZone m_portalRight = null;
	[SerializeField]
	ActiveZone m_portalBack = null;

	
	Vector3 LEFT_TUNNEL = new Vector3(-200, 150, 0);
	Vector3 FORWARD_TUNNEL = new Vector3(50, 150, 0);
	Vector3 RIGHT_TUNNEL = new Vector3(300, 150, 0);
	Vector3 BACK_TUNNEL = new Vector3(0, 200, 0);
	
	public override void Start() 
	{
		var startLabirintId = 1;
		// Ids are stored as floats; Convert.ToInt32 turns 6f into 6.
		startLabirintId = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, startLabirintId));
		switch(startLabirintId)
		{
			case 6:
				m_backPortalId = 5;
				break;
			default:
				m_backPortalId = 1;
				break;
		}
		m_backTunel = BACK_TUNNEL;
		base.Start();
		PlaySound(m_sounds["chains"], true);
	}

	protected override void LoadPortals()
	{
		base.LoadPortals();
		GameState.SetIfNot(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, 1f);
		int id = System.Convert.ToInt32(GameState.Get(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID));
		switch(id)
		{
			case 6:
				SetPortals(16, 17, 7, 5);
				break;
			default:
				SetPortals(21, 2, 22, 1);
				GameState.Set(LabirintLocations_101_mg_water_labirint.GS_LABIRINT_CURRENT_LOCATION_ID, 1f);
				m_returnLocationID = "101_order_den";		
				m_portalBack.Hide();
				break;
		}
	}

	public void SetPortals(int leftPortalId, int forwardPortalId, int rightPortalId, int backPortalId)
	{
		// Each handler captures the id passed in. Left, forward and right go through
		// NavigateToNextStage; back goes through NavigateToPreviousStage.
		m_portalLeft.cursor = Cursor.Type.MoveLeft;
		m_portalLeft.onMouseClick += (action) => { NavigateToNextStage(leftPortalId, LEFT_TUNNEL); };
		m_portalForward.cursor = Cursor.Type.MoveUp;
		m_portalForward.onMouseClick += (action) => { NavigateToNextStage(forwardPortalId, FORWARD_TUNNEL); };
		m_portalBack.cursor = Cursor.Type.MoveDown;
		m_portalBack.onMouseClick += (action) => { NavigateToPreviousStage(backPortalId, BACK_TUNNEL); };
		m_portalRight.cursor = Cursor.Type.MoveRight;
		m_portalRight.onMouseClick += (action) => { NavigateToNextStage(rightPortalId, RIGHT_TUNNEL); };
	}
		/// <summary>
		/// Leaves the back-button action null instead of installing the base class's previous-stage
		/// navigation, and reinstalls itself when the knowledge panel closes.
		/// </summary>
		public override void SetOnButtonBackAction()
	{
		Debug.Log("SetOnButtonBackAction()");
		IngamePanel.OnBackAction = null;
		KnowledgePieces.OnClose = SetOnButtonBackAction;
	}
	}
