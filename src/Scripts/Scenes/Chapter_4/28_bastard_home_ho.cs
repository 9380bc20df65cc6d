/*
 * Dressing scene that returns to 28_bastartd_home; on completion it selects the bush character
 * once the casket note is found.
 */
using UnityEngine;

public class Scene_28_bastartd_home_ho : DressingScene
{
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "28_bastartd_home";

		PlayInternoise(m_sounds["internoise"]);
	}

	public override void OnComplete() 
	{
		if (GameState.Has("29_zoom_casket_note_found")) {
			GameState.Set("dressing_room_current_character", "bush");
		}

		base.OnComplete();
	}
}
