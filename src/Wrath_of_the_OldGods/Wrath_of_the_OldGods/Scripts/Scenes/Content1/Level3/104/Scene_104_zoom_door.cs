/*
 * Drives a four-step door zoom: chisel, hammer, chisel, then hammer again. Each applied tool hides
 * its zone and shows the next one, so the steps can only happen in that order. Two animations are
 * each split at a fixed time. The chisel plays the first part, and a timer stops it at the split.
 * The matching hammer resumes from the split and uses onFinish to move on. The last hammer closes
 * the zoom once the latch animation ends.
 */
using UnityEngine;

public class Scene_104_zoom_door : ZoomSceneWide
{
	public const string GS_CHISEL_APPLYED_FIRST		= "104_zoom_door_chisel_applyed_first"	;
	public const string GS_CHISEL_APPLYED_SECOND		= "104_zoom_door_chisel_applyed_second"	;
	public const string GS_HAMMER_APPLYED_FIRST		= "104_zoom_door_hammer_applyed_first"	;
	public const string GS_HAMMER_APPLYED_SECOND		= "104_zoom_door_hammer_applyed_second"	;

	[SerializeField] ActiveZone m_zoneApplyChiselFirst	= null;
	[SerializeField] ActiveZone m_zoneApplyChiselSecond	= null;
	[SerializeField] ActiveZone m_zoneApplyHammerFirst	= null;
	[SerializeField] ActiveZone m_zoneApplyHammerSecond	= null;

	[SerializeField] CompositionSequence m_animBeatStone	= null;
	[SerializeField] CompositionSequence m_animRemoveLatch	= null;
	
	/// <summary>
	/// Split points in seconds. With the beat-stone value of 0.50, the chisel plays 0 to 0.50 and
	/// the hammer plays from 0.50 to the end.
	/// </summary>
	const float ANIM_BEAT_STONE_SPLIT_TIME		= 0.50f	;
	const float ANIM_REMOVE_LATCH_SPLIT_TIME	= 0.85f	;

	public override void Awake()
	{
		base.Awake()                       ;
		m_zoneApplyChiselSecond .Hide()    ;
	    m_zoneApplyHammerFirst  .Hide()    ;
	    m_zoneApplyHammerSecond .Hide()    ;
	    m_animBeatStone         .Stop()    ;
        m_animRemoveLatch       .StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("104_chisel", m_zoneApplyChiselFirst, task =>
		{
			m_zoneApplyChiselFirst.Hide();
			m_zoneApplyHammerFirst.Show();

			// This branch runs only for a fresh application. The else branch only rewinds the
			// animation to the split, with no sound, tool drop or state write.
			if (!task.complete)
			{
				// Input stays blocked until the timer stops the animation at the split, so the
				// hammer can't be applied mid-swing.
				m_inputBlocker .Show();
				m_animBeatStone.Play();

				AddTimer( ANIM_BEAT_STONE_SPLIT_TIME, (t) =>
				{
					m_animBeatStone.Stop();
					m_inputBlocker .Hide();
				});

				GenericPanel<InventoryPanel>.instance.DropActiveTool( true, true );
				GameState            .Set           (GS_CHISEL_APPLYED_FIRST);
			}
			else
			{
				m_animBeatStone.Rewind(ANIM_BEAT_STONE_SPLIT_TIME);
			}
		},
		"104_zoom_door_on_chisel_applying_zone_first", true);

		AddApplyToolTask("103_hammer", m_zoneApplyHammerFirst, task =>
		{
			m_zoneApplyHammerFirst.Hide();
			m_zoneApplyChiselSecond.Show();

			if (!task.complete)
			{
				
				m_inputBlocker.Show();
				PlaySound("104/zoom_35_door_stone");

				// The second half runs to the end. onFinish then hides the stone animation and
				// shows the latch animation, ready for the second chisel.
				m_animBeatStone.PlayFrom(ANIM_BEAT_STONE_SPLIT_TIME);
				m_animBeatStone.onFinish += (anim) =>
					{ 
						anim           .Hide();
						m_animRemoveLatch.Show();
						m_inputBlocker .Hide();
					};

				GenericPanel<InventoryPanel>.instance.DropActiveTool( true, true );
				GameState            .Set           (GS_HAMMER_APPLYED_FIRST);
			}
			else
			{
				// In the restored state, the stone animation is skipped entirely and the latch
				// animation is shown at once.
				m_animBeatStone   .Hide();
				m_animRemoveLatch .Show();
			}
		},
		"104_zoom_door_on_hammer_applying_zone", true);

		AddApplyToolTask("104_chisel", m_zoneApplyChiselSecond, task =>
		{
			m_zoneApplyChiselSecond.Hide();
			m_zoneApplyHammerSecond.Show();

			if (!task.complete)
			{
				GameState.Set(GS_CHISEL_APPLYED_SECOND);

				m_animRemoveLatch.Play();
				m_inputBlocker.Show();

				AddTimer(ANIM_REMOVE_LATCH_SPLIT_TIME, (t) =>
					{
						m_animRemoveLatch.Stop();
						m_inputBlocker.Hide();
					});
			}
			else
			{
				m_animRemoveLatch.Rewind( ANIM_REMOVE_LATCH_SPLIT_TIME );
			}
		},
		"104_zoom_door_on_chisel_applying_zone_first");

		AddApplyToolTask("103_hammer", m_zoneApplyHammerSecond, task =>
		{
			// The zoom is disabled before the latch finishes so nothing else can be clicked. It
			// closes through onFinish once the latch animation ends.
			DisableWithoutClosing();
			m_zoneApplyHammerSecond.Hide();

			if (!task.complete)
			{
				GameState.Set(GS_HAMMER_APPLYED_SECOND);

				PlaySound("104/zoom_35_door_lock");
				m_animRemoveLatch.PlayFrom(ANIM_REMOVE_LATCH_SPLIT_TIME);

				m_animRemoveLatch.onFinish += (anim) => Close(m_closeButton);
			}
			else
			{
				// Nothing is left to do in this zoom when it is restored past this step, so it
				// only schedules its disabling.
				DisableAt( ZoomScene.DisablingTime );
				m_animRemoveLatch.Rewind(false);
				m_animRemoveLatch.Rewind(true);
			}
		},
		"104_zoom_door_on_hammer_applying_zone");
	}
}
