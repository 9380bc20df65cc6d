/*
 * Runs the chest close-up of the den as a dressing scene that returns to "10_order_den". Three
 * trigger zones open the case, the bag and the cloth. Each plays its animation with sound only the
 * first time, tracked by a game-state flag, and on later entries jumps the animation to its end.
 * Either way the zone then marks its dressing item ready. A lockcrack mini-game guards the cover.
 * Once the mini-game's completion flag exists, ValidateLayers opens the cover one time and sets
 * GS_COVER_OPENED, which the den scene reads to show its open-chest layer.
 */
using System;
using UnityEngine;

public class Scene_10_order_den_ho : DressingScene
{
	public const string GS_CASE_OPENED = "10_ho_case_opened";
	public const string GS_BAG_OPENED = "10_ho_bag_opened";
	public const string GS_CLOTH_MOVED = "10_ho_cloth_moved";
	public const string GS_COVER_OPENED = "10_ho_cover_opened";
	
	[SerializeField]
	ActiveZone m_zoneMgLock;
	
	[SerializeField]
	ActiveZone m_zoneOpenChest;
	
	[SerializeField]
	ActiveZone m_zoneOpenBag;
	
	[SerializeField]
	ActiveZone m_zoneMoveCloth;
	
	[SerializeField]
	CompositionSequence m_animationCloth;
	
	[SerializeField]
	CompositionSequence m_animationIdle;
	
	[SerializeField]
	CompositionSequence m_animationOpenBag;
	
	[SerializeField]
	CompositionSequence m_animationOpenCase;
	
	[SerializeField]
	CompositionSequence m_animationOpenDoor;
	
	[SerializeField]
	Sprite m_layerRope;
	
	[SerializeField]
	Sprite m_layerMaskBox;
	
	[SerializeField]
	DressingItem m_itemBallOfThead;
	
	[SerializeField]
	DressingItem m_itemChaplet;
	
	[SerializeField]
	DressingItem m_itemApron;
	
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "10_order_den";
		
		m_animationCloth.Stop();
		m_animationIdle.ShowAndPlay();
		m_animationOpenBag.Stop();
		m_animationOpenCase.Stop();
		m_animationOpenDoor.Rewind();
		m_animationOpenDoor.Stop();
		m_itemBallOfThead.Hide();
		
		CreateLockcrackLink(m_zoneMgLock, "10_mg_lockcrack");
	}

	public override void Start()
	{
		base.Start();
		
		// The shadows panel stays hidden unless hint info is being collected, and it is shown
		// again once the cover is open.
		if (!GlobalHint.NeedCollectGameInfo)
			ShadowsPanel.Instance.HideThis();
		
		GenericPanel<InventoryPanel>.Show();
		
		AddTriggerTask(m_zoneOpenChest, delegate(Task task) {
			m_zoneOpenChest.Hide();
			
			if (GameState.SetIfNot(GS_CASE_OPENED))
			{
				// On the first opening the chaplet becomes ready only after the animation ends. On
				// later entries the double Rewind call puts the case straight into its opened
				// state.
				PlayAnimWithSound( m_animationOpenCase, "10/10_zoom_chest_case", false).onFinish += delegate (CompositionSequence finish) {
					m_itemChaplet.Ready = true;
					m_layerMaskBox.Show();
				};
			}
			else
			{
				m_itemChaplet.Ready = true;
				m_layerMaskBox.Show();
				m_animationOpenCase.Rewind();
				m_animationOpenCase.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
		
		
		AddTriggerTask(m_zoneOpenBag, delegate(Task task) {
			m_zoneOpenBag.Hide();
			
			if (GameState.SetIfNot(GS_BAG_OPENED))
			{
				PlayAnimWithSound( m_animationOpenBag, "10/10_zoom_chest_anim_open_bag", false).onFinish += delegate (CompositionSequence anim) {
					m_itemBallOfThead.Ready = true;
					m_itemBallOfThead.Show();
					m_layerRope.Hide();
				};
				// The ball of thread stays hidden and unready until the bag animation finishes.
				m_itemBallOfThead.Hide();
			}
			else
			{
				m_itemBallOfThead.Ready = true;
				m_itemBallOfThead.Show();
				m_animationOpenBag.Rewind();
				m_animationOpenBag.Rewind(true);
				
				m_layerRope.Hide();
			}
		}, Cursor.Type.HandAnimated);
		
		
		AddTriggerTask(m_zoneMoveCloth, delegate(Task task) {
			m_zoneMoveCloth.Hide();
			
			if (GameState.SetIfNot(GS_CLOTH_MOVED))
			{
				PlayAnimWithSound( m_animationCloth, "10/10_zoom_chest_cloth", false ).onFinish += delegate (CompositionSequence resp) {
					m_inputBlocker.Hide();
					m_itemApron.Ready = true;
				};
				
				// Input is blocked while the cloth animation plays and unblocked when it finishes,
				// together with the apron becoming ready.
				m_inputBlocker.Show();
			}
			else
			{
				m_itemApron.Ready = true;
				m_animationCloth.Rewind();
				m_animationCloth.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
		
		ValidateLayers();
	}

	public override void OnComplete()
	{
		base.OnComplete();
		// Finishing the scene selects the nurse as the current dressing character, but only once
		// the den note has been found.
		if (GameState.Has("10_order_den_note_already_found"))
			GameState.Set("dressing_room_current_character", "nurse");
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// The door animation plays only on the first pass after the lockcrack completes; the
		// inventory swaps for the shadows panel when it ends. Later passes jump the doors to the
		// open state and make the same swap at once.
		if (GameState.Has("10_mg_lockcrack_complete") && GameState.SetIfNot(GS_COVER_OPENED))
		{
            PlayAnimWithSound(m_animationOpenDoor, "10/10_zoom_chest_open_doors", false).onFinish += (anim) =>
            {
			    GenericPanel<InventoryPanel>.Hide();
			    ShadowsPanel.Instance.ShowThis();
            };
        }
		else if (GameState.Has(GS_COVER_OPENED))
		{
			m_animationOpenDoor.Rewind(true);
			GenericPanel<InventoryPanel>.Hide();
			ShadowsPanel.Instance.ShowThis();
		}
	}
	
	/// <summary>
	/// The hint points at the lock zone while it is visible, and after that defers to the base
	/// hint.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		if (!m_zoneMgLock.visible)
			return base.GlobalHintCandidate();
		return m_zoneMgLock.globalPos;
	}
}
