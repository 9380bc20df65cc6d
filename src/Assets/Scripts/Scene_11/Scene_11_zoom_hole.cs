/// <summary>
/// Round close-up that closes itself 20.5 seconds after Awake, plays one of two shadow sounds
/// chosen at random, and on first visit clears the need-visit mark, shows a tip and adds a journal
/// page.
/// </summary>
public class Scene_11_zoom_hole : ZoomSceneRound
{
	public override void Awake()
	{
		base.Awake();
		AddTimer(20.5f, delegate
		{
			Close(m_closeZone);
		});
	}

	public override void Start()
	{
		base.Start();
		if (Randomizer.Bool())
		{
			PlaySound("11/11_zoom_hole_shadow_1");
		}
		else
		{
			PlaySound("11/11_zoom_hole_shadow_2");
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		isNeededVisit = false;
		ShowTip("11_zoom_hole_on_first_visit");
		Screen.AddPageToJournal("chapter_02/11_zoom_hole_note");
	}
}
