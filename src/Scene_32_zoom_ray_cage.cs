/*
 * Shows the raven cage close-up with looping ambient sound, randomly repeating raven and straw
 * animations, a click zone that gives a tip and a journal page, and a gem to find.
 */
using UnityEngine;

public class Scene_32_zoom_ray_cage : ZoomSceneTall
{
    public const string GS_PASS_SHOWED = "32_zoom_ray_cage_pass_showed";


    [SerializeField]
    private ActiveZone m_zoneClick;

    [SerializeField]
    private ActiveZone m_zoneFindGem;

    [SerializeField]
    private CompositionSequence m_animationRaven;

    [SerializeField]
    private CompositionSequence m_animationStraw;

    [SerializeField]
    private Sprite m_layerStone;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneClick, "32_zoom_ray_cage_on_click");
        // This handler is added alongside the tip, so each click also adds the singing note page.
        m_zoneClick.onMouseClick += (resp) =>
        {
            Screen.AddPageToJournal("chapter_04/32_zoom_ray_cage_sing_note");
        };
    }

    public override void Start()
    {
        base.Start();

        PlaySound(m_sounds["idle"], true);
        PlayRandomAnimation(m_animationRaven, m_sounds["raven"], 0, 10, 3);
        PlayRandomAnimation(m_animationStraw, m_sounds["straw"], 0, 10, 3);

        // Set on every start, marking that this zoom has been shown.
        GameState.Set(GS_PASS_SHOWED, true);

        AddFindGemTask("32_gem", m_layerStone.gameObject, m_zoneFindGem, null);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        // Clears the need-to-visit mark that the kinder jail sets on its own first visit.
        isNeededVisit = false;
        Screen.AddPageToJournal("chapter_04/32_zoom_ray_cage_note");
    }
}
