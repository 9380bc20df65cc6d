/*
 * Zoom on the chest beside the sleeping bandit. Applying the sign opens the chest and reveals two
 * find zones: the money, and puzzle element 2. Both the sign callback and the element callback
 * branch on task.complete. When the task is not yet complete, the callback plays the animation or
 * sets the flag. When it is already complete, it only restores the visible state.
 */
using UnityEngine;

public class Scene_15_zoom_door : ZoomSceneTall
{
    /// <summary>
    /// Read by the courtyard hint logic to decide whether to point at the door.
    /// </summary>
    public const string GS_MG_ELEMENT_2_FOUND = "15_zoom_door_mg_element_2_found";

    //Зона Примение знак с рисунком на ларец
    [SerializeField]
    ActiveZone m_zoneApplySign;

    //Зона найти деньги в ларце
    [SerializeField]
    ActiveZone m_zoneFindCoins;

    //Эллемент кассты
    [SerializeField] ActiveZone m_zoneFindElement2Mg12;
    //Анимации
    [SerializeField] CompositionSequence m_animChestOpening;
    //Слои
    [SerializeField] Sprite m_layerPuzzlePiece;
    [SerializeField] Sprite m_layerPuzzlePieceShadow;

    //Контейнер с деньгами
    [SerializeField] GameContainer m_containerCoins;
    //Зона спящего бандита
    [SerializeField] ActiveRegion m_regionBandit;

    public override void Awake()
    {
        base.Awake();
        m_zoneFindCoins.Hide();
        m_zoneFindElement2Mg12.Hide();
        m_animChestOpening.Stop();
    }

    public override void Start()
    {
        base.Start();

        PlaySound(m_sounds["snoring"], true);
        ShowTipOnClick(m_regionBandit, "15_zoom_door_on_bandit_click");

        AddApplyToolTask("17_sign_for_box", m_zoneApplySign, (task) =>
        {
            m_zoneApplySign.Hide();

            if (!task.complete)
            {
                PlayAnimWithSound(m_animChestOpening, m_sounds["chest_opening"]).onFinish += (anim) =>
                {
                    m_inputBlocker.Hide();
                };
                // Input stays blocked until the chest opening finishes and its onFinish hides the
                // blocker.
                m_inputBlocker.Show();
                m_zoneFindCoins.Show();
                m_zoneFindElement2Mg12.Show();
            }
            else
            {
                // Path taken when the sign was applied on an earlier visit: the chest is rewound
                // instead of animated.
                m_animChestOpening.Rewind(false);
                m_animChestOpening.Rewind(true);
                m_zoneFindCoins.Show();
                m_zoneFindElement2Mg12.Show();
            }
        }, tipOnZoneApply: "15_zoom_door_on_apply_sign_for_box_zone");

        AddFindToolTask("15_money", m_containerCoins.gameObject, m_zoneFindCoins, null);

        AddFindToolTask("15_element#2", m_zoneFindElement2Mg12, (task) =>
        {
            if (!task.complete)
            {
                // The flag is set only the first time, while the sprites are hidden on every run.
                GameState.Set(GS_MG_ELEMENT_2_FOUND);
            }
            m_layerPuzzlePiece.Hide();
            m_layerPuzzlePieceShadow.Hide();
        });
    }
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
        Screen.AddPageToJournal("chapter_02/15_zoom_door_note");
    }
}
