/*
 * Runs a minigame of three chained puzzles behind three locks. Play stays off, with the inventory
 * panel shown, until the orange retort is applied; that starts the boil and tube animations and
 * switches to the minigame panel. Winning puzzle 0 or 1 shows the next puzzle, makes it current,
 * replays the moon-and-sun sequence and opens a lock. When puzzle 2's win animation ends, the
 * final sequence plays, the last lock opens and OnComplete follows 1 s later.
 */
using UnityEngine;
using System.Collections.Generic;


public class minigame_12_secret : MinigameScene
{
    [SerializeField] private CompositionSequence m_anim_lockButtom;
    [SerializeField] private CompositionSequence m_anim_lockMiddle;
    [SerializeField] private CompositionSequence m_anim_lockTop;

    [SerializeField] private CompositionSequence m_anim_leftTubeFiling;
    [SerializeField] private CompositionSequence m_anim_leftTubeFlowing;

    [SerializeField] private CompositionSequence m_anim_greenBoil;

    [SerializeField] private CompositionSequence m_anim_moonSunAction;
    [SerializeField] private CompositionSequence m_anim_moonSunFinal;

    [SerializeField] private Sprite m_retortaSprite;

    public mg12_pazle currentPazle;

    [SerializeField] private ActiveZone m_zoneApplyGreenRetorta;
    [SerializeField] private ActiveZone m_zoneStartBlocker;

    /// <summary>
    /// Needs at least three entries, since Start indexes 0 to 2 directly.
    /// </summary>
    [SerializeField] private List<mg12_pazle> m_pazles;

    /// <summary>
    /// OpenLock plays bottom, middle and top for 0, 1 and 2; from 3 on it plays nothing and only
    /// counts.
    /// </summary>
    private int m_currentLock = 0;

    public void OpenLock()
    {
        switch (m_currentLock)
        {
            case 0:
                m_anim_lockButtom.Play();
                break;
            case 1:
                m_anim_lockMiddle.Play();
                break;
            case 2:
                m_anim_lockTop.Play();
                break;
        }
        m_currentLock += 1;
    }

    public override void Awake()
    {
        base.Awake();
        this.m_returnLocationID = "12_alchemy_lab_day";
    }

    public override void Start()
    {
        base.Start();

        readyToPlay = false;

        currentPazle = m_pazles[0];

        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        // Every puzzle is randomised, and those whose index property isn't 0 stay hidden until a
        // win callback shows them.
        foreach (var z in m_pazles)
        {
            z.Randoming();
            if (z.index != 0) z.Hide();
        }

        m_anim_lockButtom.Stop();
        m_anim_lockMiddle.Stop();
        m_anim_lockTop.Stop();

        m_anim_leftTubeFiling.StopAndHide();
        m_anim_leftTubeFlowing.StopAndHide();

        m_anim_greenBoil.StopAndHide();

        m_anim_moonSunAction.Stop();
        m_anim_moonSunFinal.StopAndHide();

        m_retortaSprite.Hide();

        this.m_anim_leftTubeFiling.onFinish = ((CompositionSequence a) =>
        {
            this.m_anim_leftTubeFiling.StopAndHide();
            this.m_anim_leftTubeFlowing.ShowAndPlay();
        });

        // Puzzles 0 and 1 advance on onStartWinAnim, so the next one appears as the win begins;
        // puzzle 2 waits for onEndWinAnim.
        this.m_pazles[0].onStartWinAnim = ((mg12_pazle a) =>
        {
            this.PlaySound(this.m_sounds["update_field"], false);
            this.m_pazles[1].Show();
            this.currentPazle = this.m_pazles[1];
            // Rewinding first lets the shared sequence replay on each win.
            this.m_anim_moonSunAction.Rewind(false);
            this.PlayAnimWithSound(this.m_anim_moonSunAction, this.m_sounds["moon_and_sun"], false);
            this.OpenLock();
        });

        this.m_pazles[1].onStartWinAnim = ((mg12_pazle a) =>
        {
            this.PlaySound(this.m_sounds["update_field"], false);
            this.m_pazles[2].Show();
            this.currentPazle = this.m_pazles[2];
            this.m_anim_moonSunAction.Rewind(false);
            this.PlayAnimWithSound(this.m_anim_moonSunAction, this.m_sounds["moon_and_sun"], false);
            this.OpenLock();
        });

        this.m_pazles[2].onEndWinAnim = ((mg12_pazle a) =>
        {
            this.m_anim_moonSunAction.StopAndHide();
            this.m_anim_moonSunFinal.Rewind(false);
            this.PlayAnimWithSound(m_anim_moonSunFinal, this.m_sounds["moon_and_sun"], false);
            this.OpenLock();
            // Invoke calls the method named OnComplete by name after 1 s.
            this.Invoke("OnComplete", 1f);
        });

        ShowTipOnClick(m_zoneStartBlocker, "12_mg_secret_on_apply_orange_retort_zone");

        AddApplyToolTask("12_orange_retort",
            m_zoneApplyGreenRetorta,
            delegate(Task task)
            {
                this.m_zoneStartBlocker.Hide();
                m_zoneApplyGreenRetorta.Hide();

                this.m_anim_greenBoil.ShowAndPlay();
                this.m_retortaSprite.Show();
                this.m_retortaSprite.ignoreMouse = true;

                this.m_anim_leftTubeFiling.ShowAndPlay();

                GenericPanel<MinigamePanel>.Show();
                GenericPanel<InventoryPanel>.Hide();
                readyToPlay = true;
            }, "12_mg_secret_on_apply_orange_retort_zone");
    }
}
