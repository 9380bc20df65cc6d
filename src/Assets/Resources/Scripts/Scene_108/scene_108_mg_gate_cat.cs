/*
 * Cat gate. After the locks are solved, a completion zone lets the player turn the lever. That
 * stores GS_LEVER_TURNED for the floodgate scene and returns there.
 */
using UnityEngine;

//==============================================================================
public class scene_108_mg_gate_cat : scene_108_mg_gate
{
	public const string GS_LEVER_TURNED = "108_mg_floodgate_cat_lever_turned";

	[SerializeField] private ActiveZone m_zoneComplete = null;

	//-----------------------------------------------------------------------
	public override void Start()
	{
		// Hidden before base.Start, which may call OnWin and show the zone for an already solved
		// game.
		m_zoneComplete.Hide();
		base.Start();

		AddTriggerTask(m_zoneComplete, task =>
		{
			m_zoneComplete.Hide();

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
				// On replay the lever animation starts, but the return does not wait for it to
				// finish.
				OpenLever(false);
				ReturnToParentLocation();
			}
		},
		Cursor.Type.HandAnimated);
	}

	//-----------------------------------------------------------------------
	protected override void OnWin(bool rewindAnimation = false)
	{
		base.OnWin(rewindAnimation);

		m_zoneComplete.Show();
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
	}

	//-----------------------------------------------------------------------
	public override void OnComplete()
	{
		// Cleared before base.OnComplete so the scene stays open for the lever step.
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();

		OnWin();
	}
}
