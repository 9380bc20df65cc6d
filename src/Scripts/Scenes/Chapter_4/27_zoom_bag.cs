/*
 * Runs a zoomed bag puzzle as a chain of tasks. Opening the bag reveals the reed zone, taking the
 * reed reveals the slug zone, applying slugs reveals the berries zone, applying berries shows the
 * gear set, and taking the gears reveals the papers zone. Awake hides every later zone and layer,
 * and each task callback hides its own zone and shows the next one. Animations play only when
 * task.complete is false; otherwise the end state is set directly. Once the gears are held, the
 * zoom disables itself.
 */
using UnityEngine;

public class Scene_27_zoom_bag : ZoomSceneTall
{
	public const string GS_BAG_OPENED= "27_zoom_bag_bag_opened";

    [SerializeField] private ActiveZone			m_zoneApplyBerries;
    [SerializeField] private ActiveZone			m_zoneApplySlugs;
    [SerializeField] private ActiveZone			m_zoneOpenBag;
    [SerializeField] private ActiveZone			m_zoneTakeGears;
    [SerializeField] private ActiveZone			m_zoneTakeReed;
    [SerializeField] private ActiveZone			m_zoneTurnBerries;
    [SerializeField] private ActiveZone			m_zoneTurnIron;
    [SerializeField] private ActiveZone			m_zoneTurnPapers;

    [SerializeField] private CompositionSequence	m_animBerrys;
    [SerializeField] private CompositionSequence	m_animOpenBag;
    [SerializeField] private CompositionSequence	m_animSlug;

	[SerializeField] private Sprite			m_layerClothes;
	[SerializeField] private GameContainer	m_layerCogwheelSet;
	[SerializeField] private Sprite			m_layerHole;
	[SerializeField] private Sprite			m_layerShoe;
	[SerializeField] private Sprite			m_layerWoodenFlute;

	public override void Awake()
	{
		base.Awake();

		m_zoneApplyBerries.Hide();
		m_zoneApplySlugs.Hide();
		m_zoneTakeGears.Hide();
		m_zoneTakeReed.Hide();
		m_zoneTurnBerries.Hide();
		m_zoneTurnIron.Hide();
		m_zoneTurnPapers.Hide();

		// The open-bag animation is stopped but left visible. The berries animation is hidden and
		// rewound so the slug callback can show it later.
		m_animOpenBag.Stop();
		m_animBerrys.StopAndHide();
        m_animBerrys.Rewind();
        m_animSlug.StopAndHide();

		m_layerCogwheelSet.Hide();
		m_layerHole.Hide();
	}

	public override void Start()
	{
        base.Start();

		AddTriggerTask(
			m_zoneOpenBag, 
			delegate(Task task) {
				m_zoneOpenBag.Hide();
				m_zoneTakeReed.Show();

				// Only a fresh trigger sets the opened flag, blocks input for the animation and
				// shows the tip. The else branch calls Rewind(true) in place of playing.
				if (!task.complete) {

					GameState.Set(GS_BAG_OPENED);
					m_inputBlocker.Show();

					// Input is released in onFinish, so clicks stay blocked until the opening
					// animation and its sound end.
					PlayAnimWithSound(m_animOpenBag, m_sounds["bug_opening"], false).onFinish += delegate(CompositionSequence anim) {
						m_inputBlocker.Hide();
					};

					ShowTip("27_zoom_bag_after_bag_opened");
				} else {
					m_animOpenBag.Rewind(true);
				}
			}, Cursor.Type.HandAnimated
		);

		AddFindToolTask(
			"27_reed", 
			m_layerWoodenFlute.gameObject, 
			m_zoneTakeReed, 
			delegate(Task task) {
				m_zoneApplySlugs.Show();
				// The clothes and shoe layers are destroyed, not hidden, so nothing later in this
				// scene can show them again.
				m_layerClothes.Destroy();
				m_layerShoe.Destroy();

				if (!task.complete) {
					this.Screen.AddPageToJournal("chapter_04/27_zoom_bag_chest_note");
				}
			}
		);

		AddApplyToolTask(
			"32_snails", 
			m_zoneApplySlugs, 
			delegate(Task task) {
				m_zoneApplySlugs.Hide();
				m_zoneApplyBerries.Show();

				if (!task.complete) {

					m_inputBlocker.Show();
					// The berries appear only after the slug animation finishes and hides itself.
					// When the task is already complete, the else branch shows them at once.
					PlayAnimWithSound(m_animSlug, "27/27_zoom_bag_slugs", false).onFinish += delegate(CompositionSequence anim) {
						anim.Hide();
						m_animBerrys.Show();
						m_inputBlocker.Hide();
					};
				} else {
					m_animBerrys.Show();
				}
			}, "27_zoom_bag_on_chest_click"
		);

		AddApplyToolTask("30_berries", m_zoneApplyBerries, delegate(Task task) {
			m_zoneApplyBerries.Hide();
			m_zoneTakeGears.Show();

			if (!task.complete) {
				m_inputBlocker.Show();

				// When the acid animation ends, it is hidden and replaced by the gear set and the
				// hole. The gear set is the target object of the gears find-task below.
				PlayAnimWithSound(m_animBerrys, "27/27_zoom_bag_acid", false).onFinish += delegate(CompositionSequence anim) {
					anim.Hide();

					m_layerCogwheelSet.Show();
					m_layerHole.Show();
					m_inputBlocker.Hide();
					ShowTip("27_zoom_bag_after_acid_applyed");
				};
			} else {
				m_animBerrys.Hide();
				m_layerCogwheelSet.Show();
				m_layerHole.Show();
			}
		}, "27_zoom_bag_on_mucus_click"
		);

		AddFindToolTask(
			"27_gears", 
			m_layerCogwheelSet.gameObject, 
			m_zoneTakeGears, 
			delegate(Task task) {
				m_zoneTurnPapers.Show();
			}
		);
	}

	protected override void FirstVisit(Scene scene) 
	{
		base.FirstVisit(scene);
		this.Screen.AddPageToJournal("chapter_04/27_zoom_bag_note");
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);

		// This runs after every tool found here, so taking the reed does not disable the zoom;
		// only holding 27_gears does.
		if (Tools.Have("27_gears")) {
			DisableAt(DisablingTime);
		}
	}
}
