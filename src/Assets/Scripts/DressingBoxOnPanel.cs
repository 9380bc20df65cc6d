/*
 * Drives three animated pieces of the dressing box on the in-game panel: the box opening, its
 * outer glow and a pencil-box indicator. Mouse events on the open region and outside callers all
 * go through the static UpdateState, which reaches the one live instance and checks each piece
 * against the top screen, the hover flag and game progress. Each piece has an in-process flag that
 * blocks new checks while its animation plays. The animation's onFinish callback clears that flag
 * and commits the new state.
 */
using UnityEngine;
using System.Collections.Generic;

/** in dressing room screen
*/
public class DressingBoxOnPanel : MonoBehaviourEx {
	[SerializeField] private CompositionSequence m_animDressingBoxIdleLight;
	[SerializeField] private CompositionSequence m_animDressingBoxOpening;
	
	[SerializeField] private CompositionSequence m_animOutlightClosedBoxIdle;
	[SerializeField] private CompositionSequence m_animOutlightOpenedBoxIdle;
	
	[SerializeField] private CompositionSequence m_animPencilBoxFadeIn;
	[SerializeField] private CompositionSequence m_animPensilBoxIdle;
	[SerializeField] private CompositionSequence m_animPensilBoxFadeOut;

	[SerializeField] private ActiveRegion m_regionOpen;

	/// <summary>
	/// m_boxOpened turns true only when the opening animation finishes, while m_boxMustBeOpened
	/// tracks whether the mouse is over m_regionOpen.
	/// </summary>
	private bool m_boxOpened = false;
	private bool m_boxMustBeOpened = false;
	private bool m_boxStateInProcess = false;

	private bool m_pensilBoxActive = false;
	private bool m_pensilBoxActivationInProcess = false;

	private bool m_boxLightOn = false;
	private bool m_boxLightStateinProcess = false;

    private Dictionary<string, string> m_dressingScenesByCharacterName = new Dictionary<string, string>();


    public virtual void Awake() {
		s_instance = this;

		m_animDressingBoxIdleLight.StopAndHide();
		// The opening sequence is stopped but left visible, because closing later rewinds and
		// shows this same sequence.
		m_animDressingBoxOpening.Stop();

		m_animOutlightClosedBoxIdle.StopAndHide();
		m_animOutlightOpenedBoxIdle.StopAndHide();
		
		m_animPencilBoxFadeIn.StopAndHide();
		m_animPensilBoxFadeOut.StopAndHide();
		m_animPensilBoxIdle.StopAndHide();

        // HasAliveDress appends "_complete" to these scene names to build its game-state keys.
        m_dressingScenesByCharacterName.Add("fishman", "05_under_house_ho");
        m_dressingScenesByCharacterName.Add("nurse", "10_order_den_ho");
        m_dressingScenesByCharacterName.Add("jester", "19_town_gate_ho");
        m_dressingScenesByCharacterName.Add("bush", "28_bastartd_home_ho");
        m_dressingScenesByCharacterName.Add("guard", "102_backstreet_ho");

        // Entering or moving over the region asks for the box to open, leaving cancels that, and
        // every event re-runs the full check.
        m_regionOpen.onMouseEnter += (it) => { 
            m_boxMustBeOpened = true;
            UpdateState();
        } ;
        m_regionOpen.onMouseMoved += (it, pnt) => { 
            m_boxMustBeOpened = true;
            UpdateState();
        } ;
        m_regionOpen.onMouseLeave += (it) => { 
            m_boxMustBeOpened = false;
            UpdateState();
        } ;
    }

	// Use this for initialization
	public virtual void Start() {
		UpdateState();
	}

	/// <summary>
	/// The order matters: the lighting check reads m_boxOpened and m_boxStateInProcess, so it must
	/// run after the opening check in the same call.
	/// </summary>
	public static void UpdateState() {
		if (s_instance != null) {
			s_instance.ValidatePensilBox();
			s_instance.ValidateBoxOpeningState();
			s_instance.ValidateBoxLightingState();
		}
	}

	private void ValidateBoxOpeningState() {
		if (!m_boxStateInProcess) {
			m_boxStateInProcess = true;

            if (!m_boxOpened) {
                // This reads as (DressingRoom on top) or hovered, so hovering opens the box even
                // when the screen stack is empty.
                if (App.screenStack.Top() != null &&
                        App.screenStack.Top().GetComponent<DressingRoom>() != null || m_boxMustBeOpened) {
                    // The handler is assigned with = and removes itself after it runs. It starts
                    // the looping lit idle before marking the box opened.
                    m_animDressingBoxOpening.onFinish = (CompositionSequence opening) =>
                    {
                        opening.StopAndHide();
                        m_animDressingBoxIdleLight.cyclic = true;
                        m_animDressingBoxIdleLight.ShowAndPlay();

                        opening.onFinish = null;
                        m_boxStateInProcess = false;
                        m_boxOpened = true;
                    };
                    m_animDressingBoxOpening.ShowAndPlay();

                } else {
                    m_boxStateInProcess = false;
                }

            }
            else {
                // Closing is instant, with no animation, and needs a non-DressingRoom screen on
                // top and no hover. With an empty screen stack an opened box stays open.
                if (App.screenStack.Top() != null &&
                        App.screenStack.Top().GetComponent<DressingRoom>() == null && !m_boxMustBeOpened) {
                    m_animDressingBoxIdleLight.Hide();
                    m_animDressingBoxIdleLight.onFinish = null;

                    m_animDressingBoxOpening.Rewind(false);
                    m_animDressingBoxOpening.Show();

                    m_animDressingBoxOpening.onFinish = null;
                    
                    m_boxStateInProcess = false;
                    m_boxOpened = false;
                    
                    // This is called directly so the glow switches to the closed variant in the
                    // same pass.
                    ValidateBoxLightingState();
                }
                else {
                    m_boxStateInProcess = false;
                }
            } 
		}
    }

	private void ValidateBoxLightingState() {
		if (!m_boxLightStateinProcess) {
			// Every branch clears this flag before returning, so it only blocks re-entry during
			// the call itself.
			m_boxLightStateinProcess = true;

			if (DressingRoom.IsActive && App.screenStack.Top() != null && App.screenStack.Top().GetComponent<DressingRoom>() == null) {
				// This equals m_boxOpened || m_boxStateInProcess, so a box still playing its
				// opening already gets the opened glow.
				if (m_boxOpened || !m_boxOpened && m_boxStateInProcess) {
					m_animOutlightOpenedBoxIdle.ShowAndPlay();
					m_animOutlightClosedBoxIdle.StopAndHide();
				}
				else {
					m_animOutlightClosedBoxIdle.ShowAndPlay();
					m_animOutlightOpenedBoxIdle.StopAndHide();
				}
				
				m_boxLightStateinProcess = false;
				m_boxLightOn = true;

			}
			else if (m_boxLightOn) {
				m_animOutlightClosedBoxIdle.StopAndHide();
				m_animOutlightOpenedBoxIdle.StopAndHide();
				
				m_boxLightStateinProcess = false;
				m_boxLightOn = false;
			}
			else {
				m_boxLightStateinProcess = false;
			}
		}
	}



	private void ValidatePensilBox() {

		if (!m_pensilBoxActivationInProcess) {

			if (HasAliveDress) {

				m_pensilBoxActivationInProcess = true;

				if (!m_pensilBoxActive) {
				
					m_animPencilBoxFadeIn.ShowAndPlay();

					// The handler is added after playback starts. It loops the idle sequence and
					// then marks the pencil box active.
					m_animPencilBoxFadeIn.onFinish += (animFadeIn) =>
					{
						animFadeIn.StopAndHide();
						animFadeIn.onFinish = null;
					
						m_animPensilBoxIdle.cyclic = true;
						m_animPensilBoxIdle.ShowAndPlay();
					
						m_pensilBoxActivationInProcess = false;
						m_pensilBoxActive = true;
					};
				}
				else {
					m_pensilBoxActivationInProcess = false;
				}
			}
			else {
				if (m_pensilBoxActive) {

					// The fade-out waits for the looping idle. Clearing cyclic lets the current
					// loop end, its onFinish then hides it and plays the fade-out, and that
					// handler marks the box inactive.
					m_animPensilBoxIdle.onFinish += (animIdle) =>
					{
						animIdle.Hide();
				
						m_animPensilBoxFadeOut.onFinish += (animFadeOut) =>
						{
							animFadeOut.StopAndHide();
							m_pensilBoxActive = false;
							m_pensilBoxActivationInProcess = false;
					
							animFadeOut.onFinish = null;
						};
	
						m_animPensilBoxFadeOut.ShowAndPlay();

						animIdle.onFinish = null;
					};

					m_animPensilBoxIdle.cyclic = false;
			
				}
				else {
					m_pensilBoxActivationInProcess = false;
				} 
			}
			
		}
		
	}
	
	/// <summary>
	/// Returns true when any character has unfinished dressing while its scene's completion flag is
	/// set. For example, "fishman" needs the key "05_under_house_ho_complete".
	/// </summary>
	private bool HasAliveDress {
		get {
			if (!DressingRoom.IsCompleteDressing("fishman") && GameState.Has(m_dressingScenesByCharacterName["fishman"] + "_complete")) return true;
			else if (!DressingRoom.IsCompleteDressing("nurse") && GameState.Has(m_dressingScenesByCharacterName["nurse"] + "_complete")) return true; 
			else if (!DressingRoom.IsCompleteDressing("jester") && GameState.Has(m_dressingScenesByCharacterName["jester"] + "_complete")) return true;
			else if (!DressingRoom.IsCompleteDressing("bush") && GameState.Has(m_dressingScenesByCharacterName["bush"] + "_complete")) return true;
			else if (!DressingRoom.IsCompleteDressing("guard") && GameState.Has(m_dressingScenesByCharacterName["guard"] + "_complete")) return true;
			return false;
		}
	}


	//Singleton implementation
	private static DressingBoxOnPanel s_instance = null;
	public override void Destroy()
	{
	   // Once this is null, later UpdateState calls do nothing.
	   s_instance = null;
       base.Destroy() ;
	}
}
