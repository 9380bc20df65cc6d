/*
 * Runs the shaft zoom. Applying the shaft tool dresses the bobbin and reveals the rotate trigger.
 * Rotating chains four animations. A gem find task runs alongside. The zoom disables only when
 * both the rotation is done and the gem is held. Each side checks the other: the rotate handler
 * checks Tools.Have, and the gem handler checks GS_SHAFT_ROTATE. This way, whichever finishes
 * second triggers the disabling.
 */
using UnityEngine;
using System;

public class Scene_104_zoom_shaft : ZoomSceneTall
{
	public const string GS_SHAFT_ROTATE = "104_zoom_shaft_shaft_rotate" ;

	[SerializeField] ActiveZone m_zoneApplyShaft	= null;
	[SerializeField] ActiveZone m_zoneFindGem		= null;
	[SerializeField] ActiveZone m_zoneTriggerRotate = null;

	[SerializeField] CompositionSequence m_animClingARope	= null;
	[SerializeField] CompositionSequence m_animDressBobbin	= null;
    [SerializeField] CompositionSequence m_animFirstHank	= null;
    [SerializeField] CompositionSequence m_animSecondHank	= null;
    [SerializeField] CompositionSequence m_animThirdHank	= null;

    [SerializeField] Sprite m_layerStone;

	public override void Awake()
	{
		base.Awake();
		m_animDressBobbin.Stop()       ;
        m_animClingARope.StopAndHide() ;
	    m_animFirstHank .StopAndHide() ;
	    m_animSecondHank.StopAndHide() ;
	    m_animThirdHank .StopAndHide() ;

        m_zoneTriggerRotate.Hide();
	}

	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("103_shaft", m_zoneApplyShaft, task =>
		{
			m_zoneApplyShaft  .Hide();
            // The rotate trigger stays hidden from Awake until the shaft is applied.
            m_zoneTriggerRotate.Show();

			if (!task.complete)
			{
				m_inputBlocker .Show();

				// Input is blocked for the whole bobbin animation and released in onFinish,
				// together with the follow-up tip.
				PlayAnimWithSound(m_animDressBobbin, "104/zoom_35_shaft_put_on_bobbin")
					.onFinish += anim =>
						{ 
							ShowTip("104_zoom_shafle_after_shafle_applying");
							m_inputBlocker .Hide();
						};

			}
			else
			{
				m_animDressBobbin.Rewind();
			}
		},
		"104_zoom_shafle_on_shafle_applying_zone");


		AddTriggerTask(m_zoneTriggerRotate, task => 
		{
			m_zoneTriggerRotate.Hide();

			if (!task.complete)
			{
				GameState.Set(GS_SHAFT_ROTATE);
				
				m_animDressBobbin.Hide();

				PlaySound("104/zoom_35_shaft_put_on_rope"		);
				m_animClingARope .ShowAndPlay()					;
				// Each onFinish hides the finished animation and starts the next one with its
				// sound. The order is rope, then the first, second and third hank, and the third
				// hank stays visible.
				m_animClingARope .onFinish += finish =>
				{
					m_animClingARope .Hide()					;
					m_animFirstHank  .ShowAndPlay()	;
					PlaySound("104/zoom_35_shaft_first_hank"	);

					m_animFirstHank  .onFinish += f =>
					{
						m_animFirstHank  .Hide()							;
						m_animSecondHank .ShowAndPlay()	;
						PlaySound("104/zoom_35_shaft_second_hank");

						m_animSecondHank .onFinish += f1 =>
						{
							m_animSecondHank .Hide()							;
							m_animThirdHank  .ShowAndPlay()	;
							PlaySound("104/zoom_35_shaft_third_hank");
						};                              
					};                                  
				};

				// This covers the case where the gem was found before the rotation.
				if (Tools.Have("104_gem"))
				{
					DisableAt(ZoomScene.DisablingTime);
				}
			}
			else
			{
				m_animDressBobbin		.Hide();
                // The restored state shows only the third hank, the last animation of the chain,
                // and skips the earlier ones.
                m_animThirdHank			.Show();
                m_animThirdHank			.Rewind();

				if (Tools.Have("104_gem"))
				{
					DisableAt(ZoomScene.DisablingTime);
				}
			}
		},
		Cursor.Type.HandAnimated);

		AddFindGemTask("104_gem", m_layerStone.gameObject, m_zoneFindGem, task =>
		{
			// This covers the case where the rotation happened before the gem was found.
			if (GameState.Has(GS_SHAFT_ROTATE))
			{
				DisableAt(ZoomScene.DisablingTime);
			}
		});
	}	
}
