/*
 * Runs a zoom scene in which three masks are applied onto slots and must end up on their matching
 * zones. Once that happens and the instruction has been applied, the scene opens a hole that holds
 * a lever. A persisted wrong-way flag decides where each applied mask lands. If the flag is set,
 * each mask goes to another mask's zone, and the player must swap masks in pairs through a
 * position exchanger. Every exchange records each mask's left, center or right order in game
 * state, so a later Start can place the masks the same way. Each of CheckPositions, Open and
 * SaveMasksPositions is called from several task, animation and exchange callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_18_zoom_cult_sing : ZoomSceneWide
{
    #region Constants
    private const string ZOOM_18_CULT_SING = "zoom_18_cult_sing";
    /// <summary>
    /// Key in each mask zone's userInfo that holds the mask GameObject currently assigned to that
    /// zone; AddToExchanger swaps it between zones to keep it in step with the exchanges.
    /// </summary>
    private const string AZ_USER_INFO_KEY = "current_mask";
    public const string GS_WRONG_WAY = "18_zoom_cult_sign_is_wrong_way";
    public const string GS_HOLE_OPENED = "18_zoom_cult_sing_hole_opened";
    public const string GS_ANGRY_MASK_POSITION = "18_zoom_cult_sing_angry_mask_position";
    public const string GS_DUMP_MASK_POSITION = "18_zoom_cult_sing_dump_mask_position";
    public const string GS_FEAR_MASK_POSITION = "18_zoom_cult_sing_fear_mask_position";
    #endregion

    #region Fields
    [SerializeField] private ActiveZone m_zoneAngryMask;
    [SerializeField] private ActiveZone m_zoneApplyAngryMask;
    [SerializeField] private ActiveZone m_zoneApplyDumpMask;
    [SerializeField] private ActiveZone m_zoneApplyFearMask;
    [SerializeField] private ActiveZone m_zoneApplyInstruction;
    [SerializeField] private ActiveZone m_zoneDumbMask;
    [SerializeField] private ActiveZone m_zoneFearMask;
    [SerializeField] private ActiveZone m_zoneTakeLever;
    [SerializeField] private CompositionSequence m_animationDown;
	[SerializeField] private CompositionSequence m_animationAngerMaskIdle;
	[SerializeField] private CompositionSequence m_animationDumbMaskIdle;
	[SerializeField] private CompositionSequence m_animationFearMaskIdle;
    [SerializeField] private CompositionSequence m_animationFront;
    [SerializeField] private CompositionSequence m_animationApplyInstruction;
    [SerializeField] private CompositionSequence m_animationShowLever;
    [SerializeField] private CompositionSequence m_animationDust;
    [SerializeField] private CompositionSequence m_animationRays;
    [SerializeField] private Sprite m_layerLever;
    [SerializeField] private Sprite m_layerMaskAngry;
    [SerializeField] private Sprite m_layerMaskDumb;
    [SerializeField] private Sprite m_layerMaskFear;
    [SerializeField] private GameContainer m_containerMasks;
    /// <summary>
    /// Swaps the positions of two clicked mask objects; its callbacks are wired in Start.
    /// </summary>
    private PositionExchanger m_exchanger = new PositionExchanger();
    /// <summary>
    /// Apply zone whose z was changed while its mask is held, so DoUpdate can restore it to -500
    /// when the tool is dropped.
    /// </summary>
    private ActiveZone m_prevUppedZone;
    /// <summary>
    /// Set once a held mask's apply zone has been raised, so the switch in DoUpdate runs once per
    /// pick-up; it is cleared on drop and when a mask is applied.
    /// </summary>
    private bool m_zoneUpped;
    /// <summary>
    /// First zone clicked in a pending pair, or null when no pair is open.
    /// </summary>
    private ActiveZone m_zonePrevExchangeFirst;
    #endregion

    #region References
    public override void Awake()
    {
        base.Awake();
        // Puts every animation and the mask and lever zones into their idle state; Start then
        // restores any saved progress on top of it.
        m_animationDown.StopAndHide();
		m_animationAngerMaskIdle.StopAndHide();
		m_animationDumbMaskIdle.StopAndHide();
		m_animationFearMaskIdle.StopAndHide();
        m_animationApplyInstruction.Stop();
        m_animationShowLever.Stop();
        m_animationDust.Stop();
        m_animationRays.Stop();
        m_animationFront.Stop();

        m_zoneTakeLever.Hide();
        m_zoneAngryMask.Hide();
        m_zoneDumbMask.Hide();
        m_zoneFearMask.Hide();
    }
    
    public override void Start()
    {
        base.Start();

        m_exchanger.OnAdd = (obj) =>
        {
            // Enlarges the picked mask to 1.2 as a selection mark; GlobalHintCandidate relies on
            // this scale to tell which mask is held.
            obj.AddComponent<ScaleChanger>().Change(new Vector3(1.2f, 1.2f, 1f), 0f, 0.3f, ChangeType.StartToEnd);
            if (!Tools.AlreadyBeenUsed("18_instruction_mask"))
            {
                ShowTip("18_zoom_cult_sing_on_macks_click_without_instruction");
            }
        };
        m_exchanger.OnFinishExchange = (first, second) =>
        {
            // Saved before the check so that the new order persists even when the scene then
            // opens.
            SaveMasksPositions();
            m_inputBlocker.Hide();

            if (CheckPositions() && Tools.AlreadyBeenUsed("18_instruction_mask"))
            {
                Open(false);
            }
            else
            {
                // Undoes the -100 z offset applied in OnStartExchange and shrinks both masks back
                // to scale one when the arrangement is not yet solved.
                first.transform.position += 100f * Vector3.forward;
                second.transform.position += 100f * Vector3.forward;

                first.AddComponent<ScaleChanger>().Change(Vector3.one, 0f, 0.3f, ChangeType.StartToEnd);
                second.AddComponent<ScaleChanger>().Change(Vector3.one, 0f, 0.3f, ChangeType.StartToEnd);
            }
        };
        m_exchanger.OnStartExchange = (first, second) =>
        {
            // Moves both masks 100 units along -z for the duration of the move; OnFinishExchange
            // reverses this offset unless the scene opens.
            first.transform.position += 100f * Vector3.back;
            second.transform.position += 100f * Vector3.back;

            m_inputBlocker.Show();
            m_zoneAngryMask.Show();
            m_zoneDumbMask.Show();
            m_zoneFearMask.Show();
        };
        m_exchanger.ExchangeDelay = 0.35f;
        m_exchanger.TimeOfExchange = 0.5f;

        m_zoneAngryMask.cursor = Cursor.Type.HandAnimated;
        m_zoneAngryMask.onMouseClick += AddToExchanger;
        m_zoneFearMask.cursor = Cursor.Type.HandAnimated;
        m_zoneFearMask.onMouseClick += AddToExchanger;
        m_zoneDumbMask.cursor = Cursor.Type.HandAnimated;
        m_zoneDumbMask.onMouseClick += AddToExchanger;

        // On restore, each mask's wrong zone comes from its saved order. Without a saved order,
        // the defaults form a cycle: angry goes to the fear zone, fear to the dumb zone and dumb
        // to the angry zone, so no mask starts on its own zone.
        var angry = AddApplyMaskTask("18_anger_mask", m_zoneApplyAngryMask, m_layerMaskAngry, GetZoneForPosition(GameState.Get(GS_ANGRY_MASK_POSITION, "").ToString(), m_zoneFearMask), m_zoneAngryMask, "18_zoom_cult_sing_on_apply_mask_zone");
        var fear = AddApplyMaskTask("18_fear_mask", m_zoneApplyFearMask, m_layerMaskFear, GetZoneForPosition(GameState.Get(GS_FEAR_MASK_POSITION, "").ToString(), m_zoneDumbMask), m_zoneFearMask, "18_zoom_cult_sing_on_apply_mask_zone");
        var dumb = AddApplyMaskTask("18_dumb_mask", m_zoneApplyDumpMask, m_layerMaskDumb, GetZoneForPosition(GameState.Get(GS_DUMP_MASK_POSITION, "").ToString(), m_zoneAngryMask), m_zoneDumbMask, "18_zoom_cult_sing_on_apply_mask_zone");
        var task = MakeCompositeTask("composite_masks", new Task[] { angry, fear, dumb });
        // Runs once all three masks are applied. In the wrong-way case it re-shows the mask zones,
        // which makes the masks clickable for swapping.
        task.onComplete += (_) =>
        {
            if (IsWrongWay)
            {
                m_zoneAngryMask.Show();
                m_zoneDumbMask.Show();
                m_zoneFearMask.Show();
            }

            if (!Tools.AlreadyBeenUsed("18_instruction_mask"))
            {
                ShowTip("18_zoom_cult_sing_on_masks_applyed_without_instruction");
            }
        };

        AddApplyToolTask("18_instruction_mask", m_zoneApplyInstruction, (_task) =>
        {
            m_zoneApplyInstruction.Hide();
            // A false complete means the player is applying it now; true means the task is being
            // restored from saved progress.
            if (!_task.complete)
            {
                // If a mask already went in before the instruction, the flag stays set, so masks
                // still to come also land on wrong zones; if none did, clearing it sends all masks
                // to their own zones.
                if (IsOneOrMoreMasksOlreadyUsed())
                {
                    GameState.Set(GS_WRONG_WAY);
                }
                else
                {
                    GameState.Remove(GS_WRONG_WAY);
                }
                m_inputBlocker.Show();
                // The handler checks positions after the animation, so applying the instruction
                // last on correctly placed masks opens the scene.
                m_animationApplyInstruction.onFinish += (anim) =>
                {
                    m_inputBlocker.Hide();
                    if (CheckPositions())
                    {
                        Open(false);
                    }
                };
                m_animationApplyInstruction.Play();
                PlaySound("18/18_zoom_kult_sing_paper_1", false);
            }
            else
            {
                m_animationApplyInstruction.Rewind(true);
                if (CheckPositions())
                {
                    // Passes true to jump straight to the opened end state without the animations.
                    Open(true);
                }
            }
        }, false);

        AddFindToolTask("18_lever", m_layerLever.gameObject, m_zoneTakeLever, null);

        SaveMasksPositions();
    }
    #endregion

    #region Methods
    private ApplyToolTask AddApplyMaskTask(string tool, ActiveZone zone, Sprite mask, ActiveZone wrong, ActiveZone correct, string tip)
    {
        // Called three times from Start. Before the instruction is used, it sets the wrong-way
        // flag, so masks applied first go to wrong zones.
        if (!Tools.AlreadyBeenUsed("18_instruction_mask") && !GameState.Has(GS_WRONG_WAY))
        {
            GameState.Set(GS_WRONG_WAY);
        }

        return AddApplyToolTask(tool, zone, (task) =>
        {
            m_zoneUpped = false;
            zone.Hide();
            if (IsWrongWay)
            {
                // Records the mask on the zone it will occupy, which is what AddToExchanger later
                // reads and swaps.
                wrong.userInfo.Add(AZ_USER_INFO_KEY, mask.gameObject);
            }
            else
            {
                correct.userInfo.Add(AZ_USER_INFO_KEY, mask.gameObject);
            }

            if (!task.complete)
            {
                var pos = Vector3.zero;
                if (IsWrongWay)
                {
                    // Uses the target zone's x and y but keeps the mask's own z, so its depth does
                    // not change.
                    pos = new Vector3(wrong.transform.position.x, wrong.transform.position.y, mask.transform.position.z);
                }
                else
                {
                    pos = new Vector3(correct.transform.position.x, correct.transform.position.y, mask.transform.position.z);
                }

                PlaySound("18/18_zoom_kult_sing_angermask_1", false);
                mask.gameObject.AddComponent<PositionChanger>().Change(pos, 0f, 0.5f, ChangeType.StartToEnd).onFinish += () =>
                {
                    if (CheckPositions())
                    {
                        Open(false);
                    }
                };
            }
            else if (IsWrongWay)
            {
                // A restored task skips the animation and sound and snaps the mask into place.
                mask.globalPos = wrong.globalPos;
            }
            else
            {
                mask.globalPos = correct.globalPos;
            }
        }, tip, false);
    }

    private void AddToExchanger(MouseResponder resp)
    {
        var zone = resp.GetComponent<ActiveZone>();
        zone.Hide();
        // The cast relies on the zone having had a mask stored under the key in AddApplyMaskTask.
        m_exchanger.Add((GameObject)zone.userInfo[AZ_USER_INFO_KEY]);

        if (m_zonePrevExchangeFirst == null)
        {
            m_zonePrevExchangeFirst = zone;
        }
        else
        {
            // On the second click, the stored masks of the two zones are swapped to match the
            // exchange the exchanger performs, and the pair is reset.
            var first = m_zonePrevExchangeFirst.userInfo[AZ_USER_INFO_KEY];
            m_zonePrevExchangeFirst.userInfo[AZ_USER_INFO_KEY] = zone.userInfo[AZ_USER_INFO_KEY];
            zone.userInfo[AZ_USER_INFO_KEY] = first;
            m_zonePrevExchangeFirst = null;
        }
    }

    private bool CheckPositions()
    {
        // Solved only when each mask's global position is within 0.001 of its own zone's position.
        return MathHelper.IsSame(m_layerMaskAngry.globalPos, m_zoneAngryMask.globalPos, 0.001f) &&
               MathHelper.IsSame(m_layerMaskDumb.globalPos, m_zoneDumbMask.globalPos, 0.001f) &&
               MathHelper.IsSame(m_layerMaskFear.globalPos, m_zoneFearMask.globalPos, 0.001f);
    }
    /// <summary>
    /// Reveals the lever zone and replaces the loose masks with idle animations. With rewind true,
    /// the lever animation is set directly to its end state with no sound or input block; otherwise
    /// the flags are saved and the front, lever and rays animations play in sequence.
    /// </summary>
    private void Open(bool rewind = false)
    {
        m_zoneTakeLever.Show();
        m_containerMasks.Hide();
        m_zoneAngryMask.Hide();
        m_zoneDumbMask.Hide();
        m_zoneFearMask.Hide();

        m_animationAngerMaskIdle.ShowAndPlay();
        m_animationDumbMaskIdle.ShowAndPlay();
        m_animationFearMaskIdle.ShowAndPlay();

        if (rewind)
        {
            m_animationFront.Hide();
            m_animationShowLever.Show();
            m_animationShowLever.Rewind(false);
            m_animationShowLever.Rewind(true);
            m_animationRays.ShowAndPlay();
        }
        else
        {
            // Clearing the wrong-way flag and setting the opened flag records that the puzzle is
            // finished.
            GameState.Remove(GS_WRONG_WAY);
            GameState.Set(GS_HOLE_OPENED);
            m_inputBlocker.Show();
            m_animationFront.onFinish += (anim) =>
            {
                anim.Hide();
                // Uses = rather than +=, so it replaces any earlier finish handler on the lever
                // animation.
                PlayAnimWithSound(m_animationShowLever, "18/18_zoom_kult_sing_lever_1", false).onFinish = (animLever) =>
                {
                    ShowTip("18_zoom_cult_sing_after_lever_up");
                    m_inputBlocker.Hide();
                };
                m_animationRays.ShowAndPlay();
            };
            m_animationFront.ShowAndPlay();

            PlaySound("18/18_zoom_kult_sing_plate_1", false);
        }
    }

    private bool IsOneOrMoreMasksOlreadyUsed()
    {
        // True as soon as any one of the three masks has been applied.
        return Tools.AlreadyBeenUsed("18_anger_mask") || Tools.AlreadyBeenUsed("18_dumb_mask") || Tools.AlreadyBeenUsed("18_fear_mask");
    }

    private bool IsWrongWay
    {
        get
        {
            // Before anything is applied, the answer is wrong way even if the flag is absent;
            // after that, only the flag decides.
            return GameState.Has(GS_WRONG_WAY) || (!IsOneOrMoreMasksOlreadyUsed() && !Tools.AlreadyBeenUsed("18_instruction_mask"));
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // While a mask is held, its apply zone's z changes from -500 to -510; while the
        // instruction is held, its zone goes to -550. All of these return to -500 or -499 when
        // nothing is held.
        if (InventoryPanel.instance.activeTool != null && !m_zoneUpped)
        {
            switch (InventoryPanel.instance.activeTool.name)
            {
                case "18_anger_mask":
                    m_prevUppedZone = m_zoneApplyAngryMask;
                    m_zoneUpped = true;
                    break;
                case "18_dumb_mask":
                    m_prevUppedZone = m_zoneApplyDumpMask;
                    m_zoneUpped = true;
                    break;
                case "18_fear_mask":
                    m_prevUppedZone = m_zoneApplyFearMask;
                    m_zoneUpped = true;
                    break;
            }
            if (m_prevUppedZone != null)
            {
                m_prevUppedZone.z = -510f;
            }
            if (InventoryPanel.instance.activeTool.name == "18_instruction_mask")
            {
                m_zoneApplyInstruction.z = -550f;
            }
        }
        else if (InventoryPanel.instance.activeTool == null)
        {
            // -499 keeps the instruction zone at a different depth from the mask apply zones at
            // -500.
            m_zoneApplyInstruction.z = -499f;
            if (m_prevUppedZone != null)
            {
                m_prevUppedZone.z = -500f;
                m_prevUppedZone = null;
            }
            m_zoneUpped = false;
        }

    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        // Finding the lever ends the scene after the standard disabling delay.
        DisableAt(ZoomScene.DisablingTime);
    }

    private void SaveMasksPositions()
    {
        string angry = string.Empty;
        string dumb = string.Empty;
        string fear = string.Empty;

        // Ranks the three masks by x. For example, with fear < angry < dumb, the first test passes
        // and the second fails, which gives angry center, dumb right, fear left. Equal x values
        // fall into the else branches.
        if (m_layerMaskAngry.globalPos.x < m_layerMaskDumb.globalPos.x)
        {
            if (m_layerMaskAngry.globalPos.x < m_layerMaskFear.globalPos.x)
            {
                angry = "left";
                if (m_layerMaskDumb.globalPos.x < m_layerMaskFear.globalPos.x)
                {
                    dumb = "center";
                    fear = "right";
                }
                else
                {
                    dumb = "right";
                    fear = "center";
                }
            }
            else
            {
                angry = "center";
                dumb = "right";
                fear = "left";
            }
        }
        else
        {
            if (m_layerMaskAngry.globalPos.x < m_layerMaskFear.globalPos.x)
            {
                angry = "center";
                dumb = "left";
                fear = "right";
            }
            else
            {
                angry = "right";
                if (m_layerMaskDumb.globalPos.x < m_layerMaskFear.globalPos.x)
                {
                    dumb = "left";
                    fear = "center";
                }
                else
                {
                    dumb = "center";
                    fear = "left";
                }
            }
        }

        // The order is persisted only after all three masks are applied; before that, Start falls
        // back to the default wrong zones.
        if (Tools.AlreadyBeenUsed("18_anger_mask") &&
            Tools.AlreadyBeenUsed("18_dumb_mask") &&
            Tools.AlreadyBeenUsed("18_fear_mask"))
        {
            GameState.Set(GS_ANGRY_MASK_POSITION, angry);
            GameState.Set(GS_DUMP_MASK_POSITION, dumb);
            GameState.Set(GS_FEAR_MASK_POSITION, fear);
        }
    }

    private ActiveZone GetZoneForPosition(string pos, ActiveZone def)
    {
        // Maps a saved order to a zone, treating the dumb zone as left, the fear zone as center
        // and the angry zone as right. Any other string, including the empty default, returns def.
        if (pos == "left")
        {
            return m_zoneDumbMask;
        }
        else if (pos == "right")
        {
            return m_zoneAngryMask;
        }
        else if (pos == "center")
        {
            return m_zoneFearMask;
        }
        return def;
    }

    public override Vector2? GlobalHintCandidate()
    {
        var sup = base.GlobalHintCandidate();
        if (sup == null)
        {
            // Mask-swap hints are given only once the base class has no hint and all three masks
            // and the instruction have been used.
            if (Tools.AlreadyBeenUsed("18_anger_mask") &&
                Tools.AlreadyBeenUsed("18_dumb_mask") &&
                Tools.AlreadyBeenUsed("18_fear_mask") &&
                Tools.AlreadyBeenUsed("18_instruction_mask"))
            {
                // With no mask selected, the hint points at the first misplaced mask's zone,
                // checked in the order angry, dumb, fear.
                if (!m_exchanger.HaveFirstObject)
                {
                    if (!MathHelper.IsSame(m_layerMaskAngry.globalPos, m_zoneAngryMask.globalPos, 0.001f))
                    {
                        return m_zoneAngryMask.globalPos;
                    }
                    else if (!MathHelper.IsSame(m_layerMaskDumb.globalPos, m_zoneDumbMask.globalPos, 0.001f))
                    {
                        return m_zoneDumbMask.globalPos;
                    }
                    else if (!MathHelper.IsSame(m_layerMaskFear.globalPos, m_zoneFearMask.globalPos, 0.001f))
                    {
                        return m_zoneFearMask.globalPos;
                    }
                }
                else
                {
                    // With a first mask selected, only a misplaced mask whose scale is not (1,1)
                    // qualifies, such as the one OnAdd enlarged to 1.2.
                    if (!MathHelper.IsSame(m_layerMaskAngry.globalPos, m_zoneAngryMask.globalPos, 0.001f) &&
                        m_layerMaskAngry.scale != Vector2.one)
                    {
                        return m_zoneAngryMask.globalPos;
                    }
                    else if (!MathHelper.IsSame(m_layerMaskDumb.globalPos, m_zoneDumbMask.globalPos, 0.001f) &&
                        m_layerMaskDumb.scale != Vector2.one)
                    {
                        return m_zoneDumbMask.globalPos;
                    }
                    else if (!MathHelper.IsSame(m_layerMaskFear.globalPos, m_zoneFearMask.globalPos, 0.001f) &&
                        m_layerMaskFear.scale != Vector2.one)
                    {
                        return m_zoneFearMask.globalPos;
                    }
                }
            }
        }
        
        return sup;
    }
    #endregion
}
