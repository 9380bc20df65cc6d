/// <summary>
/// Gives its zone a click tip and adds the stonetree page to the journal when the scene starts.
/// </summary>
public class Scene_29_zoom_stonetree : ZoomSceneWide
{
	[UnityEngine.SerializeField]
	private ActiveZone m_zoneTip;

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneTip, "29_zoom_stonetree_on_first_visit");
		Screen.AddPageToJournal("chapter_04/29_zoom_stonetree_note");
	}
}
