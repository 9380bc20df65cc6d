/*
 * Runs a statue puzzle: after the halberd is found and the hand applied, the right hand, left hand
 * and head each cycle through three sprite states. The puzzle is solved when all three sit on
 * their solution state. Start seeds the three StatueElement entries, restores saved positions and
 * wires the tool tasks. Clicks pass through ChangeStatueElement and ChangeSingleStatueElement,
 * which saves each step, then IsStatueCorrect, which reveals the ring zoom link once every part
 * matches. ValidateLayers reapplies the flags at Start and whenever a zoom closes.
 */
using System;
using UnityEngine;

public class Scene_04_zoom_nishe : ZoomSceneTall
{
    private const string LEFT_HAND_CODENAME = "left_hand";
    private const int LEFT_HAND_STATES = 3;

    private const string RIGHT_HAND_CODENAME = "right_hand";
    private const int RIGHT_HAND_STATES = 3;

    private const string HEAD_CODENAME = "head";
    private const int HEAD_STATES = 3;

    /// <summary>
    /// These structs are kept in an array, so every write below goes through
    /// m_statueElements[index]; changing a local copy would not update the array.
    /// </summary>
    private struct StatueElement
    {
        public int m_solution;
        public int m_currentState;
        public string m_name;

        public Action OnSolve;
    }

    /// <summary>
    /// Index 0 is the right hand, 1 the left hand and 2 the head; ChangeStatueElement and
    /// IsStatueCorrect rely on this mapping.
    /// </summary>
    private StatueElement[] m_statueElements = new StatueElement[3];

    [SerializeField]
    private ActiveZone m_zoneApplyHand;
    [SerializeField]
    private ActiveZone m_zoneFindHalberd;
    [SerializeField]
    private ActiveZone m_zoneTip;
    [SerializeField]
    private ActiveZone m_zoneZoomRing;

    [SerializeField]
    private ActiveZone m_zoneRightHandHandler;
    [SerializeField]
    private ActiveZone m_zoneLeftHandHandler;
    [SerializeField]
    private ActiveZone m_zoneHeadHandler;


    [SerializeField]
    private Sprite m_layerHalberd;
    [SerializeField]
    private Sprite m_layerLeverDown;
    [SerializeField]
    private Sprite m_layerLeverUp;

    [SerializeField]
    private Sprite m_layerOpenZoomNoCover;
    [SerializeField]
    private Sprite m_layerOpenZoomRing;

    /// <summary>
    /// Each sprite array is indexed by a part's m_currentState, so it needs one entry per state,
    /// three here.
    /// </summary>
    [SerializeField]
    private Sprite[] m_layerHead = new Sprite[3];
    [SerializeField]
    private Sprite[] m_layerLeftHand = new Sprite[3];
    [SerializeField]
    private Sprite[] m_layerRightHand = new Sprite[3];

    [SerializeField]
    private CompositionSequence m_animBodyMovement;
    [SerializeField]
    private CompositionSequence m_animLightIdle;

    private const string SOUND_04_ZOOM_NICHE_STATUE_MOVE_OUT = "04/04_zoom_niche_statue_move_out";

    public const string GS_04_ZOOM_NICHE_STATUE_CORRECT = "04_zoom_nishe_statue_correct";

    public const string GS_04_ZOOM_RING_ENABLED = "04_zoom_ring_enabled";

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyHand.Hide();
		m_zoneRightHandHandler.Hide();
		m_zoneLeftHandHandler.Hide();
		m_zoneHeadHandler.Hide();
        m_zoneZoomRing.Hide();
        m_zoneTip.Hide();

        m_animBodyMovement.Stop();
        m_animBodyMovement.Rewind(false);

        m_animLightIdle.Play();

        m_layerLeverDown.Hide();
        m_layerLeverUp.Hide();

        m_layerOpenZoomNoCover.Hide();
        m_layerOpenZoomRing.Hide();

        CreateZoomLink(m_zoneZoomRing, "04_zoom_ring");
    }

    public override void Start()
    {
        base.Start();

        m_zoneRightHandHandler.onMouseClick += ChangeStatueElement;
		m_zoneLeftHandHandler.onMouseClick += ChangeStatueElement;
		m_zoneHeadHandler.onMouseClick += ChangeStatueElement;

        m_statueElements[0].m_currentState = 0;
        // Every part's solution is state 2, two clicks from the starting state 0.
        m_statueElements[0].m_solution = 2;
        m_statueElements[0].m_name = RIGHT_HAND_CODENAME;
        // Solving deactivates the part's handler so it can't be cycled further, and hides the
        // other state sprites, leaving only the solution sprite.
        m_statueElements[0].OnSolve += () =>
        {
			m_zoneRightHandHandler.gameObject.SetActive(false);
			
            for (var i = 0; i < RIGHT_HAND_STATES; ++i)
            {
                if (i != m_statueElements[0].m_solution && m_layerRightHand[i] != null)
                {
                    m_layerRightHand[i].Hide();
                }
            }
        };
        
        m_statueElements[1].m_currentState = 0;
        m_statueElements[1].m_solution = 2;
        m_statueElements[1].m_name = LEFT_HAND_CODENAME;
        m_statueElements[1].OnSolve += () =>
        {
			m_zoneLeftHandHandler.gameObject.SetActive(false);

			for (var i = 0; i < LEFT_HAND_STATES; ++i)
            {
                if (i != m_statueElements[1].m_solution && m_layerLeftHand[i] != null)
                {
                    m_layerLeftHand[i].Hide();
                }
            }
        };

        m_statueElements[2].m_currentState = 0;
        m_statueElements[2].m_solution = 2;
        m_statueElements[2].m_name = HEAD_CODENAME;
        m_statueElements[2].OnSolve += () =>
        {
			m_zoneHeadHandler.gameObject.SetActive(false);

			for (var i = 0; i < HEAD_STATES; ++i)
            {
                if (i != m_statueElements[2].m_solution && m_layerHead[i] != null)
                {
                    m_layerHead[i].Hide();
                }
            }
        };
        
        // Restores positions saved as whole-number floats, read back through ToString and
        // int.Parse; a restored solution fires OnSolve just as a click would.
        for (var i = 0; i < m_statueElements.Length; ++i)
        {          
            if (GameState.Has(name + "_" + m_statueElements[i].m_name + "_position"))
            {
                m_statueElements[i].m_currentState = int.Parse(GameState.Get(name + "_" + m_statueElements[i].m_name + "_position").ToString());
                if (m_statueElements[i].m_currentState == m_statueElements[i].m_solution)
                {
                    m_statueElements[i].OnSolve();
                }
            }
        }

        // The left hand sprite is not shown here; only the hand tool task shows it.
        m_layerRightHand[m_statueElements[0].m_currentState].Show();
        m_layerHead[m_statueElements[2].m_currentState].Show();

        AddFindToolTask("04_halberd", m_layerHalberd.gameObject, m_zoneFindHalberd, delegate(Task task)
        {
            m_zoneApplyHand.Show();
        });

        // The sound and tip play only while the task is not yet complete; the handler zones
        // replace the tip zone only when the footage picture flag already exists.
        AddApplyToolTask("04_hand", m_zoneApplyHand, delegate(Task task)
        {
            m_zoneApplyHand.Hide();
            m_zoneTip.Show();

            m_layerLeftHand[m_statueElements[1].m_currentState].Show();

            if (!task.complete)
            {
                PlaySound("04/04_zoom_nishe_apply_hend");

                ShowTip("04_on_statue_hand_installing");

                if (GameState.Has("04_zoom_flootage_pictre_picked"))
                {
                    m_zoneTip.Hide();

                    m_zoneLeftHandHandler.Show();
                    m_zoneRightHandHandler.Show();
                    m_zoneHeadHandler.Show();
                }
            }

            // isNeededVisit stays true until IsStatueCorrect clears it.
            if (GameState.Has("04_zoom_flootage_pictre_picked"))
            {
                isNeededVisit = true;
            }
        }, "04_on_statue_click_without_hand");

        ShowTipOnClick(m_zoneTip, "04_zoom_niche_statue_position_unknown");

        // Shows the handlers at Start when the picture flag exists and the hand was already used,
        // independent of the tool task callback.
        if (GameState.Has("04_zoom_flootage_pictre_picked") && Tools.AlreadyBeenUsed("04_hand"))
        {
            m_zoneTip.Hide();

            m_zoneLeftHandHandler.Show();
            m_zoneRightHandHandler.Show();
            m_zoneHeadHandler.Show();
        }

        // A zero delay starts the reveal without the usual half-second wait when the last part is
        // already solved on load.
        IsStatueCorrect(0f);

        ValidateLayers();
    }

    /// <summary>
    /// Any responder other than the two hand zones counts as the head; IsStatueCorrect then runs
    /// with its default 0.5 second delay.
    /// </summary>
    void ChangeStatueElement(MouseResponder responder)
	{
		if(responder == m_zoneRightHandHandler)	
            ChangeSingleStatueElement(0, RIGHT_HAND_STATES, m_layerRightHand);
		else if(responder == m_zoneLeftHandHandler)	
            ChangeSingleStatueElement(1, LEFT_HAND_STATES, m_layerLeftHand);
		else
            ChangeSingleStatueElement(2, HEAD_STATES, m_layerHead);
			
		IsStatueCorrect();
    }

    /// <summary>
    /// Cycles one part: with statesMax 3, state 1 becomes 2, and state 2 becomes 0 because 2 + 1
    /// equals statesMax. The old sprite is hidden before the index moves, and the new state is
    /// saved under name_&lt;part&gt;_position for Start to restore.
    /// </summary>
    void ChangeSingleStatueElement(int index, int statesMax, Sprite[] currentElementsSet)
    {
        PlaySound("04/04_zoom_nishe_move");

        currentElementsSet[m_statueElements[index].m_currentState].Hide();

        m_statueElements[index].m_currentState = m_statueElements[index].m_currentState + 1 == statesMax ? 0 : m_statueElements[index].m_currentState + 1; 

        currentElementsSet[m_statueElements[index].m_currentState].Show();

        GameState.Set(name + "_" + m_statueElements[index].m_name + "_position", (float)m_statueElements[index].m_currentState);

        if (m_statueElements[index].m_currentState == m_statueElements[index].m_solution)
        {
            m_statueElements[index].OnSolve();
        }
    }

    /// <summary>
    /// Returns false at the first part off its solution. Once all match, the animated branch runs
    /// when SetIfNot reports true for the correct flag; otherwise the finished state is applied at
    /// once. Both branches destroy the three solution sprites, show the ring zone and clear
    /// isNeededVisit, and both return true.
    /// </summary>
    private bool IsStatueCorrect(float timer = .5f)
    {
        for (var i = 0; i < m_statueElements.Length; ++i)
        {
            if (m_statueElements[i].m_solution != m_statueElements[i].m_currentState)
                return false;
        }
        if (GameState.SetIfNot(GS_04_ZOOM_NICHE_STATUE_CORRECT))
        {              
            if (GameState.SetIfNot(GS_04_ZOOM_RING_ENABLED))
        	{
            	ShowTip("04_on_zoom_ring_enabled");
        	}

            AddTimer(timer, delegate
            {
                PlaySound(SOUND_04_ZOOM_NICHE_STATUE_MOVE_OUT);

                // Attached inside the timer, so the open ring layer appears only when the body
                // animation finishes.
                m_animBodyMovement.onFinish += delegate(CompositionSequence anim)
                {
                    m_layerOpenZoomRing.Show();
                };

                PlayAnimWithSound(m_animBodyMovement, "04/04_zoom_03");

                m_layerRightHand[m_statueElements[0].m_solution].Destroy();
                m_layerLeftHand[m_statueElements[1].m_solution].Destroy();
                m_layerHead[m_statueElements[2].m_solution].Destroy();

                m_zoneZoomRing.Show();
                isNeededVisit = false;
            });
        }
        else
        {
            // No animation plays on this path, so the open ring layer is shown directly instead of
            // from onFinish.
            m_animBodyMovement.Rewind(true);

            m_layerRightHand[m_statueElements[0].m_solution].Destroy();
            m_layerLeftHand[m_statueElements[1].m_solution].Destroy();
            m_layerHead[m_statueElements[2].m_solution].Destroy();

            m_zoneZoomRing.Show();
            isNeededVisit = false;
            m_layerOpenZoomRing.Show();
        }

        return true;
    }

	/// <summary>
	/// Revalidates after a zoom closes, so changes made in the linked ring zoom show here.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		ValidateLayers();
	}

    /// <summary>
    /// Using the ring swaps the open ring layer for the uncovered one with the lever down; the
    /// correct flag keeps the handlers hidden; the ring-disabled flag disables this scene.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if(Tools.AlreadyBeenUsed("04_ring"))
        {
            m_layerOpenZoomRing.Hide();
            m_layerOpenZoomNoCover.Show();
            m_layerLeverDown.Show();
        }

        if (GameState.Has(GS_04_ZOOM_NICHE_STATUE_CORRECT))
        {
            m_zoneHeadHandler.Hide();
            m_zoneLeftHandHandler.Hide();
            m_zoneRightHandHandler.Hide();
        }

        if (GameState.Has("04_zoom_ring_disabled"))
        {
            Disable();
        }
    }

    /// <summary>
    /// Used only when the base has no hint: picks the head, then the left hand, then the right hand
    /// handler, whichever is first active, visible and taking mouse input. Solved parts drop out
    /// because OnSolve deactivates them.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var candidate = base.GlobalHintCandidate();

        if (!candidate.HasValue)
        {
            if (m_zoneHeadHandler.gameObject.activeInHierarchy && m_zoneHeadHandler.visible && !m_zoneHeadHandler.ignoreMouse)
                candidate = m_zoneHeadHandler.globalPos;
            else if (m_zoneLeftHandHandler.gameObject.activeInHierarchy && m_zoneLeftHandHandler.visible && !m_zoneLeftHandHandler.ignoreMouse)
                candidate = m_zoneLeftHandHandler.globalPos;
            else if (m_zoneRightHandHandler.gameObject.activeInHierarchy && m_zoneRightHandHandler.visible && !m_zoneRightHandHandler.ignoreMouse)
                candidate = m_zoneRightHandHandler.globalPos;
        }

        return candidate;
    }
}
