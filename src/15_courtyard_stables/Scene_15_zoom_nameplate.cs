/*
 * Zoom on the nameplate. Applying the wrench plays an animation and reveals the element and gem
 * zones. Their two find tasks are combined into a composite task; when it completes, the zoom is
 * disabled without closing. After a tool-found screen ends, the zoom is also disabled at
 * DisablingTime if the composite task is complete.
 */
using UnityEngine;

public class Scene_15_zoom_nameplate : ZoomSceneWide
{
    public const string GS_MG_ELEMENT_FOUND = "15_zoom_nameplate_mg_element_found";

    // Зона аплая ключа
    [SerializeField] ActiveZone m_zoneApplyWrench;

    //Зона ЗМИ
    [SerializeField] ActiveZone m_zoneFindGem;
    // Зона МГ
    [SerializeField] ActiveZone m_zoneTakeElement;

    [SerializeField] CompositionSequence m_animationApplyWrench;
    [SerializeField] Sprite m_layerElement;
    [SerializeField] Sprite m_layerStone;

    private Task m_totalTask;

    public override void Awake()
    {
        base.Awake();
        m_animationApplyWrench.Stop();
        m_zoneTakeElement.Hide();

        m_zoneFindGem.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask(
            "16_wrench",
            m_zoneApplyWrench,
            (task) =>
            {
                m_zoneApplyWrench.Hide();
                m_zoneTakeElement.Show();
                m_zoneFindGem.Show();

                // On the first application the animation plays with input blocked; on a restore
                // the sequence is only rewound.
                if (!task.complete)
                {
                    PlayAnimWithSound(m_animationApplyWrench, "15/15_zoom_nameplate").onFinish += (finish) =>
                    {
                        m_inputBlocker.Hide();
                    };

                    m_inputBlocker.Show();
                }
                else
                {
                    m_animationApplyWrench.Rewind(false);
                    m_animationApplyWrench.Rewind(true);
                }
            },
            "15_zoom_nameplate_on_apply_wrench_zone");

        var task_1 = AddFindToolTask("15_element#1", m_layerElement.gameObject, m_zoneTakeElement,
            (task) => {
                if (!task.complete)
                {
                    // Read by the courtyard's ValidateLayers, which hides the tool sprite, and by
                    // its hint logic.
                    GameState.Set(GS_MG_ELEMENT_FOUND);
                }
            });

        var task_2 = AddFindGemTask("15_stone", m_layerStone.gameObject, m_zoneFindGem, null);

        // The composite task's name is the two task names joined together.
        m_totalTask = MakeCompositeTask(task_1.name + task_2.name, task_1, task_2);
        m_totalTask.onComplete += (task) => {DisableWithoutClosing();};
    }
    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // Unity's overloaded != reports a destroyed scene as null, so the check on m_totalTask is
        // skipped if the zoom is gone by the time the tool screen finishes.
        if (this != null && m_totalTask.complete)
        {
            DisableAt(DisablingTime);
        }
    }
}
