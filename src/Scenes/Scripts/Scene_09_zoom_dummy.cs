/*
 * Drives the dummy zoom. Applying both the fang and the snake teeth completes a composite task,
 * which opens a cover and reveals zones for paper part 4 and a gem stone. The door opens with an
 * animation the first time and jumps straight to its end state after that. Each find task sets a
 * flag, and the zoom disables once both the paper and the stone are collected.
 */
using UnityEngine;

public class Scene_09_zoom_dummy : ZoomSceneWide
{
    public const string GS_08_PAPER_PART_4_FOUND = "08_paper_part_4_found";

    public const string GS_STONE_FOUND = "09_zoom_dummy_stone_found";

    [SerializeField]
    ActiveZone m_zoneApplyFang;

    [SerializeField]
    ActiveZone m_zoneApplyTeeth;

    [SerializeField]
    ActiveZone m_zoneFindPaper;

    [SerializeField]
    ActiveZone m_zoneFindStone;


    [SerializeField]
    CompositionSequence m_animationApplyFangFirst;

    [SerializeField]
    CompositionSequence m_animationApplyFangSecond;

    [SerializeField]
    CompositionSequence m_animationOpenDoor;

    [SerializeField]
    Sprite m_layerClosedDoor;

    [SerializeField]
    Sprite m_layerPaper;

    [SerializeField]
    Sprite m_layerStone;

    public override void Awake()
    {
        base.Awake();

        m_zoneFindPaper.Hide();
        m_zoneFindStone.Hide();

        m_animationApplyFangFirst.Stop();
        m_animationApplyFangSecond.Stop();

        m_animationOpenDoor.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Both tool slots show the same tip when clicked.
        RegisterTipOnActiveZonesClick("09_zoom_dummy_on_teeth_place_click", m_zoneApplyTeeth);
        RegisterTipOnActiveZonesClick("09_zoom_dummy_on_teeth_place_click", m_zoneApplyFang);

        MakeCompositeTask("09_zoom_dummy_unlock_cover",
            AddApplyToolTask("08_fang", m_zoneApplyFang, delegate (Task task)
            {
                m_zoneApplyFang.Hide();

                // Plays the fang animation with sound only when task.complete is false. When it is
                // true, the animation is rewound to its finished state instead.
                if (!task.complete)
                {
                    PlayAnimWithSound(m_animationApplyFangSecond, "09/09_zoom_01");                    
                }
                else
                {
                    m_animationApplyFangSecond.Rewind(false);
                    m_animationApplyFangSecond.Rewind(true);
                }

                
            }),
            AddApplyToolTask("09_snakes_teeth", m_zoneApplyTeeth, delegate (Task task)
            {

                // Same live-versus-restore split as the fang task, using the first fang animation.
                if (!task.complete)
                {
                    PlayAnimWithSound(m_animationApplyFangFirst, "09/09_zoom_01_1");
                }
                else
                {
                    m_animationApplyFangFirst.Rewind(false);
                    m_animationApplyFangFirst.Rewind(true);
                }
                
                m_zoneApplyTeeth.Hide();
            })
        ).onComplete += delegate (Task a)
        {
            m_zoneFindPaper.Show();
            m_zoneFindStone.Show();
            // The animated branch runs only when SetIfNot reports that the cover flag was newly
            // set. Later runs take the else branch and show the opened door at once.
            if (GameState.SetIfNot("09_zoom_dummy_cover_opened"))
            {
                // Input stays blocked through the 1.5-second delay and the door animation, and the
                // animation's onFinish unblocks it.
                m_inputBlocker.Show();
                AddTimer(1.5f, delegate (Timer t) { 
                    m_layerClosedDoor.Hide();

                    m_animationApplyFangFirst.Hide();
                    m_animationApplyFangSecond.Hide();
                    PlayAnimWithSound(m_animationOpenDoor, "09/09_zoom_01_2").onFinish = delegate (CompositionSequence finish)
                    {
                        m_inputBlocker.Hide();
                    };
                });
            }
            else
            {
                m_layerClosedDoor.Hide();
                m_animationApplyFangFirst.Hide();
                m_animationApplyFangSecond.Hide();
                m_animationOpenDoor.Show();
                m_animationOpenDoor.Rewind(true);
                
            }

        };

        AddFindToolTask("08_paper#4", m_layerPaper.gameObject, m_zoneFindPaper, delegate (Task task)
        {
            if (!task.complete)
            {
                GameState.Set(GS_08_PAPER_PART_4_FOUND);
            }
        });

        AddFindGemTask("01_stone",
            m_layerStone.gameObject,
            m_zoneFindStone,


            delegate (Task action) {
                if (!action.complete) {
                    GameState.Set(GS_STONE_FOUND);
                }
            });
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // Both the paper flag and the stone tool are required, so finding only one of them keeps
        // the zoom open.
        if (GameState.Has(GS_08_PAPER_PART_4_FOUND) && Tools.Have("01_stone"))
        {
            DisableAt(DisablingTime);
        }
    }
}
