/*
 * Runs the main menu screen. Awake reads optional publisher settings from an ini file beside the
 * build, starts looping background animations, and wires hover and click handlers for four
 * expandable entries (play, unlock, options, info) and several plain buttons. Each entry has a
 * closed and an opened set of sprite, region and texts, switched by write-only properties; opening
 * one entry closes the other three. Start plays ambient sound, queues completion messages and
 * schedules Load half a second later. Load hides in-game panels, then reports corrupt profiles,
 * asks for a new profile or signs in to Game Center.
 */
using UnityEngine;
using System;
using System.IO;

/**
 * Стартовый экран. Загрузка основных данных.
 */
public class MainMenuScreen : Screen {

	/// <summary>
	/// GameState key passed to GameState.SetIfNot in Start; the final completion message is queued
	/// only when that call returns true for it.
	/// </summary>
	public const string GS_FULL_GAME_COMPLETE_MESSAGE_SHOWED = "ce_complete_message_showed"; 

	/// <summary>
	/// Defaults that ReadSolvelixRules overwrites from the ini file when the file exists; Awake
	/// reads both flags to decide whether the two more-games buttons stay active.
	/// </summary>
	[NonSerialized] public static bool s_moreSGButtonEnabled = true;
    public static bool s_moreSolvelixButtonEnabled = false;

	public static string s_promoMovie = "promo";
	public static float s_promoMovieDuration = 30;
	public static bool s_solvelixRulesRead = false;


	/// <summary>
	/// Static, so it outlives screen reloads and limits the standard-completion message in Start to
	/// once per application run.
	/// </summary>
	private static bool m_seCompleteMessageAlredyShowed = false;
	private static bool m_tapPostAchievements = false;
    private bool m_musicHasStopped;

	[SerializeField] protected Button m_buttonExit;
	[SerializeField] protected Button m_buttonProfile;

	[SerializeField] protected Button m_buttonHalp;

	[SerializeField] protected Button    m_buttonMoreSGGames;
	[SerializeField] protected Sprite    m_buttonFacebook;
	[SerializeField] protected Sprite    m_buttonAchievements;
    [SerializeField] protected Sprite    m_buttonMPX;

	[SerializeField] protected TextMesh m_textPlayerName;
	[SerializeField] protected ColorPlane m_fade;

	[SerializeField] protected CompositionSequence m_animFlock1;
	[SerializeField] protected CompositionSequence m_animFlock2;
	[SerializeField] protected CompositionSequence m_animRaven1;
	[SerializeField] protected CompositionSequence m_animRaven2;
	[SerializeField] protected CompositionSequence m_animScrap;
    [SerializeField] protected CompositionSequence m_animSpider;
	[SerializeField] protected LocalizedText m_textCE;

	//--

	[SerializeField] protected Sprite m_layerPlayClosed; 
	[SerializeField] protected ActiveRegion m_regionPlayClosed; 
	[SerializeField] protected LocalizedText m_textPlayClosed; 
	[SerializeField] protected LocalizedText m_textPlayClosedShadow; 

	[SerializeField] protected Sprite m_layerPlayOpened; 
	[SerializeField] protected ActiveRegion m_regionPlayOpened; 
	[SerializeField] protected LocalizedText m_textPlayOpened; 
	[SerializeField] protected LocalizedText m_textPlayOpenedShadow; 

	//--

	[SerializeField] protected Sprite m_layerUnlockClosed; 
	[SerializeField] protected Sprite m_layerLock; 
	[SerializeField] protected Sprite m_layerLockPart; 
	[SerializeField] protected ActiveRegion m_regionUnlockClosed; 
	[SerializeField] protected LocalizedText m_textUnlockClosed; 
	[SerializeField] protected LocalizedText m_textUnlockClosedShadow; 

	[SerializeField] protected Sprite m_layerUnlockOpened; 
	[SerializeField] protected ActiveRegion m_regionUnlockOpened; 
	[SerializeField] protected LocalizedText m_textUnlockOpened; 
	[SerializeField] protected LocalizedText m_textUnlockOpenedShadow; 

	//--

	[SerializeField] protected Sprite m_layerOptionsClosed; 
	[SerializeField] protected ActiveRegion m_regionOptionsClosed; 
	[SerializeField] protected LocalizedText m_textOptionsClosed; 
	[SerializeField] protected LocalizedText m_textOptionsClosedShadow; 

	[SerializeField] protected Sprite m_layerOptionsOpened; 
	[SerializeField] protected ActiveRegion m_regionOptionsOpened; 
	[SerializeField] protected LocalizedText m_textOptionsOpened; 
	[SerializeField] protected LocalizedText m_textOptionsOpenedShadow ;

	//--

	[SerializeField] protected Sprite m_layerInfoClosed; 
	[SerializeField] protected ActiveRegion m_regionInfoClosed; 
	[SerializeField] protected LocalizedText m_textInfoClosed; 
	[SerializeField] protected LocalizedText m_textInfoClosedShadow; 

	[SerializeField] protected Sprite m_layerInfoOpened; 
	[SerializeField] protected ActiveRegion m_regionInfoOpened; 
	[SerializeField] protected LocalizedText m_textInfoOpened; 
	[SerializeField] protected LocalizedText m_textInfoOpenedShadow; 

	//------

    public override void Awake() {

		// ReadSolvelixRules must run before the more-games and MPX checks further down, because
		// they read the static flags it sets.
		base.Awake();

		ReadSolvelixRules();

		m_textCE.visible = App.COLLECTORS_EDITION;

		// Each animation waits a random delay between the last two arguments and replays after
		// every finish; for example the first raven shows after 5 to 20 seconds. The empty sound
		// argument means no sound plays.
		PlayRandomCompositionSequence(m_animRaven1, string.Empty, 0, 5, 20);
		PlayRandomCompositionSequence(m_animRaven2, string.Empty, 0, 11, 20);
		PlayRandomCompositionSequence(m_animFlock1, string.Empty, 0, 8, 30);
		PlayRandomCompositionSequence(m_animFlock2, string.Empty, 0, 3, 30);
		PlayRandomCompositionSequence(m_animSpider, string.Empty, 0, 7, 30);
		PlayRandomCompositionSequence(m_animScrap, string.Empty, 0, 10, 50);

		// Help --
		m_buttonHalp.onMouseClick += OnHelpButton;

		// With any localization root other than "text/en", every TextMesh label under the exit
		// button is emptied.
		if (Localization.rootDirectory != "text/en") {
			TextMesh[] texts = m_buttonExit.GetComponentsInChildren<TextMesh>();
			foreach (var text in texts)
				text.text = string.Empty;
		}

        // More games button ---
        if (App.PUBLISHER == App.Publisher.SOLVELIX && s_moreSGButtonEnabled) {
			// The handler is attached only for the SOLVELIX publisher with the flag on; otherwise
			// the button object is deactivated.
			m_buttonMoreSGGames.onMouseClick += delegate(MouseResponder resp) { MoreSGGamesScreen.Load(); };			
		}
		else {
			m_buttonMoreSGGames.gameObject.SetActive(false);
		}

		// кнопка играть ---
		PlayOpened = false;
		// Hovering the closed region shows the opened set and leaving the opened region restores
		// the closed one, so the two regions act as a single hover zone.
		m_regionPlayClosed.onMouseEnter = delegate(MouseResponder resp) {
			PlayOpened = true; 
		};	
		
		m_regionPlayOpened.onMouseLeave = delegate(MouseResponder resp) {
			PlayOpened = false; 
		};
		
		// The entry collapses before play starts, so it is closed if the screen becomes top again.
		m_regionPlayOpened.onMouseClick = delegate(MouseResponder resp) {
			PlayOpened = false; 
			OnPlayButton(); 
		};

		// кнопка открыть дополнения ---		
		TryToUnlock();

		// кнопка опции ---
		OptionsOpened = false;
		m_regionOptionsClosed.onMouseEnter = delegate(MouseResponder resp) {
			OptionsOpened = true; 
		};
		
		m_regionOptionsOpened.onMouseLeave = delegate(MouseResponder resp) {
			OptionsOpened = false; 
		};
		
		m_regionOptionsOpened.onMouseClick = delegate(MouseResponder resp) {
			OptionsOpened = false; 
			OptionsScreen.Load(); 
		};
		
		// кнопка инфа ---
		m_textInfoClosed.ShoudAutoAlign(true);
		// The info texts are auto-aligned once here as well as on every InfoOpened change.
		m_textInfoClosedShadow.ShoudAutoAlign(true);

		InfoOpened = false;
		m_regionInfoClosed.onMouseEnter = delegate(MouseResponder resp) {
			InfoOpened = true; 
		};
		
		m_regionInfoOpened.onMouseLeave = delegate(MouseResponder resp) {
			InfoOpened = false; 
		};
		
		// This handler uses += while the other entries assign with =; Awake runs once per
		// instance, so it is subscribed only once.
		m_regionInfoOpened.onMouseClick += delegate(MouseResponder resp) {
			App.LoadLevel("credits"); 
		};

		// Кнопка выйти ---
		m_buttonExit.onMouseClick += OnExitButton;

		// Facebook layer
		m_buttonFacebook.onMouseClick += OnFacebookButton;
		// Places the Facebook sprite at the left screen edge, offset by its hot spot.
		m_buttonFacebook.x = UI.leftSide + m_buttonFacebook.hotSpot.x;


		// Assignment replaces any earlier click handler on the profile button.
		m_buttonProfile.onMouseClick = a => App.LoadScreen("profiles");

		// Profile layer
		UpdateCurrentProfileLable();

        // The Facebook sprite is hidden for every publisher except G5.
        if (App.PUBLISHER != App.Publisher.G5) m_buttonFacebook.Hide();

        if (App.PUBLISHER == App.Publisher.SOLVELIX && s_moreSolvelixButtonEnabled) {
            // Hovering brightens the MPX sprite to 0.5 over 0.25 seconds and leaving fades it back
            // to 0.
            m_buttonMPX.onMouseEnter += delegate(MouseResponder resp) { resp.RunAction(Actions.IlluminateTo.Create(0.25f, 0.50f)); };
            m_buttonMPX.onMouseLeave += delegate(MouseResponder resp) { resp.RunAction(Actions.IlluminateTo.Create(0.25f, 0.00f)); };
            m_buttonMPX.onMouseClick += delegate(MouseResponder resp) { App.LoadLevel("more_solvelix_games"); };
        }
        else {
            m_buttonMPX.gameObject.SetActive(false);
        }

	}

	private void UpdateCurrentProfileLable()
	{
		// With no current profile the label is left unchanged.
		if (Profiles.current != null)
			m_textPlayerName.text = Profiles.current.name.ToUpper();		
	}

	//----------------------------

	private void TryToUnlock() {
		// Only the SOLVELIX publisher is handled; for any other publisher this method changes
		// nothing.
		if (App.PUBLISHER == App.Publisher.SOLVELIX) {
			if (!App.COLLECTORS_EDITION) {
				
				// Without the collectors edition every unlock widget is hidden and no handlers are
				// attached.
				m_layerLock.Hide();
				m_layerLockPart.Hide();
				
				m_regionUnlockClosed.Hide();
				m_textUnlockClosed.Hide();
				m_textUnlockClosedShadow.Hide();
				
				m_layerUnlockOpened.Hide();
				m_regionUnlockOpened.Hide();
				m_textUnlockOpened.Hide();
				m_textUnlockOpenedShadow.Hide();

			} else {			
				UnlockOpened = false;
				
				// Unlocked means a current profile exists and either GameState flag is set.
				// Handlers are assigned with =, so repeat calls from OnBecameTop and after profile
				// creation replace them instead of stacking.
				if (Profiles.current != null && (GameState.Has("se_complete") || GameState.Has("extras_unlocked"))) {
					m_regionUnlockClosed.onMouseEnter = delegate(MouseResponder resp) {
						UnlockOpened = true; 
					};
					
					m_regionUnlockOpened.onMouseLeave = delegate(MouseResponder resp) {
						UnlockOpened = false; 
					};
					
					m_regionUnlockOpened.onMouseClick = delegate(MouseResponder resp) {
						App.LoadLevel("ce_menu"); 
					};
				} else {
					// While locked, hovering only illuminates the closed layer. The shared action
					// is restarted only once its previous run is done, so fast re-entry does not
					// interrupt it.
					m_regionUnlockClosed.onMouseEnter = delegate(MouseResponder resp) {
						if (actionLight.isDone) {										
							actionLight.Stop();
							actionLight.InitWithDuration(0.1f, 100.0f);
							m_layerUnlockClosed.RunAction(actionLight);
						}
					};
					
					m_regionUnlockClosed.onMouseLeave = delegate(MouseResponder resp) {
						if (actionDark.isDone) {
							actionDark.Stop();
							actionDark.InitWithDuration(0.1f, 0.0f);
							m_layerUnlockClosed.RunAction(actionDark);
						}
					};
					
					m_regionUnlockClosed.onMouseClick = delegate(MouseResponder resp) {
						// A locked click shows the localized explanation instead of loading the
						// extras menu.
						MessageDialog.DoShow("message_dialog", Localization.GetString("need_unlock_extras"));
					};
				}
			}
		}
	}

	/// <summary>
	/// Single instances reused by every hover in the locked state, re-initialised with a 0.1 second
	/// duration each time.
	/// </summary>
	Actions.IlluminateTo actionLight = new Actions.IlluminateTo();
	Actions.IlluminateTo actionDark = new Actions.IlluminateTo();

	/// <summary>
	/// Setting true closes the other three entries. Setting false never cascades, so the setters
	/// calling one another always terminate.
	/// </summary>
	private bool OptionsOpened {
		set { 
			if (value) {
				PlayOpened = false;
				UnlockOpened = false;
				InfoOpened = false;
			}
			
			m_layerOptionsOpened.visible = value;
			m_textOptionsOpened.visible = value; m_textOptionsOpened.ShoudAutoAlign(true);
			m_regionOptionsOpened.visible = value;
			m_textOptionsOpenedShadow.visible = value; m_textOptionsOpenedShadow.ShoudAutoAlign(true);
		
			m_layerOptionsClosed.visible = !value;
			m_textOptionsClosed.visible = !value; m_textOptionsClosed.ShoudAutoAlign(true);
			m_regionOptionsClosed.visible = !value;
			m_textOptionsClosedShadow.visible = !value; m_textOptionsClosedShadow.ShoudAutoAlign(true);
		}
	}
	
	/// <summary>
	/// Acts only under the collectors edition. When the publisher is SOLVELIX and App.SURVEY is
	/// true nothing changes. Without the collectors edition every unlock widget is hidden whatever
	/// the value.
	/// </summary>
	private bool UnlockOpened {
		set { 
			if (App.COLLECTORS_EDITION) {
				if (App.PUBLISHER != App.Publisher.SOLVELIX || !App.SURVEY) {
					if (value) {
						PlayOpened = false;
						OptionsOpened = false;
						InfoOpened = false;
					}

					m_layerUnlockClosed.visible = !value;
					// The lock sprites hide only when a profile exists and either unlock flag is
					// set. Otherwise they are shown whether the entry is open or closed.
					if (Profiles.current != null && (GameState.Has("se_complete") || GameState.Has("extras_unlocked"))) {
						m_layerLock.visible = !(GameState.Has("se_complete") || GameState.Has("extras_unlocked"));
						m_layerLockPart.visible = !(GameState.Has("se_complete") || GameState.Has("extras_unlocked"));
					} else {
						m_layerLock.Show();
						m_layerLockPart.Show();
					}
					m_regionUnlockClosed.visible = !value;
					m_textUnlockClosed.visible = !value; m_textUnlockClosed.ShoudAutoAlign(true);
					m_textUnlockClosedShadow.visible = !value; m_textUnlockClosedShadow.ShoudAutoAlign(true);

					m_layerUnlockOpened.visible = value;
					m_regionUnlockOpened.visible = value;
					m_textUnlockOpened.visible = value; m_textUnlockOpened.ShoudAutoAlign(true);
					m_textUnlockOpenedShadow.visible = value; m_textUnlockOpenedShadow.ShoudAutoAlign(true);

				}
			} else {
				m_layerLock.Hide();
				m_layerLockPart.Hide();
				m_regionUnlockClosed.Hide();
				m_textUnlockClosed.Hide();
				m_textUnlockClosedShadow.Hide();
				m_layerUnlockOpened.Hide();
				m_regionUnlockOpened.Hide();
				m_textUnlockOpened.Hide();
				m_textUnlockOpenedShadow.Hide();
			}
		}
	}
	
	/// <summary>
	/// Same swap as the other entries. Play has no extra condition, so its closed set is always
	/// shown when value is false.
	/// </summary>
	private bool PlayOpened {
		set { 
			if (value) {
				UnlockOpened = false;
				OptionsOpened = false;
				InfoOpened = false;
			}
			
			m_layerPlayClosed.visible = !value;
			m_regionPlayClosed.visible = !value;
			m_textPlayClosed.visible = !value; m_textPlayClosed.ShoudAutoAlign(true);
			m_textPlayClosedShadow.visible = !value; m_textPlayClosedShadow.ShoudAutoAlign(true);
			
			m_layerPlayOpened.visible = value;
			m_regionPlayOpened.visible = value;
			m_textPlayOpened.visible = value; m_textPlayOpened.ShoudAutoAlign(true);
			m_textPlayOpenedShadow.visible = value; m_textPlayOpenedShadow.ShoudAutoAlign(true);
		}
	}
	
	private bool InfoOpened {
		set { 
			if (value) {
				PlayOpened = false;
				UnlockOpened = false;
				OptionsOpened = false;
			}
	
			// As with the other entries, the closed set and the opened set always get opposite
			// visibility.
			m_layerInfoClosed.visible = !value;
			m_regionInfoClosed.visible = !value;
			m_textInfoClosed.visible = !value; m_textInfoClosed.ShoudAutoAlign(true);
			m_textInfoClosedShadow.visible = !value; m_textInfoClosedShadow.ShoudAutoAlign(true);
	
			m_layerInfoOpened.visible = value;
			m_regionInfoOpened.visible = value;
			m_textInfoOpened.visible = value; m_textInfoOpened.ShoudAutoAlign(true);
			m_textInfoOpenedShadow.visible = value; m_textInfoOpenedShadow.ShoudAutoAlign(true);
		}
	}

	//------

	public override void Start() {
		
		base.Start();

		// The ambient sound starts before the profile checks that Load runs later.
		PlayInternoise("common/main_menu_internoise");
		
		// Only a current profile without "se_complete" gets the plain mouse-enter sound on the
		// closed unlock region; otherwise, including with no profile, the menu-button sound is
		// used.
		if (Profiles.current != null && !GameState.Has("se_complete"))
			m_regionUnlockClosed.MouseEnterSound = "common/mouse_enter";
		else
			m_regionUnlockClosed.MouseEnterSound = "common/main_menu_buttons";
		
		// Load runs 0.5 seconds after Start rather than inside it.
		AddTimer(0.5f, timer => Load());

        // The global timer stays off in the menu; PlayGame turns it back on.
        DebugInformer.s_globalTimerEnabled = false;

		if (App.COLLECTORS_EDITION){
		    // Shown at most once per run, and only until "101_order_den_visited" is set. The input
		    // blocker stays up from now until the dialog, opened 1.5 seconds later, is closed.
		    if (Profiles.current != null && GameState.Has("se_complete") && !GameState.Has("101_order_den_visited") && !m_seCompleteMessageAlredyShowed) {
                m_seCompleteMessageAlredyShowed = true;
            
			    m_inputBlocker.Show();
			    
			    AddTimer(1.5f, t => {
				    MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), 
						    dlg => { m_inputBlocker.Hide(); }
						    );
			    });
		    }
			// With both flags set this message can be queued alongside the one above, and each
			// hides the blocker when closed.
			if (Profiles.current != null && GameState.Has("ce_complete") && GameState.SetIfNot(GS_FULL_GAME_COMPLETE_MESSAGE_SHOWED, true)) {
				m_inputBlocker.Show();
				AddTimer(1.5f, t => {
						MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), 
								dlg => { m_inputBlocker.Hide(); }
						);
					});
			}
		} else
			if (Profiles.current != null && GameState.Has("se_complete") && GameState.SetIfNot(GS_FULL_GAME_COMPLETE_MESSAGE_SHOWED, true)) {
				m_inputBlocker.Show();
				AddTimer(1.5f, t => {
						MessageDialog.DoShow("message_dialog", Localization.GetString("se_is_complete", "common"), 
								dlg => { m_inputBlocker.Hide(); }
								);
						});
			}

		// Every child Button, including those wired in Awake, also reports its clicks by name
		// through the publisher reporter.
		foreach (var button in GetComponentsInChildren<Button>()) {
			button.onMouseClick += this.ReportButtonClicked;
		}

	}

	private void Load() {

		// Runs once, from the Start timer.
		m_fade.FadeOutAndHide();

		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();

		// The movie fade-out is used only when HideDynamically returns false.
		if (!IngamePanel.HideDynamically())
			IngamePanel.MovieFadeOut();

		// Load and set the current profile
		if (Profiles.corruptProfiles.Count > 0)
			ReportCorruptedProfiles();
		else if (Profiles.current == null)
			TryToShowNewProfileDialog();
		else
			AutenticateGameCenter();
		
		// Runs immediately, before any dialog queued by the branches above is closed.
		Profiles.ApplyCurrent();

		// Clears the player label when the last profile is deleted; OnDestroy removes this
		// observer by name.
		NotificationCenter.AddObserver("LastProfileDelete", (Notification notify) => {
			m_textPlayerName.text = string.Empty;
		});
	}

    public virtual void OnDestroy() {
        // Observers are removed by notification name, which also drops any other observers
        // registered under those names.
        NotificationCenter.RemoveAllObserversByNotifiName("LastProfileDelete");
        NotificationCenter.RemoveAllObserversByNotifiName("ProfileChoosed");
    }

    public override void OnResignTop() {
		base.OnResignTop();
	}

	public override void OnBecameTop() {
		// Unlike UpdateCurrentProfileLable, this clears the label when there is no current
		// profile.
		m_textPlayerName.text = Profiles.current != null ? Profiles.current.name.ToUpper() : string.Empty;
		// Re-applies the unlock state so it matches the current profile's GameState when the menu
		// returns to the top.
		TryToUnlock();
		if (IngamePanel.instance != null) IngamePanel.instance.ValidateStartState();
		base.OnBecameTop();
	}

	public override void FadeIn(float to) {
		base.FadeIn(to);
		// Null checks keep fades working when no player label is assigned.
		if (m_textPlayerName != null) m_textPlayerName.FadeInOldWay(to, 0.25f);
	}
	
	public override void FadeOut() {
		base.FadeOut();
		if (m_textPlayerName != null) m_textPlayerName.FadeOutOldWay(0.25f);
	}

	//-- Buttons ----------------------

	private void OnPlayButton() {
        // Without a profile the profile dialog opens and the game does not start.
        if (Profiles.current == null) { ShowNewProfileDialog(); return; }
        // A gameType of -1 means no mode is stored yet. The dialog's integer result is saved and
        // lastLevel is reset to "00_intro" before starting.
        if (Profiles.current.options.gameType == -1) {
            RequestDialog<int>.DoShow("mode_select_2", dialog => {
                Profiles.current.options.gameType = dialog.result;
                Profiles.current.lastLevel = "00_intro";
                PlayGame();
            });
        }
        else {
            PlayGame();
        }
	}
	
	private void OnExitButton(MouseResponder button) {
		RequestDialog<bool>.DoShow("yesno_dialog", dialog => {
			if (dialog.result) {
				// Mouse input on the exit button is turned off before quitting, so it cannot open
				// another dialog.
				m_buttonExit.ignoreMouse = true;
				Application.Quit();
			}
		}, Localization.GetString("want_to_exit"));
	}

	private void OnHelpButton(MouseResponder button) {
		App.LoadScreen("main_menu_help");
	}

	// Static --------------------

	public static void PlayGame() {
        // Cases: with collectors edition and "se_complete", "ce_complete" asks to restart from
        // "00_intro" (resetting states); otherwise "101_order_den" runs first, then lastLevel.
        // Without collectors edition, "se_complete" asks to restart. Every other case resumes
        // lastLevel.
        DebugInformer.s_globalTimerEnabled = true;

        if (GameState.Has("se_complete") && App.COLLECTORS_EDITION) {
            if (GameState.Has("ce_complete")) {
                RequestDialog<bool>.DoShow("yesno_dialog", dialog => {
                    if (dialog.result) {
                        Profiles.current.ResetStates();
                        Profiles.current.lastLevel = "00_intro";
                        App.StartPlaying("00_intro");
                    }
                }, Localization.GetString("want_play_again"));
            }
            else if (!GameState.Has("101_order_den_visited"))
                App.StartPlaying("101_order_den");
            else
                App.StartPlaying(Profiles.current.lastLevel);
        }
        else if (GameState.Has("se_complete") && !App.COLLECTORS_EDITION) {
            RequestDialog<bool>.DoShow("yesno_dialog", dialog => {
            if (dialog.result) {
                Profiles.current.ResetStates();
                Profiles.current.lastLevel = "00_intro";
                App.StartPlaying("00_intro");
            }
        }, Localization.GetString("want_play_again"));
        }
        else
            App.StartPlaying(Profiles.current.lastLevel);
	}

	/// <summary>
	/// Shows one dialog per corrupt profile name in order, each opened by the close of the previous
	/// one. The last dialog hides the blocker, offers a new profile and clears the list.
	/// </summary>
	private void ReportCorruptedProfiles()
	{
		int cnt = Profiles.corruptProfiles.Count;
		int i = 0;
		Action<MessageDialog> showNextCorruptProfile = null;
		showNextCorruptProfile = a => { 
			// Example with two names: the timer call shows index 0 with showNextCorruptProfile as
			// its callback (0 is not 1) and i becomes 1. Closing it shows index 1 with the final
			// callback.
			string profileName = Profiles.corruptProfiles[i];
			
			MessageDialog.DoShow("message_dialog", "\"" + profileName + "\" " + Localization.GetString("PROFILE_CORRUPT", "common"),
			                     i == cnt-1 ? 
			                     (Action<MessageDialog>)(m => { m_inputBlocker.Hide (); TryToShowNewProfileDialog(); Profiles.corruptProfiles.Clear(); })  
			                     : showNextCorruptProfile);
			// The increment comes after DoShow, so the callback choice above compares the index of
			// the profile being shown.
			++i;
		};
		
		m_inputBlocker.Show();
		// The blocker is raised at once, while the first dialog waits 0.5 seconds.
		AddTimer(0.5f, timer => showNextCorruptProfile(null));
	}

	private void TryToShowNewProfileDialog() {
		if (Profiles.current == null)
			ShowNewProfileDialog();
		else {
			m_textPlayerName.text = Profiles.current.name.ToUpper();
			// With a profile present, the current full-screen state is copied into its options
			// instead of showing a dialog.
			Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
		}
	}
	
	private void ShowNewProfileDialog()
	{
		m_inputBlocker.Show();
		AddTimer(0.5f, timer => {
			// When no profile can be added, a message is shown and the blocker dropped without a
			// dialog.
			if (ProfilesScreen.CanAddProfile) {
				RequestDialog<string>.DoShow("newProfile",
					dialog => {
						m_inputBlocker.Hide();
					
						// An empty result only removes the blocker. Any other result saves
						// profiles even when AddProfile returns false and the current profile
						// stays unchanged.
						if (dialog.result != string.Empty) {
							if (Profiles.AddProfile(dialog.result, true))
								Profiles.SetCurrent(dialog.result);

							Profiles.Save();
							UpdateCurrentProfileLable();
							
							TryToUnlock();
							
							// Sign-in runs only after a new name is entered, matching the path
							// Load takes for an existing profile.
							AutenticateGameCenter();
						}
					},
					null,
					true);
			} else {
				MessageDialog.DoShow("message_dialog", Localization.GetString("profile_many_players"));
				m_inputBlocker.Hide();
			}
		});
	}

	private void PlayRandomCompositionSequence(CompositionSequence anim, string sound, float soundWait, float minInterval, float maxInterval)
	{
		// A null animation is ignored. Otherwise it is stopped and hidden until its first random
		// delay passes.
		if (anim != null) {
			anim.StopAndHide();
			float interval = Randomizer.Float(minInterval, maxInterval);
	
			AddTimer(interval, t => {
				if (anim != null) {
					// A non-zero soundWait plays the sound through PlaySoundAt with that wait;
					// zero plays it immediately through PlaySound.
					if (sound != string.Empty){
						if (soundWait != 0){
							PlaySoundAt(sound, soundWait);
						}else{
							PlaySound(sound, false);
						}
					}
					// On finish the sound stops, the animation hides and a new random delay is
					// scheduled, so the cycle repeats for the screen's lifetime.
					anim.onFinish = a => {
						StopSound(sound);
						anim.Hide();
						PlayRandomCompositionSequence(anim, sound, soundWait, minInterval, maxInterval);
					};
		
					anim.ShowAndPlay();
				}
			});
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}

	private void AutenticateGameCenter()
	{
		GameCenter.instance.TryAuthenticate();
	}

	private void OnFacebookButton(MouseResponder btnFacebook)
	{
		// Does nothing when the more-games UI state is not 0.
		if (XpromoGUI.GetMoreGamesUIState() != 0)
			return;

		// When offline, an alert is shown and nothing is reported or stored.
		if (!InternetReachability.ConnectedToInternet())
		{
			MobileAlertView.Show(Localization.GetString("no_internet_connection_title"), 
				Localization.GetString("no_internet_connection_message"), 
				new string[]{Localization.GetString("btn_ok")});
			return;
		}
		PublisherLib.instance.reporter.TellAFriendTapped();
		PublisherLib.instance.reporter.MainMenuButtonClicked(m_buttonFacebook.name);

		// A stored locale that differs from the current one ends a valid session. With no stored
		// locale, any valid session is ended. Enum.Parse throws if the stored text is not a
		// Language name.
		if (AppState.Has("fb_last_locale"))
		{
			Localization.Language lastLoc = 
				(Localization.Language)Enum.Parse(typeof(Localization.Language), 
					AppState.Get("fb_last_locale") as string);
			Localization.Language curLoc = Localization.currentLanguage;
			if (lastLoc != curLoc && Facebook.IsValidSession())
			{
				Facebook.Logout();
			}
		}
		else
		{
			if (Facebook.IsValidSession())
			{
				Facebook.Logout();
			}
		}
		// The current language is stored before sharing, so the next tap compares against it.
		AppState.Set("fb_last_locale", Localization.currentLanguage.ToString());

		// A session still valid here is shared directly; otherwise login starts and
		// m_tapPostAchievements is set.
		if (Facebook.IsValidSession())
		{
			Facebook.Share();
		}
		else
		{
			Facebook.Login();
			m_tapPostAchievements = true;
		}
	}

	private void ReportButtonClicked(MouseResponder mrsp)
	{
		// Handler attached to every child Button in Start.
		PublisherLib.instance.reporter.MainMenuButtonClicked(mrsp.name);
	}

	private static void ReadSolvelixRules() {

		// The early return needs both conditions. With the SOLVELIX publisher the file is read
		// again on every Awake.
		if (s_solvelixRulesRead && App.PUBLISHER != App.Publisher.SOLVELIX)
			return;

		string path = App.BuildFolderPath;
		path = System.IO.Path.Combine(path, App.SOLVELIX_INI_FILE_NAME);
		if (System.IO.File.Exists(path)) {
			StringTable st = new StringTable();
			st.Load(path);
			// Only the exact text "true" enables a flag; any other value disables it.
			s_moreSolvelixButtonEnabled = st.GetString("MoreSolvelixGamesButton") == "true";
			s_moreSGButtonEnabled = st.GetString("MoreSGButton") == "true";
			s_promoMovie = st.GetString("PromoMovie");
			// If the text does not parse, TryParse writes 0, replacing the default of 30.
			float.TryParse(st.GetString("PromoMovieDuration"), out s_promoMovieDuration);
		}
		
		s_solvelixRulesRead = true;
	}

}
