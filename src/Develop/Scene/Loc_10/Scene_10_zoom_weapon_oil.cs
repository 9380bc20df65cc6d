/*
 * Turns the plain sponge into the buttery sponge and lets the player take the first chainlet
 * piece. The scene disables itself once both the buttery sponge and the chainlet flag exist.
 * Whichever outcome comes last checks for the other one, so the order in which the player does
 * them does not matter.
 */
using UnityEngine;

public class Scene_10_zoom_weapon_oil : ZoomSceneRound
{
	public const string GS_CHAINLET_FOUND = "10_zoom_weapon_chainlet_found";
	
	//---------------------------------------
	//  LAYERS
	//---------------------------------------

	[SerializeField] ActiveZone m_zoneApplySponge;
	[SerializeField] ActiveZone m_zoneTakeChain;
	[SerializeField] CompositionSequence m_animationApplySponge;
	[SerializeField] Sprite m_layerChain;
	
	//---------------------------------------
	//  INITIALIZATION
	//---------------------------------------
	
	public override void Awake()
	{
		base.Awake();
		m_animationApplySponge.Stop();
	}
	
	public override void Start()
	{ 
		base.Start();
		
		AddApplyToolTask("10_sponge", m_zoneApplySponge, 
			(task) => 
			{ 
				m_zoneApplySponge.Hide();
				// The visit stays flagged as needed from the moment the sponge is applied until
				// AddToolSponge actually grants the buttery sponge.
				isNeededVisit = true;

				if(!task.complete)
				{
					PlayAnimWithSound(m_animationApplySponge, "10/10_zoom_weapon_oil").onFinish += 
						(finish) => 
						{
							AddToolSponge();
						};
				}
				else
				{
					// If the buttery sponge was never received, it is granted here, and the
					// animation is rewound to its resting state.
					if(!Tools.Have("10_buttery_sponge"))
					{ AddToolSponge(); }

					m_animationApplySponge.Rewind(false);
				}
			
			}, "10_zoom_weapon_oil_zone_apply_sponge", ignoreIfApplied: false);
		
		AddFindToolTask("10_chainlet#1", m_layerChain.gameObject, m_zoneTakeChain, 
			(task) => 
			{
				if(!task.complete)
				{
					GameState.Set(GS_CHAINLET_FOUND);
					// Disable here only if the buttery sponge is already held; otherwise the
					// AddToolSponge callback handles it.
					if(Tools.Have("10_buttery_sponge"))
					{ Disable(); }

				}
			});
	}

	/// <summary>
	/// Clears the needed-visit flag and shows the found screen. When the screen closes, the scene
	/// disables if the chainlet was already taken.
	/// </summary>
	private void AddToolSponge()
	{
		isNeededVisit = false;
		ToolFoundScreen.Show(Tools.Add("10_buttery_sponge"), (tfs)=>
			{
				if(GameState.Has(GS_CHAINLET_FOUND))
				{ Disable(); }
			});
	}
}
