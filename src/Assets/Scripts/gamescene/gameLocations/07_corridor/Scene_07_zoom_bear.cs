/*
 * Bear zoom. Opening the jaw shows the plate and its find zone and sets the mouth-opened flag,
 * which the corridor reads to hide its closed-mouth layer. Finding the plate sets its flag, and
 * the zoom disables itself when a tool named "07_plate" finishes being found.
 */
using UnityEngine;

public class Scene_07_zoom_bear : ZoomSceneRound
{
	public const string GS_BEAR_MOUTH_OPENED = "07_zoom_bear_mouth_opened";
	public const string GS_PLATE_FOUND = "07_zoom_bear_plate_found";

	[SerializeField] private ActiveZone m_zoneOpenJaw;
	[SerializeField] private ActiveZone m_zoneFindPlate;

	[SerializeField] private Sprite m_layerOpenJaw;
	[SerializeField] private Sprite m_layerPlate;

	public override void Awake()
	{
		base.Awake();
		m_zoneFindPlate.Hide();
		m_layerPlate.Hide();
		m_layerOpenJaw.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneOpenJaw, (Task task) =>
		{
			PlaySound("07/07_zoom_bear_open_jaws_x264", false);
			
			m_zoneOpenJaw.Hide();
			m_layerOpenJaw.Show();
			m_layerPlate.Show();
			m_zoneFindPlate.Show();

			if (!task.complete)
			{
				GameState.Set(GS_BEAR_MOUTH_OPENED, true);
			}
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("07_plate#1", m_layerPlate.gameObject, m_zoneFindPlate, (Task task) =>
		{
			if (!task.complete)
			{
				GameState.Set(GS_PLATE_FOUND, true);
			}
		});
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);

		// The task was registered as "07_plate#1", but the check compares the finished tool's name
		// against "07_plate".
		if (tool.name == "07_plate")
		{
			DisableAt(DisablingTime);
		}
	}
}
