/*
 * Handles the flowerbed zoom. Applying the hoe plays the soil animation and reveals the astro
 * valve zone, and clicking the leaf gives the leaf tool. Once both the leaf and valve tasks are
 * done, the zoom disables itself. Completion is checked on start and whenever the zoom returns to
 * the top.
 */
using UnityEngine;

public class Scene_22_zoom_flowerbed : ZoomSceneWide 
{
	[SerializeField] private ActiveZone m_zoneApplyTool;
	[SerializeField] private ActiveZone m_zoneFindLeaf;
	[SerializeField] private ActiveZone m_zoneFindValve;

	[SerializeField] private CompositionSequence m_animationAnt;
	[SerializeField] private CompositionSequence m_animationApplyStick;
	[SerializeField] private CompositionSequence m_animationFindLeaf;
	[SerializeField] private CompositionSequence m_animationFly;
	[SerializeField] private CompositionSequence m_animationLeafIdle;

	[SerializeField] private Sprite m_layerVentilMerge;

	private Task m_toolsFoundCompositeTask;

	//--------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// The valve zone stays hidden until the hoe task shows it.
		m_zoneFindValve.Hide();

		m_animationApplyStick.Stop();
		m_animationFindLeaf.StopAndHide();
	}

	//--------------------------------------------------------------------------
	public override void Start ()
	{
		base.Start();

		PlayRandomAnimation(2, 10, new [] {m_animationAnt, m_animationFly});

		AddApplyToolTask("20_hoe", m_zoneApplyTool, delegate(Task task) 
		{
			m_zoneApplyTool.Hide();
			m_zoneFindValve.Show();

			// A fresh apply blocks input until the stick animation ends; a restored task just
			// destroys the animation.
			if(!task.complete)
			{
				m_inputBlocker.Show();

				var anim = PlayAnimWithSound(m_animationApplyStick, "22/22_zoom_flowerbed_soil");
				anim.onFinish += delegate(CompositionSequence finish) 
				{
					m_inputBlocker.Hide();
					UnityEngine.Object.Destroy(m_animationApplyStick.gameObject);
				};
			} else
				UnityEngine.Object.Destroy(m_animationApplyStick.gameObject);
		}, "22_zoom_flowerbed_on_ground_click");

		Task taskLeaf = AddTriggerTask(m_zoneFindLeaf, delegate(Task task) 
		{
			m_zoneFindLeaf.Hide();
			
			UnityEngine.Object.Destroy(m_animationLeafIdle.gameObject);

			if(!task.complete)
			{
				// Marked as needing a visit while the leaf animation plays, and cleared when
				// TryToAddLeafTool adds the leaf.
				isNeededVisit = true;

				var anim = PlayAnimWithSound(m_animationFindLeaf, "22/22_zoom_flowerbed_leaf");
				anim.onFinish += delegate(CompositionSequence finish) 
				{
					TryToAddLeafTool();
				};
			}else
			{
				TryToAddLeafTool();
			}
		},  Cursor.Type.HandAnimated);

		Task taskTool = AddFindToolTask("22_astro_valve", m_layerVentilMerge.gameObject, m_zoneFindValve);

		// Composite of the leaf and valve tasks, named by joining their names. CheckZoomComplete
		// disables the zoom once it is complete.
		m_toolsFoundCompositeTask = MakeCompositeTask(taskLeaf.name + taskTool.name, new [] {taskLeaf, taskTool});

		CheckZoomComplete();
	}

	//--------------------------------------------------------------------------
	private void TryToAddLeafTool()
	{
		m_animationFindLeaf.Destroy();

		// Skips the add when the leaf is already held, so restoring the task never gives a second
		// leaf.
		if(!Tools.Have("22_leaf"))
		{
			ToolFoundScreen.Show(Tools.Add("22_leaf"));
			
			isNeededVisit = false;
		}
	}

	//--------------------------------------------------------------------------
	public override void OnBecameTop()
	{
		base.OnBecameTop();
		CheckZoomComplete();
	}

	//--------------------------------------------------------------------------
	private void CheckZoomComplete()
	{
		if(m_toolsFoundCompositeTask.complete) 
		{
			DisableAt(DisablingTime);
		}
	}
}
