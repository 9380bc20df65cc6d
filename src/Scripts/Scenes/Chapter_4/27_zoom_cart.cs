/*
 * Runs the cart zoom. Five beet trigger tasks form one composite task, and when all are cleared
 * the scene adds a journal page and sets up the casket's button lock according to game state.
 * Buttons must be pressed in order of their number, tracked by m_lastIndex. A wrong press resets
 * the lock after a second, and pressing the last number opens the casket, revealing a set to take
 * and a place for the spiral. Applying the spiral opens a hidden place whose item can then be
 * taken. While the lock is active the global hint points at the next expected button; otherwise it
 * points at the back portal.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_27_zoom_cart : QuestScene
{
	public const string GS_27_ZOOM_CART_TAKE_AWAY_BEETS = "gs_27_zoom_cart_take_away_beets";
	public const string GS_CASKET_OPEN 	 				= "27_casket_open";

	[SerializeField] private ActiveZone 		m_zoneBeet1;
	[SerializeField] private ActiveZone 		m_zoneBeet2;
	[SerializeField] private ActiveZone 		m_zoneBeet3;
	[SerializeField] private ActiveZone 		m_zoneBeet4;
	[SerializeField] private ActiveZone 		m_zoneBeet5;
	[SerializeField] private ActiveZone 		m_portalBack;
	[SerializeField] private ActiveZone 		m_zoneTakeMgSet;
	[SerializeField] private ActiveZone 		m_zoneApplySpin;
	[SerializeField] private ActiveZone 		m_zoneTakeGrowUp;
	[SerializeField] private ActiveZone 		m_zoneTip;

	[SerializeField] private Sprite m_layerBeet1;
	[SerializeField] private Sprite m_layerBeet2;
	[SerializeField] private Sprite m_layerBeet3;
	[SerializeField] private Sprite m_layerBeet4;
	[SerializeField] private Sprite m_layerBeet5;
	[SerializeField] private Sprite m_layerGrow;

	[SerializeField] private CompositionSequence			m_animationOpenCasket;
	[SerializeField] private CompositionSequence 			m_animationOpendHidingPlace;
	[SerializeField] private CompositionSequence			m_animationOpenHidingPlace;
	[SerializeField] private CompositionSequence			m_animSpiralInseert;

	/// <summary>
	/// Number of the final button. Pressing this number while it is the expected one wins.
	/// </summary>
	[SerializeField] private int							m_buttonCount;
	[SerializeField] private List<ButtonStates>				m_buttonStates = new List<ButtonStates>();

	[SerializeField] private GameContainer m_containerBlocks;

	/// <summary>
	/// One code button. The on sprite fades out when pressed and fades back in on reset, the off
	/// sprite is hidden once the lock is solved, the zone takes the click, and number is the
	/// button's place in the code.
	/// </summary>
	[System.Serializable]
	private class ButtonStates
	{
		public Sprite on;
		public Sprite off;
		public ActiveZone zone;
		public int number;
	}
	
	/// <summary>
	/// Number of the next expected button. It starts at 1 and returns to 1 after any wrong press.
	/// </summary>
	private int m_lastIndex = 1;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink(m_portalBack, "27_forest", true, Cursor.Type.MoveDown);

		m_animationOpenCasket.Stop();
		m_animationOpendHidingPlace.Stop();
		m_animSpiralInseert.StopAndHide();

		m_zoneTakeMgSet.Hide();
		m_zoneApplySpin.Hide();
		m_zoneTakeGrowUp.Hide();
		m_zoneTip.Hide();

		m_animationOpenHidingPlace.Stop();
		m_layerGrow.Hide();
	}

	public override void Start()
	{
		base.Start();

		// The tip zone is hidden in Awake and becomes visible on beet completion only while
		// 29_code_showed is not set.
		ShowTipOnClick(m_zoneTip, "27_zoom_cart_on_letters_click_without_password");

		MakeCompositeTask(GS_27_ZOOM_CART_TAKE_AWAY_BEETS, 
			AddTriggerTask(m_zoneBeet1, delegate(Task task) {
			m_zoneBeet1.Hide();
			m_layerBeet1.Destroy();

			// The removal sound plays only on a fresh click; when restoring, the beet is removed
			// silently.
			if (!task.complete) {
				PlaySoundMultiShot(m_sounds["beet_remove"]);
			}
		}, Cursor.Type.HandAnimated),

		AddTriggerTask(m_zoneBeet2, delegate(Task task) {
			m_zoneBeet2.Hide();
			m_layerBeet2.Destroy();

			if (!task.complete) {
				PlaySoundMultiShot(m_sounds["beet_remove"]);
			}
		}, Cursor.Type.HandAnimated),

		AddTriggerTask(m_zoneBeet3, delegate(Task task) {
			m_zoneBeet3.Hide();
			m_layerBeet3.Destroy();

			if (!task.complete) {
				PlaySoundMultiShot(m_sounds["beet_remove"]);
			}
		}, Cursor.Type.HandAnimated),

		AddTriggerTask(m_zoneBeet4, delegate(Task task) {
			m_zoneBeet4.Hide();
			m_layerBeet4.Destroy();

			if (!task.complete) {
				PlaySoundMultiShot(m_sounds["beet_remove"]);
			}
		}, Cursor.Type.HandAnimated),

		AddTriggerTask(m_zoneBeet5, delegate(Task task) {
			m_zoneBeet5.Hide();
			m_layerBeet5.Destroy();

			if (!task.complete) {
				// Only the fifth beet also marks 29_zoom_hollow as needing a visit.
				SetNeedToVisitScene("29_zoom_hollow");
				PlaySoundMultiShot(m_sounds["beet_remove"]);
			}
		}, Cursor.Type.HandAnimated))

		.onComplete = delegate(Task task) {
				this.Screen.AddPageToJournal("chapter_04/27_zoom_cart_note_1");
				m_zoneTip.visible = !GameState.Has("29_code_showed");

				// There are three cases once the beets are gone. If the code is known but the
				// casket is shut, the buttons are wired. If the casket is already open, the open
				// state is restored and the buttons are hidden. Otherwise a tip is shown.
				if (!GameState.Has(GS_CASKET_OPEN) && GameState.Has("29_code_showed")) {
					foreach (ButtonStates buttonState in m_buttonStates)
					{
						// Before C# 5 a foreach variable was a single variable shared across
						// iterations, so this copy keeps each handler bound to its own button.
						ButtonStates localButtonState = buttonState;

						buttonState.zone.onMouseClick += delegate(MouseResponder _responder) {
							TurnButton(localButtonState);
						};
					}
				} 
				else if (GameState.Has(GS_CASKET_OPEN)) {
					// Both rewinds are used instead of playing, which restores the casket
					// animation without its sound.
					m_animationOpenCasket.Rewind();
					m_animationOpenCasket.Rewind(true);

					m_zoneTakeMgSet.Show();
					m_zoneApplySpin.Show();

					foreach (ButtonStates buttonState in m_buttonStates) 
					{
						buttonState.on.Hide();
						buttonState.off.Hide();
						buttonState.zone.Hide();
					}
				} 
				else {
					ShowTip("27_zoom_cart_on_letters_click_without_password");
				}
			};

		AddFindToolTask(
			"27_mg_set", 
			m_zoneTakeMgSet,
			delegate(Task task) {
				m_containerBlocks.Hide();
			}
		);

		AddApplyToolTask(
			"31_spiral", 
			m_zoneApplySpin, 
			delegate(Task task) {
				m_zoneApplySpin.Hide();
				m_zoneTakeGrowUp.Show();

				if (!task.complete) {
					m_animSpiralInseert.ShowAndPlay();

					// onFinish is assigned, not added, so this replaces any earlier handler. After
					// the spiral, the hidden place opens with input blocked, and the grow layer
					// appears when it ends.
					m_animSpiralInseert.onFinish = delegate(CompositionSequence action) {
						m_inputBlocker.Show();

						PlayAnimWithSound(m_animationOpenHidingPlace, "27/27_zoom_cart_open_hidden_place", false)
							.onFinish += delegate(CompositionSequence sequence) {
							m_inputBlocker.Hide();

							m_layerGrow.Show();
						};
					};
				} else {
					m_animSpiralInseert.Show();
					m_animSpiralInseert.Rewind(true);
					m_animationOpenHidingPlace.Rewind();
					m_animationOpenHidingPlace.Rewind(true);
					m_layerGrow.Show();
				}
			}, "27_zoom_cart_on_spiral_place_click"
		);

		AddFindToolTask(
			"27_grow_up", 
			m_zoneTakeGrowUp, 
			delegate(Task task) {
				if (!task.complete) {
					this.Screen.AddPageToJournal("chapter_04/27_zoom_cart_grow_up_note");
				}

				m_layerGrow.Hide();
			}
		);

	}

	/// <summary>
	/// Each press hides the button's zone and fades its on sprite. Example with m_buttonCount 3:
	/// pressing 1, 2, 3 moves m_lastIndex 1, 2, 3, 4, and the press of 3 calls Win. Pressing 1 and
	/// then 3 sets it back to 1, and one second later ResetButtons re-enables every button.
	/// </summary>
	private void TurnButton(ButtonStates state) 
	{
		state.zone.Hide();
		state.on.FadeOutAndHide();

		if (m_lastIndex != state.number) {
			AddTimer(1f, delegate(Timer timer) {
				ResetButtons();
			});

			m_lastIndex = 1;
		} 
		else {
			m_lastIndex++;
			if (state.number == m_buttonCount) {
				Win();
			}
		}
	}

	/// <summary>
	/// Sets the open flag at once and hides every off sprite. One second later it plays the opening
	/// with sound, and the set and spiral zones appear only after that ends.
	/// </summary>
	private void Win() 
	{
		GameState.Set(GS_CASKET_OPEN, true);

		foreach (ButtonStates buttonState in m_buttonStates) 
		{
			buttonState.off.Hide();
		}

		AddTimer(1f, delegate(Timer timer) {

			PlayAnimWithSound(m_animationOpenCasket, "27/27_zoom_cart_open_box", false).onFinish += delegate(CompositionSequence sequence) {
				m_zoneTakeMgSet.Show();
				m_zoneApplySpin.Show();
			};
		});
	}

	/// <summary>
	/// Shows every zone, but fades in only the on sprites that are hidden, so buttons still showing
	/// are not faded again.
	/// </summary>
	private void ResetButtons() 
	{
		foreach (ButtonStates buttonState in m_buttonStates) 
		{
			buttonState.zone.Show();

			if(!buttonState.on.visible) {
				buttonState.on.ShowAndFadeIn();
			}
		}
	}

	protected override void FirstVisit(Scene scene)
    {
		base.FirstVisit(scene);

		ShowTip("27_zoom_cart_on_first_visit");
	}

	/// <summary>
	/// Falls back to this logic only when the base finds no hint. While the lock is active it
	/// points at the button whose number equals m_lastIndex, leaving null if none matches.
	/// Otherwise it points at the back portal and records that a transition was hinted.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? _point = base.GlobalHintCandidate();

        if (!_point.HasValue)
        {
            if (!GameState.Has(GS_CASKET_OPEN) && GameState.Has("29_code_showed"))
            {
				foreach (ButtonStates buttonState in m_buttonStates)
				{
					if (buttonState.number == m_lastIndex)
					{
						_point = buttonState.zone.globalPos;
						break;
					}
				}
            }
            else
            {
                _point = m_portalBack.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalBack.name);
            }
        }

        return _point;
    }
}
