/*
 * Ladder zoom. Clicking the lichen plays its animation, grants the moss tool and reveals the
 * dust-reed zone. Applying the dust reed plays the mushrooms animation, sets GS_LADDER_DOWN and
 * disables the zoom. The house scene reacts to the dust reed being used, not to this flag.
 */
using UnityEngine;

public class Scene_28_zoom_ladder : ZoomSceneTall
{
	public const string GS_LADDER_DOWN = "28_ladder_down";

	[SerializeField] private ActiveZone			m_zoneApplyDustReed;
	[SerializeField] private ActiveZone			m_zoneTakeMoss;

	[SerializeField] private CompositionSequence	m_animLichen;
	[SerializeField] private CompositionSequence	m_animMushrooms;

	[SerializeField] private Sprite 			m_layerLadderOn;
	[SerializeField] private Sprite				m_layerLadderOnShadow;

	public override void Awake()
	{
		base.Awake();

		m_layerLadderOn.Hide();
		m_layerLadderOnShadow.Hide();

		m_animLichen.Play();
		m_animLichen.Stop();
		m_animMushrooms.Stop();

		m_zoneApplyDustReed.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(
			m_zoneTakeMoss, 
			delegate(Task task) {
				m_zoneApplyDustReed.Show();
				m_zoneTakeMoss.Hide();

				if (!task.complete) {
					// isNeededVisit stays true while the lichen animation runs and until the moss
					// is actually added.
					isNeededVisit = true;
					PlayAnimWithSound(m_animLichen, m_sounds["lichen"], false).onFinish += delegate(CompositionSequence action) {
						TryToAddMossTool();
					};
				} else {
					m_animLichen.Rewind(true);
					TryToAddMossTool();
				}
			}, Cursor.Type.HandAnimated
		);

		AddApplyToolTask(
			"28_dust_reed", 
			m_zoneApplyDustReed, 
			delegate(Task task) {
				m_zoneApplyDustReed.Hide();

				if (!task.complete) {
					PlayAnimWithSound(m_animMushrooms, m_sounds["mushrooms"], false).onFinish += delegate(CompositionSequence action) {
						GameState.Set(GS_LADDER_DOWN);
	                    Disable();
					};
				} else {
					// When restoring, the lowered ladder layers are shown in place of the mushroom
					// animation.
					m_animMushrooms.StopAndHide();
					m_layerLadderOn.Show();
					m_layerLadderOnShadow.Show();
				}
			}, "28_zoom_ladder_on_mushrooms_click", false
		);
	}

	/// <summary>
	/// Adds the moss only if it is not already held, so the restore path cannot add it twice.
	/// isNeededVisit is cleared only when the moss is added.
	/// </summary>
	void TryToAddMossTool()
	{
		if (!Tools.Have("28_moss")) {
			ToolFoundScreen.Show(Tools.Add("28_moss"));
			isNeededVisit = false;
		}
	}

	protected override void FirstVisit(Scene scene)
    {
		base.FirstVisit(scene);
		ShowTip("28_zoom_ladder_first_visit");
	}
}
