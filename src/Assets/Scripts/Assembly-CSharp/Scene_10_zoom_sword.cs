/*
 * Runs the sword close-up. The buttery sponge and the mini crowbar are applied to two overlapping
 * zones, and DoUpdate reorders the zones by the tool that is held. When both application tasks
 * complete, a composite task reveals a symbols tip zone and marks the spider mini-game as needing
 * a visit. Finding the chainlet sets GS_CHAINLET_FOUND, which the den scene reads to hide its
 * green chain layer.
 */
using UnityEngine;

public class Scene_10_zoom_sword : ZoomSceneWide
{
	public const string GS_CHAINLET_FOUND = "10_zoom_sword_chainlet_found";
	
	/// <summary>
	/// The zone for the held tool gets the new z and the other zone the old one, so the two
	/// overlapping zones swap order when a different tool is selected.
	/// </summary>
	public const float ZONE_APPLY_TOOLS_Z_NEW = -550;
	public const float ZONE_APPLY_TOOLS_Z_OLD = -500;

	[SerializeField]
	ActiveZone m_zoneApplyCrowbar;
	
	[SerializeField]
	ActiveZone m_zoneApplySponge;
	
	[SerializeField]
	ActiveZone m_zoneFindChainlet;
	
	[SerializeField]
	ActiveZone m_zoneTip;
	
	[SerializeField]
	CompositionSequence m_animationApplyCrowbar;
	
	[SerializeField]
	CompositionSequence m_animationApplySponge;
	
	[SerializeField]
	CompositionSequence m_animationReflection;
	
	[SerializeField]
	CompositionSequence m_animationReflection1;
	
	[SerializeField]
	CompositionSequence m_animationReflection2;
	
	[SerializeField]
	CompositionSequence m_animationReflection3;
	
	[SerializeField]
	Sprite m_layerChain;

	public override void Awake()
	{
		base.Awake();
		
		m_animationApplyCrowbar.Stop();
		m_animationApplySponge.Stop();
		m_zoneTip.Hide();
	}

	public override void Start()
	{
		base.Start();
		
		 PlayRandomAnimation(
			3,
			9,
			m_animationReflection,
			m_animationReflection1,
			m_animationReflection2,
			m_animationReflection3
		);
		
 		ShowTipOnClick( m_zoneTip, "10_zoom_sword_on_symbols_found");
 		 		
 		Task applySponge = AddApplyToolTask("10_buttery_sponge", m_zoneApplySponge, delegate(Task task) {
 			m_zoneApplySponge.Hide();
 			
			// On the first application the animation plays and is destroyed when it ends. If the
			// task is already complete, the animation is destroyed at once.
			if (!task.complete)
			{
				PlayAnimWithSound( m_animationApplySponge, "10/10_zoom_sword_rust", false).onFinish += delegate (CompositionSequence finish) {
					m_animationApplySponge.Destroy();
				};
			}
			else
			{
				m_animationApplySponge.Destroy();
			}
 		}, "10_zoom_sword_on_rust_click", false);
 		
 		Task applyCrowbar = AddApplyToolTask("10_mini_crowbar", m_zoneApplyCrowbar, delegate(Task task) {
 			m_zoneApplyCrowbar.Hide();
 			
			if (!task.complete)
			{
				PlayAnimWithSound( m_animationApplyCrowbar, "10/10_zoom_sword_cap", false).onFinish += delegate (CompositionSequence finish) {
					m_animationApplyCrowbar.Destroy();
				};
			}
			else
			{
				m_animationApplyCrowbar.Destroy();
			}
 		}, "10_zoom_sword_on_apply_crowbar_zone", false);
 		
 		// The composite task's name joins the two task names, and it completes when both tool
 		// tasks have completed.
 		Task crowbarAndSponge = MakeCompositeTask(applySponge.name + applyCrowbar.name, applySponge, applyCrowbar);
 		
 		crowbarAndSponge.onComplete += delegate (Task task) {
 			m_zoneTip.Show();	
 			SetNeedToVisitScene("10_mg_spider");
 		};
 		
 		AddFindToolTask("10_chainlet#2", m_layerChain.gameObject, m_zoneFindChainlet, delegate (Task task) {
			// The found flag is set only on the first pick-up, not when an already complete task
			// is replayed.
			if (!task.complete)
			{
				GameState.Set(GS_CHAINLET_FOUND, true);
			}
 		});
	}

	private bool IsFinish()
	{
		return Tools.AlreadyBeenUsed("10_buttery_sponge") && Tools.AlreadyBeenUsed("10_mini_crowbar");
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// Z is adjusted only while a tool is held and one or both tools are still unused.
		if (GenericPanel<InventoryPanel>.instance.activeTool != null && !IsFinish())
		{
			if (GenericPanel<InventoryPanel>.instance.activeTool.name == "10_mini_crowbar")
			{
				m_zoneApplyCrowbar.z = ZONE_APPLY_TOOLS_Z_NEW;
				m_zoneApplySponge.z = ZONE_APPLY_TOOLS_Z_OLD;
			}
			else if (GenericPanel<InventoryPanel>.instance.activeTool.name == "10_buttery_sponge")
			{
				m_zoneApplySponge.z = ZONE_APPLY_TOOLS_Z_NEW;
				m_zoneApplyCrowbar.z = ZONE_APPLY_TOOLS_Z_OLD;
			}
		}
		
		// This is checked on every update, so the journal page is added on every frame once both
		// tools have been used.
		if (IsFinish())
		{
			Screen.AddPageToJournal("chapter_02/10_zoom_sword_note");
		}
	}
}
