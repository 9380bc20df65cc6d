/*
 * Runs a climbing minigame. After the glove item is applied, the player stops two sliding hand
 * buttons on their bars, taking turns, and each hit lifts the left or right glove. StartGame wires
 * the two click handlers. A hit lifts one glove, passes the turn to the other track and retunes
 * difficulty through UpdateParameters, while a miss queues a backward slide. DoUpdate runs each
 * frame; it turns glove heights and penalties into scrolling of the wall rows and scenery and
 * keeps m_distanceFromStart as climb progress. Past 8000 units OnComplete calls FinishClimbing,
 * which may play a cutscene before loading the forest level.
 */
using System;
using UnityEngine;

public class Scene_11_mg_the_wall : MinigameScene
{
	public const string GS_MAP_WAS_HIDDEN = "11_mg_the_wall_map_was_hidden";

	public const string GS_CLIMBIG_WAS_FINISHED = "11_mg_the_wall_climbing_was_finished";

	public const string MOVIE_11_CUTSCENE_THE_WALL = "11_cutscene_the_wall";

	public const float MOVIE_DURATION_11_CUTSCENE_THE_WALL = 10f;

	public const string GS_MOVIE_WAS_SHOWN = "11_mg_the_wall_cutscene_video_was_shown";

	private const float slideBarSpeed = 400f;

	private const float Speed = 10f;

	private const float TORCH_SOUND_RADIUS = 540f;

	[SerializeField]
	private Sprite m_layerCloud;

	[SerializeField]
	private Sprite m_layerGloveLeft;

	[SerializeField]
	private Sprite m_layerGloveRight;

	[SerializeField]
	private Sprite m_layerGreenBarLeft;

	[SerializeField]
	private Sprite m_layerGreenBarRight;

	[SerializeField]
	private Sprite m_layerHandButtonLeft;

	[SerializeField]
	private Sprite m_layerHandButtonRight;

	[SerializeField]
	private Sprite m_layerLight3;

	[SerializeField]
	private Sprite m_layerMagicFog;

	[SerializeField]
	private Sprite m_layerMiddle;

	[SerializeField]
	private Sprite m_layerRedBarLeft;

	[SerializeField]
	private Sprite m_layerRedBarRight;

	[SerializeField]
	private Sprite m_layerStar;

	[SerializeField]
	private Sprite m_layerStoneBrick;

	[SerializeField]
	private Sprite m_layerTopSnow;

	[SerializeField]
	private Sprite m_layerWindow1;

	[SerializeField]
	private Sprite m_layerWindow2;

	[SerializeField]
	private Sprite m_layerWindow3;

	[SerializeField]
	private Sprite m_layerWindow4;

	[SerializeField]
	private Sprite m_layerWindow5;

	[SerializeField]
	private Sprite m_layerWindow6;

	[SerializeField]
	private Sprite m_layerWindow7;

	[SerializeField]
	private Sprite m_layerWindow8;

	[SerializeField]
	private Sprite m_layerWoodFire;

	[SerializeField]
	private Sprite m_layerSky;

	[SerializeField]
	private Sprite m_layerWallUp;

	[SerializeField]
	private Sprite m_layerWall3;

	[SerializeField]
	private Sprite m_layerWall4;

	[SerializeField]
	private Sprite m_layerHandButtonLeftLight;

	[SerializeField]
	private Sprite m_layerHandButtonRightLight;

	[SerializeField]
	private ActiveZone m_zoneRedBarLeft;

	[SerializeField]
	private ActiveZone m_zoneRedBarRight;

	[SerializeField]
	private ActiveZone m_zoneApplyGloves;

	[SerializeField]
	private GameObject row1;

	[SerializeField]
	private GameObject row2;

	[SerializeField]
	private GameObject row3;

	[SerializeField]
	private CompositionSequence m_animRoot;

	[SerializeField]
	private CompositionSequence m_animGlove;

	[SerializeField]
	private CompositionSequence m_animHandButton;

	[SerializeField]
	private CompositionSequence m_animSkyIdle4;

	[SerializeField]
	private GameContainer m_gameContainerWall;

	[SerializeField]
	private GameObject m_torch;

	/// <summary>
	/// Per-frame scroll step. It is 10 while climbing and -30 during a penalty slide, and the sign
	/// flip makes every scrolled layer move up instead of down.
	/// </summary>
	private float m_movementSpeed = 10f;

	private GloveTrack_11_mg_the_wall m_gloveTrackLeft;

	private GloveTrack_11_mg_the_wall m_gloveTrackRight;

	/// <summary>
	/// Climb progress in scroll units. It grows by m_movementSpeed each scrolled frame and shrinks
	/// during penalty slides, and it drives the difficulty tiers and completion at 8000.
	/// </summary>
	private float m_distanceFromStart;

	/// <summary>
	/// Remaining scroll for the current movement. Positive means scroll forward, below -100 means a
	/// penalty slide is still running, and values in between count as settled.
	/// </summary>
	private float m_distanceToMove;

	/// <summary>
	/// Consecutive misses. Any hit resets it, and from the second miss on, a miss becomes a slide
	/// all the way back that DoUpdate ends with Restart.
	/// </summary>
	private int m_faultCount;

	private bool m_torchSoundIsPlaying;

	private GameObject[] m_bRows;

	/// <summary>
	/// Starts true, so DoUpdate skips the climb and UpdateParameters does nothing until StartGame
	/// clears it. FinishClimbing sets it again.
	/// </summary>
	private bool m_finished = true;

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "11_street_night";
		m_gloveTrackLeft = new GloveTrack_11_mg_the_wall(m_layerHandButtonLeft, m_layerGreenBarLeft, m_layerRedBarLeft, m_zoneRedBarLeft);
		m_gloveTrackRight = new GloveTrack_11_mg_the_wall(m_layerHandButtonRight, m_layerGreenBarRight, m_layerRedBarRight, m_zoneRedBarRight);
		m_layerMagicFog.Hide();
		m_layerMiddle.Hide();
		m_layerStar.Hide();
		m_layerStoneBrick.Hide();
		m_layerTopSnow.Hide();
		m_layerWoodFire.Hide();
		m_layerCloud.Hide();
		m_zoneApplyGloves.Show();
		m_layerGloveLeft.Hide();
		m_layerGloveRight.Hide();
		m_gloveTrackLeft.Hide();
		m_gloveTrackRight.Hide();
		m_animGlove.StopAndHide();
		m_animHandButton.StopAndHide();
		m_animSkyIdle4.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		// Input stays off until the glove item is applied to m_zoneApplyGloves, whose callback
		// swaps the panels and calls StartGame.
		readyToPlay = false;
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		AddApplyToolTask("10_glove", m_zoneApplyGloves, delegate
		{
			m_zoneApplyGloves.Hide();
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			StartGame();
		}, "11_mg_wall_click_on_wall");
		// A scene already marked complete goes straight to OnComplete, which loads the next level
		// instead of replaying the minigame.
		if (GameState.Has(base.name + GameScene.SUFIX_COMPLETE))
		{
			OnComplete();
		}
	}

	public void StartGame()
	{
		readyToPlay = true;
		// The three wall rows are scrolled together and recycled by DoUpdate as they leave the
		// screen.
		m_bRows = new GameObject[3];
		m_bRows[0] = row1;
		m_bRows[1] = row2;
		m_bRows[2] = row3;
		m_zoneRedBarLeft.onMouseClick += delegate
		{
			// On a hit, the glove rises by the hand button's pos.y over one second and the glove
			// animation plays 100 units below it. The turn then passes to the right track.
			if (m_gloveTrackLeft.CheckButtonState())
			{
				PlaySound(m_sounds["moving"], false);
				MoveTo(m_layerGloveLeft.gameObject, new Vector3(m_layerGloveLeft.pos.x, m_layerGloveLeft.pos.y + m_layerHandButtonLeft.pos.y, m_layerGloveLeft.z), 1f, delegate
				{
					m_animGlove.StopAndHide();
					m_animGlove.globalPos = m_layerGloveLeft.globalPos + new Vector2(0f, -100f);
					PlaySound(m_sounds["left_glove"], false);
					m_animGlove.ShowAndPlay();
				});
				UpdateParameters();
				m_gloveTrackLeft.Hide();
				m_gloveTrackRight.Show();
				m_faultCount = 0;
			}
			else
			{
				// A miss queues a 500-unit slide back at 30 per frame. A second miss in a row
				// instead sets the slide to the whole climb so far.
				m_faultCount++;
				m_distanceToMove = -500f;
				m_movementSpeed = -30f;
				if (m_faultCount >= 2)
				{
					m_distanceToMove = 0f - m_distanceFromStart;
					m_movementSpeed = -30f;
				}
			}
			m_gloveTrackLeft.ChangeGreenBarPosition();
		};
		// The left track sits at x 400 and the right at 1520, both at height 540, and each red bar
		// click zone is placed on its track position.
		m_gloveTrackLeft.position = new Vector2(400f, 540f);
		m_gloveTrackLeft.speedHandButton = 400f;
		m_zoneRedBarLeft.pos = m_gloveTrackLeft.position;
		m_zoneRedBarRight.onMouseClick += delegate
		{
			if (m_gloveTrackRight.CheckButtonState())
			{
				MoveTo(m_layerGloveRight.gameObject, new Vector3(m_layerGloveRight.pos.x, m_layerGloveRight.pos.y + m_layerHandButtonRight.pos.y, m_layerGloveRight.z), 1f, delegate
				{
					PlaySound(m_sounds["moving"], false);
					m_animGlove.StopAndHide();
					m_animGlove.globalPos = m_layerGloveRight.globalPos + new Vector2(0f, -100f);
					PlaySound(m_sounds["right_glove"], false);
					m_animGlove.ShowAndPlay();
				});
				UpdateParameters();
				m_gloveTrackRight.Hide();
				m_gloveTrackLeft.Show();
				m_faultCount = 0;
			}
			else
			{
				m_faultCount++;
				m_distanceToMove = -500f;
				m_movementSpeed = -30f;
				if (m_faultCount >= 2)
				{
					m_distanceToMove = 0f - m_distanceFromStart;
					m_movementSpeed = -30f;
				}
			}
			m_gloveTrackRight.ChangeGreenBarPosition();
		};
		m_gloveTrackRight.position = new Vector2(1520f, 540f);
		m_gloveTrackRight.speedHandButton = 400f;
		m_zoneRedBarRight.pos = m_gloveTrackRight.position;
		// Each glove starts 200 units inward from its red bar and half the bar's height below the
		// bar's pos. Restart repeats these placements.
		m_layerGloveLeft.pos = m_layerRedBarLeft.pos + new Vector2(200f, (0f - m_layerRedBarLeft.height) / 2f);
		m_layerGloveRight.pos = m_layerRedBarRight.pos + new Vector2(-200f, (0f - m_layerRedBarRight.height) / 2f);
		m_gloveTrackRight.Show();
		m_gloveTrackLeft.Show();
		m_layerGloveLeft.Show();
		m_layerGloveRight.Show();
		// Clearing m_finished lets DoUpdate start updating the tracks and scrolling.
		m_finished = false;
	}

	public void Restart()
	{
		// Resets progress, penalties, track positions and glove positions. The scenery is not
		// moved here, because the slide back that leads to Restart has already scrolled it toward
		// the start.
		m_distanceFromStart = 0f;
		m_distanceToMove = 0f;
		m_faultCount = 0;
		m_gloveTrackLeft.position = new Vector2(400f, 540f);
		m_gloveTrackRight.position = new Vector2(1520f, 540f);
		m_layerGloveLeft.pos = m_layerRedBarLeft.pos + new Vector2(200f, (0f - m_layerRedBarLeft.height) / 2f);
		m_layerGloveRight.pos = m_layerRedBarRight.pos + new Vector2(-200f, (0f - m_layerRedBarRight.height) / 2f);
		m_movementSpeed = 10f;
	}

	public override void OnComplete()
	{
		m_needReturnToParentLocationOnComplete = false;
		base.OnComplete();
		FinishClimbing();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// Each hand button's highlight shows only while its track's CheckButtonState returns true
		// and the button layer is visible.
		if (m_gloveTrackLeft.CheckButtonState() && m_gloveTrackLeft.layerGloveButton.visible)
		{
			m_layerHandButtonLeftLight.Show();
		}
		else
		{
			m_layerHandButtonLeftLight.Hide();
		}
		if (m_gloveTrackRight.CheckButtonState() && m_gloveTrackRight.layerGloveButton.visible)
		{
			m_layerHandButtonRightLight.Show();
		}
		else
		{
			m_layerHandButtonRightLight.Hide();
		}
		// OnComplete leads to FinishClimbing, which sets m_finished, so this check cannot fire a
		// second time.
		if (m_distanceFromStart > 8000f && !m_finished)
		{
			OnComplete();
		}
		if (!m_finished)
		{
			m_gloveTrackLeft.Update(timeDelta);
			m_gloveTrackRight.Update(timeDelta);
			// Ends a double-miss slide. Slides step by 30 while below -100, so they stop between
			// -100 and -70. For example, a climb of 1000 gives -1000, which after 30 frames
			// reaches -100 and triggers Restart here.
			if (m_distanceToMove >= -100f && m_distanceToMove < -10f && m_faultCount >= 2)
			{
				Restart();
			}
			// Outside a penalty slide, the forward scroll is recomputed every frame from the lower
			// glove, so scrolling goes on until that glove's global y is 30 or less. For example,
			// a glove at y 230 scrolls 10 per frame for 20 frames.
			if (m_distanceToMove > -100f)
			{
				m_movementSpeed = 10f;
				if (m_layerGloveLeft.pos.y < m_layerGloveRight.pos.y)
				{
					m_distanceToMove = m_layerGloveLeft.globalPos.y - 30f;
				}
				else
				{
					m_distanceToMove = m_layerGloveRight.globalPos.y - 30f;
				}
			}
			// Values from -100 to 0 leave nothing to scroll. A single miss goes from -500 to -80
			// in 14 frames, sliding back 420 units before normal climbing resumes.
			if (m_distanceToMove > 0f || m_distanceToMove < -100f)
			{
				if (m_distanceToMove > 0f)
				{
					for (int i = 0; i < 3; i++)
					{
						m_bRows[i].transform.position += new Vector3(0f, 0f - m_movementSpeed, 0f);
						// The three rows form a 1620-unit loop. A row that falls to -540 or below
						// moves up by 1620, so -540 becomes 1080.
						if (m_bRows[i].transform.position.y <= -540f)
						{
							m_bRows[i].transform.position = new Vector3(0f, 1620f + m_bRows[i].transform.position.y, 0f);
						}
					}
				}
				else if (m_distanceToMove < -100f)
				{
					for (int j = 0; j < 3; j++)
					{
						m_bRows[j].transform.position += new Vector3(0f, 0f - m_movementSpeed, 0f);
						// Mirror of the forward wrap for upward sliding: a row reaching 1080 drops
						// by 1620, so 1080 becomes -540.
						if (m_bRows[j].transform.position.y >= 1080f)
						{
							m_bRows[j].transform.position = new Vector3(0f, -1620f + m_bRows[j].transform.position.y, 0f);
						}
					}
				}
				// The gloves and their animation move with the wall only when climbing forward.
				// During a penalty slide they stay where they are.
				if (m_distanceToMove > -100f)
				{
					m_layerGloveLeft.pos += new Vector2(0f, 0f - m_movementSpeed);
					m_layerGloveRight.pos += new Vector2(0f, 0f - m_movementSpeed);
					m_animGlove.pos += new Vector2(0f, 0f - m_movementSpeed);
				}
				m_layerWindow1.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow2.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow3.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow4.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow5.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow6.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow7.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWindow8.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerLight3.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerSky.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWallUp.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWall3.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_layerWall4.pos += new Vector2(0f, 0f - m_movementSpeed);
				m_animRoot.pos += new Vector2(0f, 0f - m_movementSpeed);
				// m_movementSpeed is negative during a slide, so these two lines raise
				// m_distanceToMove toward -100 and reduce climb progress.
				m_distanceToMove -= m_movementSpeed;
				m_distanceFromStart += m_movementSpeed;
			}
		}
		// The torch loop plays while the torch is within 540 units vertically of the screen centre
		// and stops once it leaves. The flag keeps each call from repeating every frame.
		if (Mathf.Abs(m_torch.transform.position.y - (float)App.ScreenHeight * 0.5f) < 540f && !m_torchSoundIsPlaying)
		{
			m_torchSoundIsPlaying = true;
			PlaySound(m_sounds["torch"], true);
		}
		else if (Mathf.Abs(m_torch.transform.position.y - (float)App.ScreenHeight * 0.5f) >= 540f && m_torchSoundIsPlaying)
		{
			m_torchSoundIsPlaying = false;
			StopSound(m_sounds["torch"]);
		}
	}

	private void UpdateParameters()
	{
		if (m_finished)
		{
			return;
		}
		// Difficulty tiers by progress: above 6000 the bar is 180 high with button speed 535;
		// above 4000 it is 200 with 490; above 2000 it is 250 with 460; otherwise 300 with 400.
		if (m_distanceFromStart > 6000f)
		{
			SetDifficultyLevel(180f, 1.3375f);
		}
		else if (m_distanceFromStart > 4000f)
		{
			SetDifficultyLevel(200f, 1.225f);
		}
		else if (m_distanceFromStart > 2000f)
		{
			SetDifficultyLevel(250f, 1.15f);
		}
		else
		{
			SetDifficultyLevel(300f, 1f);
		}
	}

	private void SetDifficultyLevel(float greenBarHight, float speedCoefficient)
	{
		// Both tracks share one speed, 400 scaled by the coefficient. The green bars are resized
		// to the new height and their hot spots recentred.
		m_gloveTrackLeft.speedHandButton = 400f * speedCoefficient;
		m_gloveTrackRight.speedHandButton = m_gloveTrackLeft.speedHandButton;
		m_layerGreenBarLeft.height = greenBarHight;
		m_layerGreenBarRight.height = greenBarHight;
		m_layerGreenBarLeft.Resize();
		m_layerGreenBarLeft.HotSpotToCenter();
		m_layerGreenBarRight.Resize();
		m_layerGreenBarRight.HotSpotToCenter();
	}

	public void FinishClimbing()
	{
		m_finished = true;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		Screen.AddPageToJournal("chapter_04/11_mg_the_wall_note");
		// The cutscene branch runs only when GameState.SetIfNot returns true for the shown-movie
		// key. That branch records the climb as finished and loads the forest after the movie;
		// otherwise the forest loads at once.
		if (GameState.SetIfNot("11_mg_the_wall_cutscene_video_was_shown", false))
		{
			GameState.Set("11_mg_the_wall_climbing_was_finished");
			Movie movie = PlayMovieWithSound("11_cutscene_the_wall", 10f, new string[1] { "movie_sound/11_cutscene_the_wall" });
			movie.onFinish = (Action)Delegate.Combine(movie.onFinish, (Action)delegate
			{
				IngamePanel.HideDynamically();
				App.LoadLevel("27_forest");
			});
		}
		else
		{
			App.LoadLevel("27_forest");
		}
	}

	public void MoveTo(GameObject obj, Vector3 newPos, float time, Action onFinish)
	{
		// Each call adds another LocalPositionChanger to obj. It moves the local position to
		// newPos over time and then invokes onFinish.
		LocalPositionChanger localPositionChanger = obj.AddComponent<LocalPositionChanger>();
		localPositionChanger.Change(newPos, 0f, time, ChangeType.StartToEnd).onFinish = onFinish;
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? vector = base.GlobalHintCandidate();
		// When the base class gives no hint, the return portal becomes the hint and the transition
		// and portal flags are recorded.
		if (!vector.HasValue)
		{
			vector = m_returnPortal.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_returnPortal.name);
		}
		return vector;
	}
}
