/*
 * Runs the sun-lock puzzle: six sector sprites become SunSector objects inside a SunLock, Start
 * scrambles them, and the player restores them with six triangle zones. Each triangle swaps a
 * fixed pair of slots. The triangles stay hidden and the minigame panel stays off until the
 * "22_sunray" tool is applied. When every sector is back on its base slot, SunLock raises
 * onUnlock, which records GS_UNLOCKED and plays the opening. The opening's finish starts the valve
 * and lock animations, and the lock's finish calls OnComplete.
 */
using UnityEngine;
using System;

public class Scene_22_mg_sun : MinigameScene
{
	public const string GS_UNLOCKED = "mg_22_sun_unlocked";

	private const float rotationTime = 1f;

	[SerializeField] private Sprite m_layerSectorKometa;
	[SerializeField] private Sprite m_layerSectorMeteor;
	[SerializeField] private Sprite m_layerSectorMoon;
	[SerializeField] private Sprite m_layerSectorSaturn;
	[SerializeField] private Sprite m_layerSectorStars;
	[SerializeField] private Sprite m_layerSectorSun;

	[SerializeField] private Sprite m_layerCometLight;
	[SerializeField] private Sprite m_layerMeteorLight;
	[SerializeField] private Sprite m_layerMoonLight;
	[SerializeField] private Sprite m_layerSaturnLight;
	[SerializeField] private Sprite m_layerStarLight;
	[SerializeField] private Sprite m_layerSunLight;

	[SerializeField] private Sprite m_layerLightCometCorn;
	[SerializeField] private Sprite m_layerLightMeteorCorn;
	[SerializeField] private Sprite m_layerLightMoonCorn;
	[SerializeField] private Sprite m_layerLightSaturnCorn;
	[SerializeField] private Sprite m_layerLightStarCorn;
	[SerializeField] private Sprite m_layerLightSunCorn;

	[SerializeField] private ActiveZone m_zoneTriangle01;
	[SerializeField] private ActiveZone m_zoneTriangle02;
	[SerializeField] private ActiveZone m_zoneTriangle03;
	[SerializeField] private ActiveZone m_zoneTriangle04;
	[SerializeField] private ActiveZone m_zoneTriangle05;
	[SerializeField] private ActiveZone m_zoneTriangle06;

	[SerializeField] private ActiveZone m_portalForward;

	[SerializeField] private ActiveZone m_zoneApplySunrays;

	[SerializeField] private CompositionSequence m_animLeftRay;
	[SerializeField] private CompositionSequence m_animLightGr;
	[SerializeField] private CompositionSequence m_animRightRay;
	[SerializeField] private CompositionSequence m_animRightTopRay;
	[SerializeField] private CompositionSequence m_animTopRay;

	[SerializeField] private CompositionSequence m_animRay1;
	[SerializeField] private CompositionSequence m_animRay2;
	[SerializeField] private CompositionSequence m_animRay3;
	[SerializeField] private CompositionSequence m_animRay4;
	[SerializeField] private CompositionSequence m_animRay5;
	[SerializeField] private CompositionSequence m_animRay6;

	[SerializeField] private CompositionSequence m_animOpening;
	[SerializeField] private CompositionSequence m_animLock;
	[SerializeField] private CompositionSequence m_animValve;

	//--------------------------------------------------------------------------
	private SunSector m_tempSector1;
	private SunSector m_tempSector2;

	private SunLock sunLock;

	//--------------------------------------------------------------------------
	public Scene_22_mg_sun()
	{
		
	}

	//--------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_portalForward.Hide();

		m_returnLocationID = "22_university_park";

		CreateLevelLink(m_portalForward, "23_astrolog_tower", Cursor.Type.MoveUp);

		// The array index equals the base slot, sun 0 to comet 5, so the lock is solved when each
		// sector returns to the index it gets here.
		SunSector[] sectors = new SunSector[6];

		sectors[0] = new SunSector(m_layerSectorSun, m_layerSunLight, m_layerLightSunCorn, 0);
		sectors[1] = new SunSector(m_layerSectorMeteor, m_layerMeteorLight, m_layerLightMeteorCorn, 1);
		sectors[2] = new SunSector(m_layerSectorMoon, m_layerMoonLight, m_layerLightMoonCorn, 2);
		sectors[3] = new SunSector(m_layerSectorStars, m_layerStarLight, m_layerLightStarCorn, 3);
		sectors[4] = new SunSector(m_layerSectorSaturn, m_layerSaturnLight, m_layerLightSaturnCorn, 4);
		sectors[5] = new SunSector(m_layerSectorKometa, m_layerCometLight, m_layerLightCometCorn, 5);

		sunLock = new SunLock(sectors);

		// Already solved: the sectors are hidden, the opening, valve and lock sequences are
		// rewound, and the triangles get no click handlers, so clicking them swaps nothing.
		if(GameState.Has(GS_UNLOCKED))
		{
			HideSectors();

			m_animOpening.Rewind(false);
			m_animOpening.Rewind(true);

			m_animValve.Rewind(false);
			m_animValve.Rewind(true);

			m_animLock.Rewind(false);
			m_animLock.Rewind(true);

		}else {
			// Pairs are 1-based slots two apart: triangle 1 swaps 3 and 5, 2 swaps 4 and 6, 3
			// swaps 1 and 5, 4 swaps 2 and 6, 5 swaps 1 and 3, and 6 swaps 2 and 4. The press
			// animation plays even when SunLock ignores the swap because a sector is still
			// turning.
			m_zoneTriangle01.onMouseClick += delegate(MouseResponder Task) 
			{
				sunLock.SwapSectors(3, 5, rotationTime);
				
				PlayAnimWithSound(m_animRay1, "22_mg_sun/22_mg_sun_ray_press");
			};

			m_zoneTriangle02.onMouseClick += delegate(MouseResponder Task)
			{
				sunLock.SwapSectors(4, 6, rotationTime);

				PlayAnimWithSound(m_animRay2, "22_mg_sun/22_mg_sun_ray_press");
			};

			m_zoneTriangle03.onMouseClick += delegate(MouseResponder Task)
			{
				sunLock.SwapSectors(1, 5, rotationTime);

				PlayAnimWithSound(m_animRay3, "22_mg_sun/22_mg_sun_ray_press");
			};

			m_zoneTriangle04.onMouseClick += delegate(MouseResponder Task)
			{
				sunLock.SwapSectors(2, 6, rotationTime);

				PlayAnimWithSound(m_animRay4, "22_mg_sun/22_mg_sun_ray_press");
			};

			m_zoneTriangle05.onMouseClick += delegate(MouseResponder Task)
			{
				sunLock.SwapSectors(1, 3, rotationTime);

				PlayAnimWithSound(m_animRay5, "22_mg_sun/22_mg_sun_ray_press");
			};

			m_zoneTriangle06.onMouseClick += delegate(MouseResponder Task)
			{
				sunLock.SwapSectors(2, 4, rotationTime);

				PlayAnimWithSound(m_animRay6, "22_mg_sun/22_mg_sun_ray_press");
			};
		}

		// The triangles are shown only by the sunray task in Start.
		m_zoneTriangle01.Hide();
		m_zoneTriangle02.Hide();
		m_zoneTriangle03.Hide();
		m_zoneTriangle04.Hide();
		m_zoneTriangle05.Hide();
		m_zoneTriangle06.Hide();

        m_animTopRay.Stop();
		m_animRightRay.Stop();
		m_animRightTopRay.Stop();
		m_animLeftRay.Stop();

		// When the insertion rays end, rays 1, 3, 5 and 2 replace them as the standing beams.
		m_animLeftRay.onFinish += delegate(CompositionSequence action) 
		{
			m_animRay1.ShowAndPlay();
			m_animRay3.ShowAndPlay();
			m_animRay5.ShowAndPlay();
			m_animRay2.ShowAndPlay();

			m_animLeftRay.StopAndHide();
			m_animRightRay.StopAndHide();
			m_animTopRay.StopAndHide();
			m_animRightTopRay.StopAndHide();
		};

		m_animLightGr.Stop();
		m_animRay1.Stop();
		m_animRay2.Stop();
		m_animRay3.Stop();
		m_animRay4.Stop();
		m_animRay5.Stop();
		m_animRay6.Stop();

		if (!Tools.AlreadyBeenUsed ("22_sunray")) 
		{
			m_animRay1.Hide();
			m_animRay3.Hide();
			m_animRay5.Hide();
			m_animRay2.Hide();
		}

		// Valve and lock start together, and only the lock's finish completes the minigame.
		m_animOpening.onFinish += delegate(CompositionSequence action) 
		{
            PlayAnimWithSound(m_animValve, "22_mg_sun/22_mg_sun_valve");
			
			var anim = PlayAnimWithSound(m_animLock, "22_mg_sun/22_mg_sun_lock");
			anim.onFinish += delegate(CompositionSequence anim2) 
			{
				OnComplete();
			};
		};

		m_animOpening.StopAndHide();
		m_animLock.Stop();
		m_animValve.Stop();
	}

	//--------------------------------------------------------------------------
	public override void Start()
	{
		base.Start();

		// The minigame is not playable until the sunray is applied, so the inventory is shown
		// instead of the minigame panel.
		readyToPlay = false;

		MinigamePanel.Hide();
		InventoryPanel.Show();

		// Instant swaps set angle and lights directly and never raise onNormalized, so no unlock
		// check runs. Starting from [s0..s5], (1,5) gives [s4,s1,s2,s3,s0,s5], (3,5) gives
		// [s4,s1,s0,s3,s2,s5], (2,4) gives [s4,s3,s0,s1,s2,s5], and (4,6) gives
		// [s4,s3,s0,s5,s2,s1]. That leaves no sector on its base slot.
		sunLock.SwapSectors(1, 5, 0f);
		sunLock.SwapSectors(3, 5, 0f);
		sunLock.SwapSectors(2, 4, 0f);
		sunLock.SwapSectors(4, 6, 0f);
        
        AddApplyToolTask("22_sunray", m_zoneApplySunrays, delegate(Task task) 
		{
			m_zoneApplySunrays.Hide();
			m_zoneTriangle01.Show();
			m_zoneTriangle02.Show();
			m_zoneTriangle03.Show();
			m_zoneTriangle04.Show();
			m_zoneTriangle05.Show();
			m_zoneTriangle06.Show();
			
			// task.complete means the tool was applied on an earlier visit, so the beams are shown
			// at once instead of replaying the insertion.
			if (!task.complete) 
			{
				m_inputBlocker.Show();
                PlaySound("22_mg_sun/22_mg_sun_rays_insert");

				// Input is blocked for the longest insertion animation, so no triangle can be
				// clicked while the rays appear.
				var delay = Mathf.Max(m_animTopRay.duration, m_animLeftRay.duration, m_animRightRay.duration,
                                      m_animRightRay.duration, m_animRightTopRay.duration, m_animLightGr.duration);
				
				AddTimer(delay, delegate(Timer t) 
				{
					m_inputBlocker.Hide();
				});
				
				m_animTopRay.Play();
				m_animLeftRay.Play();
				m_animRightRay.Play();
				m_animRightTopRay.Play();
				
				PlayAnimWithSound(m_animLightGr, "22_mg_sun/22_mg_sun_light_gr");
			} else 
			{
				m_animRay1.Show();
				m_animRay3.Show();
				m_animRay5.Show();
				m_animRay2.Show();
				m_animLightGr.Rewind(true);
			}
			
			readyToPlay = true;
			
			MinigamePanel.Show();
			InventoryPanel.Hide();
			
		}, "22_mg_sun_no_rays");

		// Records GS_UNLOCKED so later loads take Awake's solved branch. The opening played here
		// also fires the valve and lock chain wired in Awake.
		sunLock.onUnlock += delegate() 
		{
			HideSectors();

			GameState.Set(GS_UNLOCKED);

			var anim = PlayAnimWithSound(m_animOpening, "22_mg_sun/22_mg_sun_opening");
			anim.onFinish += delegate(CompositionSequence anim2) 
			{
				ShowTip("22_mg_sun_completed");
			};
		};
	}

	//--------------------------------------------------------------------------
	public void HideSectors()
	{
		// Sectors vanish at once while their light layers fade out.
		m_layerSectorKometa.Hide();
		m_layerSectorMeteor.Hide();
		m_layerSectorMoon.Hide();
		m_layerSectorSaturn.Hide();
		m_layerSectorStars.Hide();
		m_layerSectorSun.Hide();

		m_layerLightCometCorn.FadeOutAndHide();
		m_layerLightMeteorCorn.FadeOutAndHide();
		m_layerLightMoonCorn.FadeOutAndHide();
		m_layerLightSaturnCorn.FadeOutAndHide();
		m_layerLightStarCorn.FadeOutAndHide();
		m_layerLightSunCorn.FadeOutAndHide();
	}

	//--------------------------------------------------------------------------
	public override void OnComplete()
	{
		// Marks completion under the scene name plus the completion suffix, then leaves through
		// the portal linked to the astrolog tower.
		GameState.SetIfNot(name + SUFIX_COMPLETE);
		GoToLevel(m_portalForward);
	}
	
	//--------------------------------------------------------------------------
	public override void OnSkip()
	{
		// Replays the Start scramble in reverse, turning [s4,s3,s0,s5,s2,s1] back into [s0..s5].
		// Each swap takes 1 s and they start 2 s apart, so SunLock's busy check drops none of
		// them. The last swap's normalize raises onUnlock, and the base skip runs at 15 s.
		sunLock.SwapSectors(4, 6, 1f);
		AddTimer(2f, delegate(Timer action) 
		{
			sunLock.SwapSectors(2, 4, 1f);
		});
		
		AddTimer(4f, delegate(Timer action) 
		{
			sunLock.SwapSectors(3, 5, 1f);
		});
		
		AddTimer(6f, delegate(Timer action) 
		{
			sunLock.SwapSectors(1, 5, 1f);
		});

		AddTimer(15f, delegate(Timer action) 
		{
			base.OnSkip();
		});
	}
}
