/*
 * A tall zoom where the saw handle is found through a find-tool task on the saw layer; clicking
 * the lock only shows a tip.
 */
using UnityEngine;

public class Scene_22_zoom_enter : ZoomSceneTall 
{
	[SerializeField] private ActiveZone m_zoneFindSawHandle;
	[SerializeField] private ActiveZone m_zoneLock;

	[SerializeField] private Sprite m_layerSaw;

	//--------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
	}

	//--------------------------------------------------------------------------
	public override void Start ()
	{
		base.Start();

		AddFindToolTask("22_handle_saw", m_layerSaw.gameObject, m_zoneFindSawHandle);

		m_zoneLock.onMouseClick += delegate(MouseResponder action) 
		{
			ShowTip("22_zoom_enter_on_lock_click");
		};
	}

	//--------------------------------------------------------------------------
	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		// The zoom disables itself after DisablingTime once its tool has been found.
		DisableAt(DisablingTime);
	}
}
