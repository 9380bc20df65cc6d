/*
 * Runs a zoomed alchemy-table puzzle as a chain of tasks. Each zone, when clicked or when a tool
 * is applied to it, hides itself and shows the next zone. On a fresh run it plays an animation
 * behind the input blocker; when the task is already complete it only shows and rewinds the
 * sequence. Awake resets every animation and zone, then Start registers the chain in order, from
 * recipe and roses/ash powders through scales, bottle, retort and hose to pouring glue and finding
 * a tool in the bowl. GameState flags record each step, and later branches read them to pick which
 * layers to hide. DoUpdate adjusts zones from the active inventory tool each frame and fades the
 * hose shadow while it is dragged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Scene_12_zoom_alchemy_table_night : QuestScene
{
	/// <summary>
	/// Progress keys written with GameState.Set as each step first runs; several branches read the
	/// pour and hose keys to decide which layers to hide or whether to register the hose drag.
	/// </summary>
	public const string GS_RECIPT_OPENED = "12_zoom_alchemy_table_night_recipt_opened";

	public const string GS_ROSES_POWDER_CREATED = "12_zoom_alchemy_table_night_roses_powder_created";
	public const string GS_ROSES_POWDER_POUERD = "12_zoom_alchemy_table_night_roses_powder_poured";
	public const string GS_ASH_POWDER_CREATED = "12_zoom_alchemy_table_night_ash_powder_created";
	public const string GS_ASH_POWDER_POUERD = "12_zoom_alchemy_table_night_ash_powder_poured";
	public const string GS_MORTAR_AND_SCALES_EXCHANGED = "12_zoom_alchemy_table_night_mortar_and_scales_exchanged";
	public const string GS_ASH_POWDER_MOVED_TO_SCALES_FIRST = "12_zoom_alchemy_table_night_ash_powder_moved_to_scales_first";
	public const string GS_ASH_POWDER_MOVED_TO_SCALES_SECOND = "12_zoom_alchemy_table_night_ash_powder_moved_to_scales_second";
	public const string GS_ROSES_POWDER_MOVED_TO_SCALES = "12_zoom_alchemy_table_night_roses_powder_moved_to_scales";
	public const string GS_BOTTLE_OPENED = "12_zoom_alchemy_table_night_bottle_opened";
	public const string GS_RETORT_OPENED = "12_zoom_alchemy_table_night_retort_opened";
	public const string GS_RETORT_FULL = "12_zoom_alchemy_table_night_retort_full";
	public const string GS_HOSE_ATTACHED = "12_zoom_alchemy_table_night_hose_attached";
	public const string GS_ROSES_POWDER_MOVED_TO_RETORT = "12_zoom_alchemy_table_night_roses_powder_moved_to_retort";
	public const string GS_ASH_POWDER_MOVED_TO_RETORT = "12_zoom_alchemy_table_night_ash_powder_moved_to_retort";
	public const string GS_POURED_GLUE = "12_zoom_alchemy_table_night_poured_glue";

	/// <summary>
	/// Z depth given to m_inputBlocker in Awake.
	/// </summary>
	public const float INPUT_BLOCKER_Z = -999.0f;
	/// <summary>
	/// Duration of the mortar/scales swap; the same value drives the move actions and the timer
	/// that hides the input blocker, so input returns when the moves end.
	/// </summary>
	public const float TIME_TO_EXCHANGE_MORTAR_AND_SCALES = 0.25f;

	/// <summary>
	/// The scales sequence starts at this local position (set in ValidateAnimAtStart) and the swap
	/// moves it to ScalesEndPos: same x, y goes from 720 to 540.
	/// </summary>
	private readonly Vector3 ScalesStartPos = new Vector3(960.0f, 720.0f, -344.0f);
	private readonly Vector3 ScalesEndPos = new Vector3(960.0f, 540.0f, -344.0f);
	/// <summary>
	/// Target for the mortar, used as a world position: the applied move is MortarEndPos minus the
	/// mortar parent's world position. Its y of 720 is the scales' start y.
	/// </summary>
	private readonly Vector3 MortarEndPos = new Vector3(960.0f, 720.0f, -50.0f);
	public const float HOSE_NORMAL_Z = -125.0f;
	public const float HOSE_IN_DRAG_Z = -998.0f;
	/// <summary>
	/// Shadow opacity falls from 1 to 0 as the hose moves from 0 to this many units from its
	/// shadow.
	/// </summary>
	public const float HOSE_SHADOW_VISIBLE_RADIUS = 50.0f;
	/// <summary>
	/// A hose dropped farther than this from m_hoseTargetPosition is rejected and the take zone
	/// returns.
	/// </summary>
	public const float HOSE_TARGET_RADIUS = 400.0f;
	/// <summary>
	/// DoUpdate switches the bottle zone between these two depths depending on whether the bottle
	/// tool is active.
	/// </summary>
	public const float ZONE_APPLY_BOTTLE_NORMAL_Z = -680f;
	public const float ZONE_APPLY_BOTTLE_ACTIVE_Z = -955f;

	//ACTIVE ZONE
	[SerializeField] ActiveZone m_portalBack;
	[SerializeField] ActiveZone m_zone01ApplyRecipt;
	[SerializeField] ActiveZone m_zone02OpenReciptFirst;
	[SerializeField] ActiveZone m_zone031ApplyRoses;
	[SerializeField] ActiveZone m_zone032ApplyAsh;
	[SerializeField] ActiveZone m_zone041CreateRosesPowder;
	[SerializeField] ActiveZone m_zone042CreateAshPowder;
	[SerializeField] ActiveZone m_zone051PourRosesPowder;
	[SerializeField] ActiveZone m_zone052PourAshPowder;
	[SerializeField] ActiveZone m_zone06ExchangeMortarAndScales;
	[SerializeField] ActiveZone m_zone07MoveAshPowderToScales1;
	[SerializeField] ActiveZone m_zone08MoveAshPowderToScales2;
	[SerializeField] ActiveZone m_zone09MoveRosesPowderToScales;
	[SerializeField] ActiveZone m_zone10ApplyBottle;
	[SerializeField] ActiveZone m_zone11OpenBottle;
	[SerializeField] ActiveZone m_zone12OpenRetort;
	[SerializeField] ActiveZone m_zone13FillRetort;
	[SerializeField] ActiveZone m_zone14TakeHose;
	[SerializeField] ActiveZone m_zone15MoveRosesToRetort;
	[SerializeField] ActiveZone m_zone16MoveAshToRetort;
	[SerializeField] ActiveZone m_zone17PourGlue;
	[SerializeField] ActiveZone m_zone18FindGlue;
	[SerializeField] ActiveZone m_zoneCloseRecipt;
	[SerializeField] ActiveZone m_zoneOpenRecipt;

	//COMPOSITION SEQUENCE
	[SerializeField] CompositionSequence m_animApplyAsh;
	[SerializeField] CompositionSequence m_animApplyBottle;
	[SerializeField] CompositionSequence m_animApplyReceipt;
	[SerializeField] CompositionSequence m_animApplyRoses;
	[SerializeField] CompositionSequence m_animAshToScales1;
	[SerializeField] CompositionSequence m_animAshToScales2;
	[SerializeField] CompositionSequence m_animAttachHose;
	[SerializeField] CompositionSequence m_animCreateAshPowder;
	[SerializeField] CompositionSequence m_animCreateRosesPowder;
	[SerializeField] CompositionSequence m_animFillRetort;
	[SerializeField] CompositionSequence m_animGlueOut;
	[SerializeField] CompositionSequence m_animLiquidMigration;
	[SerializeField] CompositionSequence m_animMoveAshToRetort;
	[SerializeField] CompositionSequence m_animMoveRosesToRetort;
	[SerializeField] CompositionSequence m_animOpenBottle;
	[SerializeField] CompositionSequence m_animOpenReceipt;
	[SerializeField] CompositionSequence m_animOpenRetort;
	[SerializeField] CompositionSequence m_animPourAshPowder;
	[SerializeField] CompositionSequence m_animPourRosesPowder;
	[SerializeField] CompositionSequence m_animRosesScales;
	[SerializeField] CompositionSequence m_animTakeAshPowder1;
	[SerializeField] CompositionSequence m_animTakeAshPowder2;
	[SerializeField] CompositionSequence m_animTakeRosesPowder1;

	//SPRITE
	[SerializeField] CompositionSequence m_layerLeftRetort;
	[SerializeField] Sprite m_layerRedLiquid;
	[SerializeField] CompositionSequence m_layerRightRetort;
	[SerializeField] Sprite m_layerBowl;
	[SerializeField] CompositionSequence m_layerAshToScales1Spoon;
	[SerializeField] CompositionSequence m_layerPourRosesPowderMortar;
	[SerializeField] Sprite m_layerPourRosesPowderMortarShadow;
	[SerializeField] CompositionSequence m_layerPourAshPowderMortar;
	[SerializeField] Sprite m_layerPourAshPowderMortarShadow;
	[SerializeField] CompositionSequence m_layerTakeAshPowder1Spoon;
	[SerializeField] CompositionSequence m_layerTakeAshPowder2Spoon;
	[SerializeField] CompositionSequence m_layerTakeRosesPowder1Spoon;
	[SerializeField] Sprite m_layerRightRetortCork;
	[SerializeField] Sprite m_layerHose;
	[SerializeField] Sprite m_layerHoseShadow;
	[SerializeField] CompositionSequence m_layerMoveRosesToRetortScales;
	[SerializeField] CompositionSequence m_layerMoveAshToRetortScales;
	[SerializeField] Sprite m_layerGlue;

	/// <summary>
	/// Every sprite in this list is hidden when ash is moved to the retort, in both the fresh and
	/// restore branches.
	/// </summary>
	[SerializeField] List<Sprite> m_leftRetortComponents;

	[SerializeField] GameElement m_hoseTargetPosition;

	/// <summary>
	/// Set in the exchange step to whichever mortar layer is visible; the step that takes ash to
	/// the scales relies on it being set first.
	/// </summary>
	private Sprite m_currentMortar;
	private Sprite m_currentMortarShadow;
	/// <summary>
	/// True from picking the hose up until it is dropped or the drag is aborted; read each frame by
	/// UpdateHoseInDrag.
	/// </summary>
	private bool m_hoseInDrag;

	public override void Awake()
	{
		base.Awake();

		// Reset visuals and zones before the tasks in Start show anything.
		ValidateAnimAtStart();
		ValidateAZAtStart();

		CreateLevelLink(m_portalBack, "12_alchemy_lab_night", true, Cursor.Type.MoveDown);

		m_inputBlocker.z = INPUT_BLOCKER_Z;
	}

	public override void Start()
	{
		base.Start();

		// Registers the hose step, its zone and its completion flag with GlobalHint, because the
		// hose step is a plain drag trigger rather than a task.
		GlobalHint.RegisterMiniQuestInfo(name, m_zone14TakeHose.name, GS_HOSE_ATTACHED);

		// Recipe tool step. Both branches end the same way, showing the roses and ash apply zones
		// and hooking OpenRecipt to the open zone; the fresh branch waits for the apply animation
		// before doing so.
		AddApplyToolTask("12_resipt_glu", m_zone01ApplyRecipt, task =>
		{
			m_zone01ApplyRecipt.Hide();

			m_zone02OpenReciptFirst.Show();
			if (!task.complete)
			{
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animApplyReceipt, m_sounds["apply_receipt"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
					m_zone02OpenReciptFirst.Hide();
					m_zone031ApplyRoses.Show();
					m_zone032ApplyAsh.Show();
					
					m_zoneOpenRecipt.cursor = Cursor.Type.HandAnimated;
					m_zoneCloseRecipt.cursor = Cursor.Type.HandAnimated;
					
					m_zoneOpenRecipt.onMouseClick += OpenRecipt;

					// The result of SetIfNot on GS_RECIPT_OPENED picks the path: the true path
					// opens the recipe at once, otherwise only the open zone is shown. OpenRecipt
					// ignores the responder it is passed.
					if (GameState.SetIfNot(GS_RECIPT_OPENED))
					{
						OpenRecipt(m_zone02OpenReciptFirst);
					}
					else
					{
						m_zoneOpenRecipt.Show();
					}
				};
			}
			else
			{
				// Restore path: the same setup as the onFinish handler above, without sound or
				// input blocking. Keep the two in sync.
				m_animApplyReceipt.Show();
				m_animApplyReceipt.Rewind(true);
				m_zone02OpenReciptFirst.Hide();
				m_zone031ApplyRoses.Show();
				m_zone032ApplyAsh.Show();
					
				m_zoneOpenRecipt.cursor = Cursor.Type.HandAnimated;
				m_zoneCloseRecipt.cursor = Cursor.Type.HandAnimated;
					
				m_zoneOpenRecipt.onMouseClick += OpenRecipt;

				if (GameState.SetIfNot(GS_RECIPT_OPENED))
				{
					OpenRecipt(m_zone02OpenReciptFirst);
				}
				else
				{
					m_zoneOpenRecipt.Show();
				}
			}
		}, "12_mg_alchemy_1_on_recipe_applying_zone");

		// Applying roses hides both apply zones, so the second ingredient can only be applied
		// after the first powder is poured.
		AddApplyToolTask("11_roses", m_zone031ApplyRoses, task =>
		{
			m_zone031ApplyRoses.Hide();
			m_zone032ApplyAsh.Hide();
			m_zone041CreateRosesPowder.Show();
			
			if (!task.complete)
			{
				// Ash poured but roses not yet poured means roses are the second ingredient. The
				// ash mortar layer and its shadow are hidden while the roses animation plays.
				if (GameState.Has(GS_ASH_POWDER_POUERD))
				{
					if (!GameState.Has(GS_ROSES_POWDER_POUERD))
					{
						m_layerPourAshPowderMortar.Hide();
						m_layerPourAshPowderMortarShadow.Hide();
					}
				}
					
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animApplyRoses, m_sounds["apply_roses"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animApplyRoses.Show();
				// Restore path rewinds with false and then with true, instead of playing the
				// sequence.
				m_animApplyRoses.Rewind(false);
				m_animApplyRoses.Rewind(true);
			}
		}, "12_mg_alchemist_2_on_apply_roses");

		AddTriggerTask(m_zone041CreateRosesPowder, task =>
		{
			m_zone041CreateRosesPowder.Hide();
			m_zone051PourRosesPowder.Show();
			m_animApplyRoses.Hide();
			
			if (!task.complete)
			{
				GameState.Set(GS_ROSES_POWDER_CREATED);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animCreateRosesPowder, m_sounds["create_rozes_powder"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animCreateRosesPowder.Show();
				m_animCreateRosesPowder.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone051PourRosesPowder, task =>
		{
			m_zone051PourRosesPowder.Hide();
			// Ingredient order is free. If ash was never applied, offer it next; otherwise both
			// powders are in and the mortar/scales swap comes next.
			if (!Tools.AlreadyBeenUsed("12_ash"))
			{
				m_zone032ApplyAsh.Show();
			}
			else
			{
				m_zone06ExchangeMortarAndScales.Show();
			}
					
			m_animCreateRosesPowder.Hide();
			if (!task.complete)
			{
				GameState.Set(GS_ROSES_POWDER_POUERD);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animPourRosesPowder, m_sounds["pour_powder"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animPourRosesPowder.Show();
				m_animPourRosesPowder.Rewind(false);
				m_animPourRosesPowder.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
		// Mirror of the roses apply step for ash.
		AddApplyToolTask("12_ash", m_zone032ApplyAsh, task =>
		{
			m_zone031ApplyRoses.Hide();
			m_zone032ApplyAsh.Hide();
			m_zone042CreateAshPowder.Show();

			// With roses already poured, their mortar layers are hidden. If roses were never
			// applied, the roses apply animation, which ValidateAnimAtStart leaves visible, is
			// hidden instead.
			if (GameState.Has(GS_ROSES_POWDER_POUERD))
			{
				m_layerPourRosesPowderMortar.Hide();
				m_layerPourRosesPowderMortarShadow.Hide();
			}
			else if (!Tools.AlreadyBeenUsed("11_roses"))
			{
				m_animApplyRoses.Hide();
			}
					
			if (!task.complete)
			{
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animApplyAsh, m_sounds["apply_ash"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animApplyAsh.Show();
				m_animApplyAsh.Rewind(false);
				m_animApplyAsh.Rewind(true);
			}
		}, "12_mg_alchemist_2_on_apply_ash");
		
		AddTriggerTask(m_zone042CreateAshPowder, task =>
		{
			m_zone042CreateAshPowder.Hide();
			m_zone052PourAshPowder.Show();
			m_animApplyAsh.Hide();
			
			if (!task.complete)
			{
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animCreateAshPowder, m_sounds["create_ash_powder"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animCreateAshPowder.Show();
				m_animCreateAshPowder.Rewind(false);
				m_animCreateAshPowder.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone052PourAshPowder, task =>
		{
			m_zone052PourAshPowder.Hide();
			// Same branching as after pouring roses: offer roses if unused, otherwise go on to the
			// swap.
			if (!Tools.AlreadyBeenUsed("11_roses"))
			{
				m_zone031ApplyRoses.Show();
			}
			else
			{
				m_zone06ExchangeMortarAndScales.Show();
			}

			m_animCreateAshPowder.Hide();
			if (!task.complete)
			{
				GameState.Set(GS_ASH_POWDER_POUERD);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animPourAshPowder, m_sounds["pour_powder"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animPourAshPowder.Show();
				m_animPourAshPowder.Rewind(false);
				m_animPourAshPowder.Rewind(true);

				// Restore-only repeat of the hide done at the roses apply step. It applies when
				// ash was poured, roses were applied but not poured.
				if (GameState.Has(GS_ASH_POWDER_POUERD))
				{
					if (!GameState.Has(GS_ROSES_POWDER_POUERD))
					{
						if (Tools.AlreadyBeenUsed("11_roses"))
						{
							m_layerPourAshPowderMortar.Hide();
							m_layerPourAshPowderMortarShadow.Hide();
						}
					}
				}
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone06ExchangeMortarAndScales, task =>
		{
			m_zone06ExchangeMortarAndScales.Hide();
			m_zone07MoveAshPowderToScales1.Show();
			
			// The mortar and its shadow are chosen separately, each by its own visibility: the ash
			// layer if visible, else the roses layer.
			m_currentMortar = m_layerPourAshPowderMortar.visible ? m_layerPourAshPowderMortar : m_layerPourRosesPowderMortar;
			m_currentMortarShadow = m_layerPourAshPowderMortarShadow.visible ? m_layerPourAshPowderMortarShadow : m_layerPourRosesPowderMortarShadow;
			
			if (!task.complete)
			{
				GameState.Set(GS_MORTAR_AND_SCALES_EXCHANGED);
				PlaySound(m_sounds["exchange"]);
				m_inputBlocker.Show();
				// The input blocker is hidden after the same duration as the move actions below.
				AddTimer(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, t =>
				{
					m_inputBlocker.Hide();
				});

				// The delta for the mortar comes from the parent's world position. For example, a
				// parent at (960, 300, -50) moves by (0, 420, 0). The restore branch adds the same
				// delta straight to localPosition, and the scales jump to ScalesEndPos.
				m_currentMortar.RunAction(Actions.MoveBy.Create(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, MortarEndPos - m_currentMortar.parentElement.transform.position));
				m_currentMortarShadow.RunAction(Actions.MoveBy.Create(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, MortarEndPos - m_currentMortarShadow.parentElement.transform.position));
				m_animAshToScales1.RunAction(Actions.LocalMoveTo.Create(TIME_TO_EXCHANGE_MORTAR_AND_SCALES, ScalesEndPos));
			}
			else
			{
				m_currentMortar.transform.localPosition += MortarEndPos - m_currentMortar.parentElement.transform.position;
				m_currentMortarShadow.transform.localPosition += MortarEndPos - m_currentMortarShadow.parentElement.transform.position;
				m_animAshToScales1.transform.localPosition = ScalesEndPos;
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone07MoveAshPowderToScales1, task =>
		{
			m_zone07MoveAshPowderToScales1.Hide();
			m_zone08MoveAshPowderToScales2.Show();
			m_animPourAshPowder.Hide();
			m_animPourRosesPowder.Hide();

			m_currentMortar.Hide();
			m_currentMortar.Show();
			m_currentMortarShadow.Hide();
			m_currentMortarShadow.Show();

			m_animTakeRosesPowder1.Show();
			m_layerTakeRosesPowder1Spoon.Hide();

			if (!task.complete)
			{
				GameState.Set(GS_ASH_POWDER_MOVED_TO_SCALES_FIRST);
				m_inputBlocker.Show();
				// Two animations are chained, taking the ash and then dropping it on the scales.
				// The input blocker stays up until the second one finishes.
				PlayAnimWithSound(m_animTakeAshPowder1, m_sounds["take_powder"]).onFinish += powder =>
				{
					m_layerTakeAshPowder1Spoon.Hide();
					m_layerAshToScales1Spoon.Hide();
					m_layerAshToScales1Spoon.Show();
					PlaySound(m_sounds["scales"]);
					PlayAnimWithSound(m_animAshToScales1, m_sounds["powder_to_scales"]).onFinish += anim =>
					{
						m_inputBlocker.Hide();
					};
				};
			}
			else
			{
				// Restore path rewinds both chained sequences and hides the spoon layer, as the
				// fresh path does after the take animation.
				m_animTakeAshPowder1.Show();
				m_animTakeAshPowder1.Rewind(false);
				m_animTakeAshPowder1.Rewind(true);
				m_layerTakeAshPowder1Spoon.Hide();
				m_animAshToScales1.Show();
				m_animAshToScales1.Rewind(false);
				m_animAshToScales1.Rewind(true);
			}

		}, Cursor.Type.HandAnimated);
		
		AddTriggerTask(m_zone08MoveAshPowderToScales2, task =>
		{
			m_zone08MoveAshPowderToScales2.Hide();
			m_zone09MoveRosesPowderToScales.Show();
			// This second ash spoonful hides the first take animation and replaces the first
			// scales animation with the second.
			m_animTakeAshPowder1.Hide();

			if (!task.complete)
			{
				GameState.Set(GS_ASH_POWDER_MOVED_TO_SCALES_SECOND);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animTakeAshPowder2, m_sounds["take_powder"]).onFinish += powder =>
				{
					m_layerTakeAshPowder2Spoon.Hide();
					PlaySound(m_sounds["scales"]);
					m_animAshToScales1.Hide();
					PlayAnimWithSound(m_animAshToScales2, m_sounds["powder_to_scales"]).onFinish += anim =>
					{
						m_inputBlocker.Hide();
					};
				};
			}
			else
			{
				m_animAshToScales1.Hide();
				m_animTakeAshPowder2.Show();
				m_animTakeAshPowder2.Rewind(false);
				m_animTakeAshPowder2.Rewind(true);
				m_animAshToScales2.Show();
				m_animAshToScales2.Rewind(false);
				m_animAshToScales2.Rewind(true);
				m_layerTakeAshPowder2Spoon.Hide();
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone09MoveRosesPowderToScales, task =>
		{
			m_zone09MoveRosesPowderToScales.Hide();
			// The bottle apply zone appears only if the hallucination bottle tool has not been
			// used yet.
			m_zone10ApplyBottle.visible = !Tools.AlreadyBeenUsed("12_hallucinations_puder");

			if (!task.complete)
			{
				GameState.Set(GS_ROSES_POWDER_MOVED_TO_SCALES);
				m_inputBlocker.Show();
				m_layerTakeRosesPowder1Spoon.Show();
				// Roses spoonful to the scales; the roses scales animation replaces the second ash
				// scales state.
				PlayAnimWithSound(m_animTakeRosesPowder1, m_sounds["take_powder"]).onFinish += powder =>
				{
					m_layerTakeRosesPowder1Spoon.Hide();
					PlaySound(m_sounds["scales"]);
					m_animAshToScales2.Hide();
					PlayAnimWithSound(m_animRosesScales, m_sounds["powder_to_scales"]).onFinish += anim =>
					{
						m_inputBlocker.Hide();
					};
				};
			}
			else
			{
				// Restore path only rewinds the take animation; it does not show it.
				m_animTakeRosesPowder1.Rewind(true);
				m_animAshToScales2.Hide();
				m_animRosesScales.Show();
				m_animRosesScales.Rewind(false);
				m_animRosesScales.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);

		AddApplyToolTask("12_hallucinations_puder", m_zone10ApplyBottle, task =>
		{
			m_zone10ApplyBottle.Hide();
			m_zone11OpenBottle.Show();

			if (!task.complete)
			{
				m_inputBlocker.Show();
				
				PlayAnimWithSound(m_animApplyBottle, m_sounds["apply_bottle"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animApplyBottle.Show();
				m_animApplyBottle.Rewind(true);
			}
		}, "12_mg_alchemist_2_on_apply_bottle");

		AddTriggerTask(m_zone11OpenBottle, task =>
		{
			m_zone11OpenBottle.Hide();
			m_zone12OpenRetort.Show();
			m_animApplyBottle.Hide();

			if (!task.complete)
			{
				GameState.Set(GS_BOTTLE_OPENED);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animOpenBottle, m_sounds["open_bottle"]).onFinish += _ =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animOpenBottle.Show();
				m_animOpenBottle.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone12OpenRetort, task =>
		{
			m_zone12OpenRetort.Hide();
			m_zone13FillRetort.Show();

			if (!task.complete)
			{
				GameState.Set(GS_RETORT_OPENED);
				m_inputBlocker.Show();
				m_layerRightRetortCork.Hide();

				// After the retort opens, the open animation and the red liquid layer are hidden
				// before input returns.
				PlayAnimWithSound(m_animOpenRetort, m_sounds["open_retort"]).onFinish += anim =>
				{
					m_animOpenRetort.Hide();
					m_layerRedLiquid.Hide();
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_layerRightRetortCork.Hide();
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone13FillRetort, task =>
		{
			m_zone13FillRetort.Hide();
			m_zone14TakeHose.Show();

			if (!task.complete)
			{
				GameState.Set(GS_RETORT_FULL);
				// The right retort and the open bottle are hidden while the fill animation plays
				// and shown again when it ends. The cork stays hidden.
				m_layerRightRetort.Hide();
				m_animOpenBottle.Hide();

				m_inputBlocker.Show();
				PlayAnimWithSound(m_animFillRetort, m_sounds["fill_retort"]).onFinish += anim =>
				{
					m_animOpenBottle.Show();
					m_animFillRetort.Hide();
					m_layerRightRetort.Show();
					m_layerRightRetortCork.Hide();
					m_inputBlocker.Hide();
				};
			}
			else
			{
				// Restore path for a filled retort only shows the red liquid layer.
				m_layerRedLiquid.Show();
			}
		}, Cursor.Type.HandAnimated);

		// The hose step is registered only while GS_HOSE_ATTACHED is unset; otherwise it is
		// restored directly in the else branch.
		if (!GameState.Has(GS_HOSE_ATTACHED))
		{
			AddTrigger(m_zone14TakeHose, resp =>
			{
				m_zone14TakeHose.Hide();
				m_hoseInDrag = true;
				// The drop callback's bool accepts or rejects the drop. A drop 450 units from the
				// target exceeds 400, so it returns false and the take zone is shown again for a
				// retry. Aborting only clears the drag flag.
				DragItem(m_layerHose, v2 =>
				{
					m_hoseInDrag = false;
					if (Vector2.Distance(m_hoseTargetPosition.globalPos, m_layerHose.globalPos) > HOSE_TARGET_RADIUS)
					{
						m_zone14TakeHose.Show();
						return false;
					}
					else
					{
						GameState.Set(GS_HOSE_ATTACHED);
						m_animAttachHose.Show();
						m_animAttachHose.Rewind(true);

						m_zone15MoveRosesToRetort.Show();
						return true;
					}
				}, abortV2 => m_hoseInDrag = false);
			}, Cursor.Type.HandAnimated);
		}
		else
		{
			m_animAttachHose.Show();
			m_animAttachHose.Rewind(true);
			m_zone14TakeHose.Hide();
			m_zone15MoveRosesToRetort.Show();
		}

		// Roses go into the retort, followed by the liquid migration animation. The input blocker
		// stays up until migration ends.
		AddTriggerTask(m_zone15MoveRosesToRetort, task =>
		{
			m_zone15MoveRosesToRetort.Hide();
			m_zone16MoveAshToRetort.Show();

			if (!task.complete)
			{
				GameState.Set(GS_ROSES_POWDER_MOVED_TO_RETORT);
				m_layerRightRetort.Hide();
				m_animRosesScales.Hide();
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animMoveRosesToRetort, m_sounds["move_roses_to_retort"]).onFinish += anim =>
				{
					m_animMoveRosesToRetort.Hide();
					m_layerMoveRosesToRetortScales.Hide();
					m_layerMoveRosesToRetortScales.Show();
					m_layerLeftRetort.Hide();
					m_animAttachHose.Hide();
					PlayAnimWithSound(m_animLiquidMigration, m_sounds["liquid_migration"]).onFinish += anim2 =>
					{
						m_inputBlocker.Hide();
					};
				};
			}
			else
			{
				// Restore path sets the end state directly: red liquid hidden, cork shown, left
				// retort and hose animation hidden, and the ash-to-retort sequence shown.
				m_layerRedLiquid.Hide();
				m_layerRightRetortCork.Show();
				m_animRosesScales.Hide();
				m_animMoveRosesToRetort.Hide();
				m_layerLeftRetort.Hide();
				m_animAttachHose.Hide();
				m_animMoveAshToRetort.Show();
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone16MoveAshToRetort, task =>
		{
			m_zone16MoveAshToRetort.Hide();
			m_zone17PourGlue.Show();
			m_layerMoveRosesToRetortScales.Hide();

			// The left retort components are hidden before the fresh/restore split, so both paths
			// hide them.
			foreach (Sprite cmp in m_leftRetortComponents)
			{
				cmp.Hide();
			}

			if (!task.complete)
			{
				GameState.Set(GS_ASH_POWDER_MOVED_TO_RETORT);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animMoveAshToRetort, m_sounds["move_ash_to_retort"]).onFinish += anim =>
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animMoveAshToRetort.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zone17PourGlue, task =>
		{
			m_zone17PourGlue.Hide();
			m_zone18FindGlue.Show();

			if (!task.complete)
			{
				GameState.Set(GS_POURED_GLUE);
				m_inputBlocker.Show();
				m_animMoveAshToRetort.Hide();
				m_layerMoveAshToRetortScales.Hide();
				m_layerMoveAshToRetortScales.Show();
				// Once the glue animation ends, the glue layer is attached to the bowl; the find
				// step below targets the bowl.
				PlayAnimWithSound(m_animGlueOut, m_sounds["glue_out"]).onFinish += anim =>
				{
					m_inputBlocker.Hide();
					m_layerGlue.AttachTo(m_layerBowl);
				};
			}
			else
			{
				m_animMoveAshToRetort.Hide();
				m_layerMoveAshToRetortScales.Hide();
				m_layerMoveAshToRetortScales.Show();
				m_animGlueOut.Show();
				m_animGlueOut.Rewind(true);
				m_layerGlue.AttachTo(m_layerBowl);
			}
		}, Cursor.Type.HandAnimated);

		// Last step: finding the glove tool on the bowl. OnToolFoundFinish then leaves the scene.
		AddFindToolTask("12_glu_glove", m_layerBowl.gameObject, m_zone18FindGlue);
	}

	/// <summary>
	/// Stops every sequence and hides all of them except the roses apply and first ash-to-scales
	/// sequences, which stay visible. The scales are reset to ScalesStartPos before any restore
	/// moves them.
	/// </summary>
	private void ValidateAnimAtStart()
	{
		m_animApplyAsh.StopAndHide();
		m_animApplyBottle.StopAndHide();
		m_animApplyReceipt.StopAndHide();
		m_animApplyRoses.Stop();
		m_animAshToScales1.Stop();
		m_animAshToScales2.StopAndHide();
		m_animAttachHose.StopAndHide();
		m_animCreateAshPowder.StopAndHide();
		m_animCreateRosesPowder.StopAndHide();
		m_animFillRetort.StopAndHide();
		m_animGlueOut.StopAndHide();
		m_animLiquidMigration.StopAndHide();
		m_animMoveAshToRetort.StopAndHide();
		m_animMoveRosesToRetort.StopAndHide();
		m_animOpenBottle.StopAndHide();
		m_animOpenReceipt.StopAndHide();
		m_animOpenRetort.StopAndHide();
		m_animPourAshPowder.StopAndHide();
		m_animPourRosesPowder.StopAndHide();
		m_animRosesScales.StopAndHide();
		m_animTakeAshPowder1.StopAndHide();
		m_animTakeAshPowder2.StopAndHide();
		m_animTakeRosesPowder1.StopAndHide();
		m_layerRedLiquid.Hide();
		// The bowl is hidden and then shown again here.
		m_layerBowl.Hide();
		m_layerBowl.Show();
		m_layerAshToScales1Spoon.Hide();
		m_animAshToScales1.transform.localPosition = ScalesStartPos;
	}

	/// <summary>
	/// Hides every zone except the back portal, the recipe apply zone, the ash apply zone and the
	/// bottle apply zone. DoUpdate and the tasks decide later visibility for those.
	/// </summary>
	private void ValidateAZAtStart()
	{
		m_zone02OpenReciptFirst.Hide();
		m_zone031ApplyRoses.Hide();
		m_zone041CreateRosesPowder.Hide();
		m_zone042CreateAshPowder.Hide();
		m_zone051PourRosesPowder.Hide();
		m_zone052PourAshPowder.Hide();
		m_zone06ExchangeMortarAndScales.Hide();
		m_zone07MoveAshPowderToScales1.Hide();
		m_zone08MoveAshPowderToScales2.Hide();
		m_zone09MoveRosesPowderToScales.Hide();
		m_zone11OpenBottle.Hide();
		m_zone12OpenRetort.Hide();
		m_zone13FillRetort.Hide();
		m_zone14TakeHose.Hide();
		m_zone15MoveRosesToRetort.Hide();
		m_zone16MoveAshToRetort.Hide();
		m_zone17PourGlue.Hide();
		m_zone18FindGlue.Hide();
		m_zoneCloseRecipt.Hide();
		m_zoneOpenRecipt.Hide();
	}

	/// <summary>
	/// Plays the recipe opening and swaps in the close zone. The close zone's handler is assigned
	/// with = rather than +=, so repeated opens replace it instead of stacking handlers.
	/// </summary>
	private void OpenRecipt(MouseResponder resp)
	{
		m_zoneOpenRecipt.Hide();
		m_zoneCloseRecipt.Show();
		
		m_inputBlocker.Show();
		m_animApplyReceipt.Hide();
		PlayAnimWithSound(m_animOpenReceipt, m_sounds["open_recipt"]).onFinish += _ =>
		{
			// The handler clears onFinish on its first run, so it fires only once even though it
			// was added with +=.
			m_animOpenReceipt.onFinish = null;
			m_inputBlocker.Hide();
		};

		m_zoneCloseRecipt.onMouseClick = closeZone =>
		{
			m_zoneCloseRecipt.Hide();
			m_zoneOpenRecipt.Show();
		
			m_inputBlocker.Show();
			// Closing plays the same sequence backwards, then hides it and shows the applied
			// recipe again.
			m_animOpenReceipt.PlayBackwards();
			m_animOpenReceipt.onFinish = _ =>
			{
				m_animOpenReceipt.onFinish = null;
				m_inputBlocker.Hide();
				m_animOpenReceipt.Hide();
				m_animApplyReceipt.Show();
			};
			
			PlaySound(m_sounds["close_recipt"]);
		};
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// While neither roses nor ash has been used and one of them is the active tool, only the
		// matching apply zone is visible. For example, with 12_ash active the ash zone is shown
		// and the roses zone hidden. Any other tool leaves both zones as they were.
		if (!Tools.AlreadyBeenUsed("11_roses") && !Tools.AlreadyBeenUsed("12_ash")
		                                       && InventoryPanel.instance.activeTool != null)
		{
			if (InventoryPanel.instance.activeTool.name == "11_roses" ||
			    InventoryPanel.instance.activeTool.name == "12_ash")
			{
				m_zone032ApplyAsh.visible = InventoryPanel.instance.activeTool.name != "11_roses" &&
				                            InventoryPanel.instance.activeTool.name == "12_ash";
				m_zone031ApplyRoses.visible = InventoryPanel.instance.activeTool.name == "11_roses" &&
				                              InventoryPanel.instance.activeTool.name != "12_ash";
			}
		}

		// Only after the recipe has been opened, the bottle zone's depth follows the active tool:
		// the ACTIVE depth when the bottle tool is held, NORMAL otherwise.
		if (m_zone10ApplyBottle.visible)
		{
			if (GameState.Has(GS_RECIPT_OPENED))
			{
				if (InventoryPanel.instance.activeTool != null &&
				    InventoryPanel.instance.activeTool.name == "12_hallucinations_puder")
				{
					m_zone10ApplyBottle.z = ZONE_APPLY_BOTTLE_ACTIVE_Z;
				}
				else
				{
					m_zone10ApplyBottle.z = ZONE_APPLY_BOTTLE_NORMAL_Z;
				}
			}
		}

		UpdateHoseInDrag();
	}

	/// <summary>
	/// Runs every frame from DoUpdate.
	/// </summary>
	private void UpdateHoseInDrag()
	{
		if (m_hoseInDrag)
		{
			float distance = Vector2.Distance(m_layerHose.globalPos, m_layerHoseShadow.globalPos);
			// Opacity is (50 - clamp(d, 0, 50)) / 50. At a distance of 20 it is 0.6, and at 50 or
			// more it is 0.
			m_layerHoseShadow.opacity =
				(HOSE_SHADOW_VISIBLE_RADIUS - Mathf.Clamp(distance, 0, HOSE_SHADOW_VISIBLE_RADIUS)) /
				HOSE_SHADOW_VISIBLE_RADIUS;
			// The dragged hose is moved to HOSE_IN_DRAG_Z every frame while the drag lasts.
			m_layerHose.transform.SetZ(HOSE_IN_DRAG_Z);
		}
		else if (GameState.Has(GS_HOSE_ATTACHED))
		{
			// Once attached, the hose and its shadow are hidden every frame. Before pickup the
			// shadow is kept fully opaque.
			m_layerHose.Hide();
			m_layerHoseShadow.Hide();
		}
		else
		{
			m_layerHoseShadow.opacity = 1.0f;
		}
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		// After a tool is found, the scene schedules a move to m_returnLocationID, with 2.0 as the
		// delay argument.
		GoToLevelAt(2.0f, m_returnLocationID);
	}

	public override Vector2? GlobalHintCandidate()
	{
		// With no candidate from the base, the hint points at the back portal and records the
		// transition and portal hint flags.
		Vector2? ret = base.GlobalHintCandidate();
		if (ret == null)
		{
			ret = m_portalBack.globalPos;
			GameState.Set(GS_IS_TRANSITION_HINTED);
			GameState.Set(GS_IS_PORTAL_HINTED, m_portalBack.name);
		}
		else if (Tools.HaveAlive("12_resipt_glu"))
		{
			ret = m_zone01ApplyRecipt.globalPos;
            if (Profiles.current.options.gameType == GameType.MouseGesture)
			{
				GameState.Set(GS_IS_APPLY_TOOL_TASK_HINTED, "12_resipt_glu");
			}
		}

		return ret;
	}
}
