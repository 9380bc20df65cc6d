/*
 * Runs the floodgate zoom: it plays its water loop, adds a journal page and shows tips on two
 * zones. The picture can be taken once, which adds a note page and sets GS_PICKED_PICTURE; the
 * catacombs view reads that flag to hide its paper layer. Holding 04_hand also marks the nishe
 * zoom for a visit.
 */
using UnityEngine;

public class Scene_04_zoom_flootgate : ZoomSceneWide {
	
	[SerializeField]
	private ActiveZone m_zoneGetPicture;
	
	[SerializeField]
	private ActiveZone m_zoneTip;
	
	[SerializeField]
	private ActiveZone m_zoneTipOnSign;
	
	[SerializeField]
	private Sprite m_layerMessage;

	public const string GS_PICKED_PICTURE = "04_zoom_flootage_pictre_picked";
	
	public override void Awake() {
		base.Awake();
		m_note.Hide();
		m_note.globalPos -= PositionShift;
	}

	public override void Start() {
		base.Start();
		PlaySound("04/04_zoom_flootgate_water_fon_x264", true);
		Screen.AddPageToJournal("chapter_01/04_catacombs_note");
		ShowTipOnClick(m_zoneTip, "04_on_gateway_click");
		ShowTipOnClick(m_zoneTipOnSign, "04_zoom_flootgate_tip_on_sign");
		AddTriggerTask(m_zoneGetPicture, (task) => {
			if (!task.complete) {				
				Screen.AddPageToJournal("chapter_01/04_flootgate_note");
				m_note.Show();
				m_noteWasVisible = true;
				GameState.Set(GS_PICKED_PICTURE);				
			}
			m_layerMessage.Hide();
			m_zoneGetPicture.Hide();
			if (Tools.Have("04_hand")) {
				SetNeedToVisitScene("04_zoom_nishe");
			}
		}, Cursor.Type.HandAnimated);		
	}
}
