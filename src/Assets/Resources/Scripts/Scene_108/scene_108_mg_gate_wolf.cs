/*
 * Wolf gate. After the locks are solved, the player applies either lever tool to a zone, which
 * reveals the lever and a handle zone. Turning the handle stores GS_LEVER_TURNED for the floodgate
 * scene and returns there.
 */
using UnityEngine;

//==============================================================================
public class scene_108_mg_gate_wolf : scene_108_mg_gate
{
	public const string GS_LEVER_TURNED = "108_mg_floodgate_wolf_lever_turned";

	[SerializeField] private ActiveZone m_zoneApplyLever = null;
	[SerializeField] private ActiveZone m_zoneTurnHandle = null;

	//-----------------------------------------------------------------------
	public override void Start()
	{
		m_zoneApplyLever.Hide();
		// Hidden before base.Start, whose OnWin can show the apply zone for an already solved
		// game.
		m_zoneTurnHandle.Hide();

		Lever.Hide();

		base.Start();

		m_zoneApplyLever.onMouseClick += resp =>
		{
			// Wrong-tool and no-tool feedback comes from this handler, because AddApplyLeverTask
			// clears each task's onWrongTool.
			if (GenericPanel<InventoryPanel>.instance.activeTool != null)
			{
				if ((GenericPanel<InventoryPanel>.instance.activeTool.name != "105_lever") &&
					(GenericPanel<InventoryPanel>.instance.activeTool.name != "107_lever"))
				{
					ShowRandomTip("wrong_tool_1", "wrong_tool_2", "wrong_tool_3");
				}
			}
			else
			{
				ShowTip("18_zoom_lever_on_apply_lever_zone");
			}
		};

		// Two tasks share one zone, so either lever tool is accepted.
		AddApplyLeverTask("105_lever");
		AddApplyLeverTask("107_lever");


		AddTriggerTask(m_zoneTurnHandle, task =>
		{
			if (task.complete == false)
			{
				GameState.Set(GS_LEVER_TURNED);
				OpenLever(false)
					.onFinish += anim =>
					{
						ReturnToParentLocation();
					};
			}
			else
			{
				// On replay the lever is rewound in place before returning.
				OpenLever(true);
				ReturnToParentLocation();
			}
		},
		Cursor.Type.HandAnimated);
	}

	//-----------------------------------------------------------------------
	private void AddApplyLeverTask(string toolName)
	{
		var task = AddApplyToolTask(toolName, m_zoneApplyLever, _task =>
		{
			m_zoneApplyLever.Hide();
			Lever.Show();
			m_zoneTurnHandle.Show();
		});

		task.onWrongTool = null;
	}

	//-----------------------------------------------------------------------
	protected override void OnWin(bool rewindAnimation = false)
	{
		base.OnWin(rewindAnimation);

		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		m_zoneApplyLever.Show();
	}

	//-----------------------------------------------------------------------
	public override void OnComplete()
	{
		// Keeps base.OnComplete from leaving the scene so the lever step can follow.
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();

		OnWin();
	}
}
