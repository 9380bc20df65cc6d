/*
 * Nameplate close-up with two pickups, a cogwheel tool and a gem, combined into one composite
 * task. After each tool-found finish, the scene schedules its own disabling once the composite
 * task is complete. The first visit adds a journal page and sets the table-read flag.
 */
using UnityEngine;

public class Scene_11_zoom_nameplate : ZoomSceneWide
{
	public static string GS_TABLE_READ = "11_zoom_nameplate_table_read";

	[SerializeField]
	private ActiveZone m_zoneFindGear;

	[SerializeField]
	private ActiveZone m_zoneFindGem;

	[SerializeField]
	private ActiveZone m_zoneTableRead;

	[SerializeField]
	private CompositionSequence m_animBoard;

	[SerializeField]
	private Sprite m_layerGear;

	[SerializeField]
	private Sprite m_layerStone;

	private Task m_totalTask;

	public override void Awake()
	{
		base.Awake();
		m_animBoard.Play();
	}

	public override void Start()
	{
		base.Start();
		PlaySound("11/11_zoom_nameplate", true);
		Task task = AddFindToolTask("11_cogwheel_1", m_layerGear.gameObject, m_zoneFindGear);
		Task task2 = AddFindGemTask("11_gem", m_layerStone.gameObject, m_zoneFindGem);
		// The composite task is named by joining the two task names, for example the cogwheel task
		// name followed directly by the gem task name.
		m_totalTask = MakeCompositeTask(task.name + task2.name, task, task2);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		// m_totalTask is assigned in Start, and completes only when both the cogwheel and the gem
		// tasks are complete.
		if (m_totalTask.complete)
		{
			DisableAt(DisablingTime);
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		Screen.AddPageToJournal("chapter_02/11_zoom_nameplate_note");
		GameState.Set("11_zoom_nameplate_table_read", true);
	}
}
