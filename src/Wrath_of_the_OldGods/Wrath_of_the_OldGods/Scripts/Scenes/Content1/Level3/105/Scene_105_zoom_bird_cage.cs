/*
 * Runs the bird-cage zoom. Applying the token plays the door animation once and reveals the lever
 * find zone. Finding the lever is the last action, and OnToolFoundFinish disables the zoom after
 * the tool's found sequence finishes.
 */
using UnityEngine;

public class Scene_105_zoom_bird_cage : ZoomSceneTall
{
	[SerializeField] ActiveZone m_zoneApplyToken  = null;
	[SerializeField] ActiveZone m_zoneFindHandle  = null;

	[SerializeField] CompositionSequence m_animationOpenDoor = null;

	[SerializeField] Sprite  m_layerHandle                 = null;

	public override void Awake()
	{
		base.Awake();
        m_zoneFindHandle.Hide()    ;
	    m_animationOpenDoor.Stop() ;
    }

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("105_token", m_zoneApplyToken, task => 
		{
			m_zoneApplyToken.Hide(); 
			m_zoneFindHandle.Show(); 

			if (!task.complete)
			{
				m_inputBlocker.Show();

				PlayAnimWithSound(m_animationOpenDoor, "105/lok_36_zoom_bird_cage")
					.onFinish += anim =>
					{ 
						m_inputBlocker .Hide();
					};
			}
			else
			{
				m_animationOpenDoor.Rewind();
			}
		},
		"105_zoom_bird_cage_on_token_applying_zone");
	
		// There is no handler here; the disabling happens in OnToolFoundFinish.
		AddFindToolTask(
			"105_lever"			,
			m_layerHandle  .gameObject	,
			m_zoneFindHandle		,
			null							);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);

		DisableAt(ZoomScene.DisablingTime);
	}
}
