/*
 * Zoom view where applying the 02_dirty_rope tool yields the 01_clean_rope tool. Awake stops the
 * sequence, and Start registers an apply-tool task whose callback hides the zone. Then, depending
 * on task.complete and the inventory, it plays the sequence and grants the rope when it ends,
 * grants the rope at once, or just closes the zoom after ZoomScene.DisablingTime.
 */
using UnityEngine;

public class Scene_01_zoom_water : ZoomSceneWide
{
    [SerializeField]
    private ActiveZone m_zoneApplyDirtyRope;
    [SerializeField]
    private CompositionSequence m_animApplyDirtyRope;

    public override void Awake()
    {
        base.Awake();

        this.m_animApplyDirtyRope.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("02_dirty_rope", this.m_zoneApplyDirtyRope, delegate(Task task)
        {
            this.m_zoneApplyDirtyRope.Hide();
            if (!task.complete)
            {
                this.m_animApplyDirtyRope.onFinish += delegate(CompositionSequence a)
                {
                    ToolFoundScreen.Show(Tools.Add("01_clean_rope"), delegate(ToolFoundScreen tfs)
                    {
                        DisableAt(ZoomScene.DisablingTime);
                    });
                    isNeededVisit = false;
                };
                // isNeededVisit stays true while the sequence plays and is cleared in the onFinish
                // handler above.
                isNeededVisit = true;
                PlayAnimWithSound(m_animApplyDirtyRope, "01/01_zoom_water");
            }
            else if (!Tools.Have("01_clean_rope"))
            {
                ToolFoundScreen.Show(Tools.Add("01_clean_rope"), delegate(ToolFoundScreen tfs)
                {
                    DisableAt(ZoomScene.DisablingTime);
                });
            }
            else
            {
                DisableAt(ZoomScene.DisablingTime);
            }

            

        }, "01_zoom_water_click", false);
    }
}
