/*
 * Zoom view with a chained find sequence. Awake hides the map zone, and only the kettle task's
 * callback shows it, so 23_astropart#3 can be found only after the kettle. When the found screen
 * for a tool named 23_astropart finishes, the scene calls DisableAt.
 */
using UnityEngine;

public class Scene_24_book_desk : ZoomSceneWide 
{
	#region Fields
	[SerializeField]
	private ActiveZone m_zoneFindKattle;
	[SerializeField]
	private ActiveZone m_zoneFindMap;
	[SerializeField]
	private Sprite m_layerPaper;
	[SerializeField]
	private Sprite m_layerTeapot;
	#endregion
	
	#region Methods
	public override void Awake()
	{
		base.Awake();
		this.m_zoneFindMap.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		base.AddFindToolTask("24_kettle", this.m_layerTeapot.gameObject, this.m_zoneFindKattle, delegate(Task task)
		{
			this.m_zoneFindMap.Show();
		});
		base.AddFindToolTask("23_astropart#3", this.m_layerPaper.gameObject, this.m_zoneFindMap, delegate(Task task)
		{
			this.PlaySound(this.m_sounds["find_map"], false);
		});
	}
	
	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		if (tool.name == "23_astropart")
		{
			base.DisableAt(DisablingTime);
		}
	}
	#endregion
}
