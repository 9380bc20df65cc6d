/*
 * Bag zoom with an idle fly that can be shooed away and a scallop to pick up; finding the scallop
 * disables the zoom.
 */
using UnityEngine;

public class Scene_17_zoom_bag : ZoomSceneWide
{
    [SerializeField]
    private ActiveZone m_zoneTouchFly;

    [SerializeField]
    private ActiveZone m_zoneTakeScallop;

    [SerializeField]
    private CompositionSequence m_animationArriveFly;

    [SerializeField]
    private CompositionSequence m_animationFlyAwayFly;

    [SerializeField]
    private CompositionSequence m_animationSitFly;

    [SerializeField]
    private Sprite m_layerScallop;

    public override void Awake()
    {
        base.Awake();

        m_animationArriveFly.StopAndHide();
        m_animationFlyAwayFly.StopAndHide();

        m_zoneTouchFly.cursor = Cursor.Type.HandAnimated;

        // The note is hidden and offset by minus PositionShift.
        m_note.Hide();
        m_note.globalPos -= PositionShift;
    }

    public override void Start()
    {
        base.Start();

        // Fly loop: a click hides the zone and plays the fly-away animation. After a random delay
        // from Randomizer.Byte(5, 15), the arrive animation plays, then the sitting animation
        // resumes and the zone returns. Handlers are assigned with =, so each loop replaces them
        // rather than adding more.
        m_zoneTouchFly.onMouseClick = (MouseResponder clickFly) =>
        {
            m_zoneTouchFly.Hide();

            m_animationSitFly.StopAndHide();

            m_animationFlyAwayFly.onFinish = (CompositionSequence finish) => 
            {
                AddTimer(Randomizer.Byte(5, 15), (endTimer) => 
                {
                    m_animationArriveFly.onFinish = (CompositionSequence finishArriveFly) => 
                    {
                        m_animationSitFly.ShowAndPlay();
                        m_animationArriveFly.StopAndHide();

                        m_zoneTouchFly.Show();
                    };

                    m_animationArriveFly.ShowAndPlay();
                });
            };

            m_animationFlyAwayFly.ShowAndPlay();
        };

        AddFindToolTask("17_scallop", m_layerScallop.gameObject, m_zoneTakeScallop);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Disables the zoom at DisablingTime once the scallop has been found.
        DisableAt(DisablingTime);
    }
}
