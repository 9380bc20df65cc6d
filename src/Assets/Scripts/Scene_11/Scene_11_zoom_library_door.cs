/*
 * Library door close-up holding the alchemist sign as a find-tool pickup and a zoom link to the
 * hole, whose scene is flagged as needing a visit on the first visit here.
 */
using UnityEngine;

public class Scene_11_zoom_library_door : ZoomSceneTall
{
	[SerializeField]
	private ActiveZone m_zoneFindSign;

	[SerializeField]
	private ActiveZone m_zoneZoomHole;

	[SerializeField]
	private Sprite m_layerSign;

	public override void Awake()
	{
		base.Awake();
		CreateZoomLink(m_zoneZoomHole, "11_zoom_hole");
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("11_alchemist_sign", m_layerSign.gameObject, m_zoneFindSign);
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		SetNeedToVisitScene("11_zoom_hole");
	}
}
