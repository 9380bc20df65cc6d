/*
 * Runs a swap puzzle. Each item's authored position is recorded as its target (SetWinPos) before
 * Mix shuffles the positions, so that order is required. Play stays locked until the chainlet is
 * applied and two other tools have been used; then StartGamae wires click-to-swap handlers. Each
 * frame, IsWinPair checks the configured item pairs, sets each item's IsPos and plays or reverses
 * the beetle-leg and chain animations. Once every item is in place, the win path runs one time.
 * Skipping glides all items to their targets and then completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_10_mg_spider : MinigameScene
{
    [SerializeField] private ActiveZone m_zoneApplyChainlet;
    [SerializeField] private Sprite[] m_items;
    [SerializeField] private ActiveZone m_zone;
    /// <summary>
    /// Both leg arrays are indexed by item index (WinningPair.a and b), in step with m_items.
    /// </summary>
    [SerializeField] private CompositionSequence[] m_beetleLegAction_1;
    [SerializeField] private CompositionSequence[] m_beetleLegAction_2;
    [SerializeField] private CompositionSequence m_blueChainFinallyGlow20;
    [SerializeField] private CompositionSequence m_greenChainFinallyGlow19;
    [SerializeField] private CompositionSequence m_redChainFinallyGlow17;
    [SerializeField] private CompositionSequence m_yellowChainFinallyGlow18;
    [SerializeField] private GameContainer m_chain_orange;
    [SerializeField] private GameContainer m_chain_gren;
    [SerializeField] private GameContainer m_chain_red;
    [SerializeField] private Sprite[] m_chain_part_orange;
    [SerializeField] private Sprite[] m_chain_part_blue;
    [SerializeField] private Sprite[] m_chain_part_gren;
    [SerializeField] private Sprite[] m_chain_part_red;

    /// <summary>
    /// Scratch position shared by Mix and the swap handler.
    /// </summary>
    private Vector2 old_pos;
    /// <summary>
    /// The currently selected item, or null when none is selected.
    /// </summary>
    private Sprite curent;

    /// <summary>
    /// Each entry holds two indices into m_items. Its position in the list picks the chain colour
    /// in ShowChainWinPair (0 red, 1 orange, 2 green, 3 blue).
    /// </summary>
    [SerializeField] private List<WinningPair> m_winPair;

    /// <summary>
    /// Keeps DoUpdate from starting the win path more than once.
    /// </summary>
    private bool m_showingVictoryAnim = false;

    public override void Awake()
    {
        base.Awake();
        // Every pair starts unmatched, so the first match plays its leg and chain animations.
        foreach (var item in m_winPair)
        {
            item.flag = false;
        }

        foreach (var item in m_items)
        {
            item.GetComponent<mg_10_item>().StopAnimation();
        }

        foreach (var item in m_beetleLegAction_1)
        {
            item.Stop();
        }

        foreach (var item in m_beetleLegAction_2)
        {
            item.StopAndHide();
        }

        m_blueChainFinallyGlow20.StopAndHide();
        m_greenChainFinallyGlow19.StopAndHide();
        m_redChainFinallyGlow17.StopAndHide();
        m_yellowChainFinallyGlow18.StopAndHide();

        HideChain(m_chain_part_orange);
        HideChain(m_chain_part_gren);
        HideChain(m_chain_part_red);
        HideChain(m_chain_part_blue);

        m_chain_orange.Hide();
        m_chain_gren.Hide();
        m_chain_red.Hide();

        m_returnLocationID = "10_order_den";
    }

    public override void Start()
    {
        base.Start();

        GameState.SetIfNot(name + "realy_first_visit", true);

        SetWinPos();
        Mix();
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        // Stays false until the chainlet task finds both other tools used.
        readyToPlay = false;

        AddApplyToolTask("10_chainlet", m_zoneApplyChainlet, delegate (Task task) {
            m_zoneApplyChainlet.Hide();
            m_chain_orange.Show();
            m_chain_gren.Show();
            m_chain_red.Show();
            // Both tools must already be used. Otherwise the blocker covers the scene and a click
            // on it shows the missing-password tip.
            if (Tools.AlreadyBeenUsed("10_mini_crowbar") && Tools.AlreadyBeenUsed("10_buttery_sponge"))
            {
                ShowChain(m_chain_part_orange);
                ShowChain(m_chain_part_gren);
                ShowChain(m_chain_part_red);
                ShowChain(m_chain_part_blue);

                GenericPanel<MinigamePanel>.Show();
                GenericPanel<InventoryPanel>.Hide();

                readyToPlay = true;

                StartGamae();
            }
            else
            {
                m_inputBlocker.Show();
                ShowTipOnClick(m_inputBlocker, new string[] { "10_mg_spider_if_no_have_password" });
            }


        }, "10_mg_spider_on_apply_chainlet_zone");
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        IsWinPair();
        // IsWinPair runs first, so IsWin sees IsPos values from this frame.
        if (!m_showingVictoryAnim && IsWin())
        {
            m_showingVictoryAnim = true;

            WinAnimation(true);
        }
    }

    /// <summary>
    /// Click logic: the first click selects an item and loops its click animation. A click on a
    /// different item swaps the two positions over 1s and clears the selection. A click on the
    /// selected item deselects it.
    /// </summary>
    private void StartGamae()
    {

        foreach (var item in m_items)
        {
            item.onMouseClick += (MouseResponder m) =>
            {
                this.PlaySound(m_sounds["select_item"]);

                Sprite sprite_item = m as Sprite;
                if (curent == null)
                {
                    curent = sprite_item;
                    sprite_item.GetComponent<mg_10_item>().PlayAnimationClic();
                }
                else if (curent != sprite_item)
                {
                    // The selected item's position is saved before its MoveTo, so the other item
                    // still gets the original spot.
                    old_pos = curent.pos;

                    PlaySound(m_sounds["exchange"]);

                    curent.MoveTo(sprite_item.pos, 1f);
                    sprite_item.MoveTo(old_pos, 1f);

                    m_inputBlocker.Show();
                    // The block lasts 1.1s, slightly longer than the 1s move, so no click lands
                    // while the items are travelling.
                    AddTimer(1.1f, t => { m_inputBlocker.Hide(); });

                    // Only the selected item's click animation is stopped; the second item never
                    // started one.
                    curent.GetComponent<mg_10_item>().StopAnimationClic();

                    curent = null;
                }


                else
                {
                    sprite_item.GetComponent<mg_10_item>().StopAnimationClic();
                    curent = null;
                }
            };
        }

        m_zone.onMouseClick += (MouseResponder m) => { curent = null; };
    }

    /// <summary>
    /// Must run before Mix, because it records the authored layout as each item's target.
    /// </summary>
    private void SetWinPos()
    {
        foreach (var item in m_items)
        {
            mg_10_item mg_item = item.GetComponent<mg_10_item>();
            mg_item.WinPos = item.pos;
        }
    }

    [Serializable]
    private class WinningPair
    {
        public int a;
        public int b;
        public bool flag = false;
    }

    /// <summary>
    /// Shuffles positions, not array slots, so m_items indices stay tied to their WinPos. Since j
    /// equals i, step i swaps item i with an item P taken from Randomizer.Int(i, Length - 1).
    /// Example with positions A,B,C: i=0, P=2 gives C,B,A; i=1, P=1 leaves it unchanged.
    /// </summary>
    private void Mix()
    {
        Debug.Log("mix");
        int j = 0;
        for (int i = 0; i < m_items.Length; i++)
        {
            old_pos = m_items[i].pos;
            int P = Randomizer.Int(j, m_items.Length - 1);
            m_items[i].pos = m_items[P].pos;
            m_items[P].pos = old_pos;
            j++;
        }

    }

    /// <summary>
    /// True only when every item has IsPos set; an empty m_items also returns true.
    /// </summary>
    private bool IsWin()

    {
        foreach (var item in m_items)
        {
            mg_10_item mg_item = item.GetComponent<mg_10_item>();
            if (!mg_item.IsPos)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A pair counts only when both items sit exactly (Vector2 ==) on their WinPos. If an item
    /// appears in two pairs, the later pair's assignment to IsPos wins for that frame.
    /// </summary>
    private void IsWinPair()
    {
        foreach (var item in m_winPair)
        {
            if (m_items[item.a].pos == m_items[item.a].GetComponent<mg_10_item>().WinPos
                &&
                m_items[item.b].pos == m_items[item.b].GetComponent<mg_10_item>().WinPos)
            {
                m_items[item.a].GetComponent<mg_10_item>().IsPos = true;
                m_items[item.b].GetComponent<mg_10_item>().IsPos = true;
                PlayAnimationWinPair(item);
            }
            else
            {
                m_items[item.a].GetComponent<mg_10_item>().IsPos = false;
                m_items[item.b].GetComponent<mg_10_item>().IsPos = false;
                StopAnimationWinPair(item);
            }
        }
    }

    private void HideChain(Sprite[] arr)
    {
        foreach (var item in arr)
        {
            item.GetComponent<mg_10_item>().StopAnimation();
        }
    }

    private void ShowChain(Sprite[] arr)
    {
        foreach (var item in arr)
        {
            item.GetComponent<mg_10_item>().PlayAnimationClic();
        }
    }

    private void ShowWinChain(Sprite[] arr)
    {
        foreach (var item in arr)
        {
            item.GetComponent<mg_10_item>().PlayAnimationWinPos();
        }
    }

    /// <summary>
    /// Indices above 3 show no chain.
    /// </summary>
    private void ShowChainWinPair(int i)
    {
        switch (i)
        {
            case 0:
                {
                    ShowWinChain(m_chain_part_red);
                    break;
                }
            case 1:
                {
                    ShowWinChain(m_chain_part_orange);
                    break;
                }
            case 2:
                {
                    ShowWinChain(m_chain_part_gren);
                    break;
                }
            case 3:
                {
                    ShowWinChain(m_chain_part_blue);
                    break;
                }
            default: break;
        }
    }

    /// <summary>
    /// Stopping and then restarting the click animation returns the chain from its win loop to its
    /// normal loop.
    /// </summary>
    private void HideChainWinPair(int i)
    {
        switch (i)
        {
            case 0:
                {
                    HideChain(m_chain_part_red);
                    ShowChain(m_chain_part_red);

                    break;
                }
            case 1:
                {
                    HideChain(m_chain_part_orange);
                    ShowChain(m_chain_part_orange);
                    break;
                }
            case 2:
                {
                    HideChain(m_chain_part_gren);
                    ShowChain(m_chain_part_gren);
                    break;
                }
            case 3:
                {
                    HideChain(m_chain_part_blue);
                    ShowChain(m_chain_part_blue);
                    break;
                }
            default: break;
        }
    }

    /// <summary>
    /// Passing false does nothing. On true, the scene is marked complete, all four chains'
    /// animations stop, and OnComplete runs.
    /// </summary>
    private void WinAnimation(bool f)
    {
        if (f)
        {
            SetComplete();
            HideChain(m_chain_part_orange);
            HideChain(m_chain_part_gren);
            HideChain(m_chain_part_red);
            HideChain(m_chain_part_blue);
            OnComplete();
        }
    }

    /// <summary>
    /// Items glide to their targets over 1.2s, and the win path runs after the same delay.
    /// </summary>
    private void SetWinPosFromSkip()
    {
        float time = 1.2f;
        foreach (var item in m_items)
        {
            item.MoveTo(item.GetComponent<mg_10_item>().WinPos, time);
        }

        AddTimer(time, t => { WinAnimation(true); });
    }

    public override void OnSkip()
    {
        SetSkipped();
        SetWinPosFromSkip();
    }

    private void PlayAnimationWinPair(WinningPair item)
    {
        if (m_items[item.a].GetComponent<mg_10_item>().IsPos && m_items[item.b].GetComponent<mg_10_item>().IsPos)
        {
            m_items[item.a].GetComponent<mg_10_item>().PlayAnimationWinPos();
            m_items[item.b].GetComponent<mg_10_item>().PlayAnimationWinPos();
            // flag makes the leg swap play once per match: leg set 1 plays, and on finish it
            // hides, rewinds and shows leg set 2.
            if (!item.flag)
            {
                m_beetleLegAction_1[item.a].Play();
                m_beetleLegAction_1[item.a].onFinish = finish => { m_beetleLegAction_1[item.a].StopAndHide(); m_beetleLegAction_1[item.a].Rewind(); m_beetleLegAction_2[item.a].Show(); };
                m_beetleLegAction_1[item.b].Play();
                m_beetleLegAction_1[item.b].onFinish = finish => { m_beetleLegAction_1[item.b].StopAndHide(); m_beetleLegAction_1[item.b].Rewind(); m_beetleLegAction_2[item.b].Show(); };
                item.flag = true;

                ShowChainWinPair(m_winPair.IndexOf(item));
            }
        }

    }

    private void StopAnimationWinPair(WinningPair item)
    {
        // Both items must be out of place. Because IsWinPair clears both just before calling this,
        // the check holds on every call from there.
        if (!m_items[item.a].GetComponent<mg_10_item>().IsPos && !m_items[item.b].GetComponent<mg_10_item>().IsPos)
        {
            m_items[item.a].GetComponent<mg_10_item>().StopAnimationWinPos();
            m_items[item.b].GetComponent<mg_10_item>().StopAnimationWinPos();
            // The leg swap reverses only if the pair had matched, returning to leg set 1, and then
            // flag is reset.
            if (item.flag)
            {
                m_beetleLegAction_2[item.a].Play();
                m_beetleLegAction_2[item.a].onFinish = finish => { m_beetleLegAction_2[item.a].StopAndHide(); m_beetleLegAction_2[item.a].Rewind(); m_beetleLegAction_1[item.a].Show(); };
                m_beetleLegAction_2[item.b].Play();
                m_beetleLegAction_2[item.b].onFinish = finish => { m_beetleLegAction_2[item.b].StopAndHide(); m_beetleLegAction_2[item.b].Rewind(); m_beetleLegAction_1[item.b].Show(); };
                item.flag = false;

                HideChainWinPair(m_winPair.IndexOf(item));
            }
        }
    }
}
