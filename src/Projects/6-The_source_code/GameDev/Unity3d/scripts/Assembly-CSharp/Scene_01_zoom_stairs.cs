/*
 * Hides the slingshot zone when it is clicked, disables the scene on first completion, and always
 * goes to the prison corridor level.
 */
using UnityEngine;
using MG_Tools;

public class Scene_01_zoom_stairs : ZoomSceneRound
{
	[SerializeField]
	private ActiveZone m_zoneGetSlingshot;

	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(
			m_zoneGetSlingshot,
			task => 
			{
				m_zoneGetSlingshot.Hide();
				if (!task.complete)
				{
					DisableWithoutClosing();
				}
				GoToLevel("02_prison_corridor");
			},
			effectPreference: Cursor.Type.HandAnimated
		);
	}

}
