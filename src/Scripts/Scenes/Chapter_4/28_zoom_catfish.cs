/*
 * Catfish zoom. Applying the spear drops the active tool, plays the spear animation and reveals
 * the skull zone; taking the skull disables the zoom.
 */
using UnityEngine;

public class Scene_28_zoom_catfish : ZoomSceneRound
{
	[SerializeField] private ActiveZone		m_zoneApplySpaer;
	[SerializeField] private ActiveZone		m_zoneTakeSomSkull;

	[SerializeField] private Sprite			m_layerCatfish;

	[SerializeField] private CompositionSequence m_animationApplySpear;

	public override void Awake() 
	{
		base.Awake();

		m_animationApplySpear.Stop();
		m_zoneTakeSomSkull.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask(
			"29_spear", 
			m_zoneApplySpaer, 
			delegate(Task task) {
				m_zoneApplySpaer.Hide();
				m_zoneTakeSomSkull.Show();

				if (!task.complete) {
					// DropActiveTool runs only on a fresh apply, never when the task is restored.
					InventoryPanel.instance.DropActiveTool(true, true);

					m_inputBlocker.Show();
					PlayAnimWithSound(m_animationApplySpear, m_sounds["apply_spear"], false).onFinish += delegate(CompositionSequence finish) {
						m_inputBlocker.Hide();
					};
				} else {
					m_animationApplySpear.Rewind();
					m_animationApplySpear.Rewind(true);
				}
			}, "28_zoom_catfish_on_catfish_head_click", true
		);

		AddFindToolTask("28_som_skull", m_layerCatfish.gameObject, m_zoneTakeSomSkull);
	}

    /// <summary>
    /// Any tool found here disables the zoom; the skull is its only find task.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		DisableAt(DisablingTime);
	}
}
