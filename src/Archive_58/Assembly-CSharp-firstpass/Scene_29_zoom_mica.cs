/// <summary>
/// Adds the mica journal page when the scene starts and gives its zone a click tip.
/// </summary>
public class Scene_29_zoom_mica : ZoomSceneWide
{
	[UnityEngine.SerializeField]
	private ActiveZone m_zoneTip;

	public override void Start()
	{
		base.Start();
		Screen.AddPageToJournal("chapter_04/29_zoom_mica_note");
		ShowTipOnClick(m_zoneTip, "29_zoom_mica_on_first_visit");
	}
}
