/*
 * Drives the knowledge box on the panel through a single static instance. The box can be enabled,
 * either instantly or after a "get" animation, and disabled again. ValidateAnimation plays the
 * open animation or reverses it depending on whether KnowledgePieces reports something to show,
 * and raises OnOpenBox or OnCloseBox when it finishes. m_stateInUpdateProcess marks a transition
 * in progress: while it is set, new validation requests are dropped and hover highlights do not
 * fade in. Highlight layers fade over half of m_highlightDuration each way.
 */
using UnityEngine;

public class KnowledgeBoxOnPanel : MonoBehaviourEx
{
    [SerializeField]
    private CompositionSequence m_animKnowledgeBoxIdle;
    [SerializeField]
    private CompositionSequence m_animKnowledgeBoxOpen;
    [SerializeField]
    private CompositionSequence m_animKnowledgeBoxGet;
    /// <summary>
    /// Full fade-in plus fade-out time. Each half uses m_highlightDuration / 2, so the default 0.5
    /// gives 0.25 seconds per fade.
    /// </summary>
    [SerializeField]
    private float m_highlightDuration = 0.5f;

    [SerializeField]
    private Sprite m_layerClosedLight;
    [SerializeField]
    private Sprite m_layerOpenedLight;
    [SerializeField]
    private Sprite m_layerHintBoxWithKnowladgeBox;
    [SerializeField]
    private Sprite m_blindMaskBeforeKnowladgeBoxFound;

    [SerializeField]
    private ActiveRegion m_regionOpenBox;

    /// <summary>
    /// Set for the whole length of an open or close transition and cleared in the animation's
    /// finish callback.
    /// </summary>
    private bool m_stateInUpdateProcess = false;
    private bool m_opened = false;

    public System.Action<KnowledgeBoxOnPanel> OnOpenBox;
    public System.Action<KnowledgeBoxOnPanel> OnCloseBox;

    private static KnowledgeBoxOnPanel s_instance = null;

    public virtual void Awake()
    {
        // Must be assigned before Disable, which works through s_instance.
        s_instance = this;
        Disable();
        m_animKnowledgeBoxIdle.Hide();

        m_animKnowledgeBoxOpen.Stop();
        m_animKnowledgeBoxOpen.Rewind();
        m_animKnowledgeBoxOpen.StopAndHide();

        m_animKnowledgeBoxGet.Stop();

        m_layerClosedLight.opacity = 0.0f;
        m_layerOpenedLight.opacity = 0.0f;

        // Hovering the open-box region fades the current light layer in, and leaving fades it out.
        m_regionOpenBox.onMouseEnter += delegate(MouseResponder resp) { FadeInOutlight(); };
        m_regionOpenBox.onMouseLeave += delegate(MouseResponder reps) { FadeOutOutlight(); };
    }

    public virtual void Start()
    {
        // Brings the box into the state matching KnowledgePieces once the scene has started.
        ValidateAnimation();
    }

    /// <summary>
    /// Does nothing when no instance has woken yet.
    /// </summary>
    public static void UpdatePanelState(bool openAndClose = false)
    {
        if (s_instance != null)
        {
            s_instance.ValidateAnimation(openAndClose);
        }
    }

    public static void HighLight()
    {
        if (s_instance != null)
        {
            if (s_instance.m_opened)
            {
                HighLight(s_instance.m_layerOpenedLight);
            }
            else
            {
                HighLight(s_instance.m_layerClosedLight);
            }
        }
    }

    private static void FadeInOutlight()
    {
        if (!s_instance.m_stateInUpdateProcess)
        {
            Sprite target;
            if (s_instance.m_opened)
            {
                target = s_instance.m_layerOpenedLight;
            }
            else
            {
                target = s_instance.m_layerClosedLight;
            }

            if (target.opacity != 1.0f)
            {
                target.RunAction(Actions.FadeIn.Create(s_instance.m_highlightDuration / 2.0f));
            }
        }
    }

    private static void FadeOutOutlight()
    {
        Sprite target;
        if (s_instance.m_opened)
        {
            target = s_instance.m_layerOpenedLight;
        }
        else
        {
            target = s_instance.m_layerClosedLight;
        }

        if (target.opacity != 0.0f)
        {
            target.RunAction(Actions.FadeOut.Create(s_instance.m_highlightDuration / 2.0f));
        }
    }

    private static void HighLight(Sprite target)
    {
        target.RunAction(Actions.Sequence.Create(
            Actions.FadeIn.Create(s_instance.m_highlightDuration / 2.0f),
            Actions.FadeOut.Create(s_instance.m_highlightDuration / 2.0f)));
    }

    private void ValidateAnimation(bool openAndClose = false)
    {
        // Open-and-close plays the open animation forward, then backward, without changing
        // m_opened. This branch does not check m_stateInUpdateProcess.
        if (openAndClose && !m_opened)
        {
            m_stateInUpdateProcess = true;

            // The outer handler is added with +=, and on the first finish it replaces itself with
            // one that clears the busy flag after the backward play.
            m_animKnowledgeBoxOpen.onFinish += delegate(CompositionSequence anim)
            {
                anim.onFinish = delegate(CompositionSequence animBack)
                {
                    m_stateInUpdateProcess = false;
                };
                anim.PlayBackwards();
            };
            m_animKnowledgeBoxOpen.ShowAndPlay();
        }
        else
        {
            // Requests arriving during a transition are dropped. Each finish callback calls
            // ValidateAnimation again, so a state change made in the meantime is still picked up.
            if (m_stateInUpdateProcess)
            {
                return;
            }

            m_stateInUpdateProcess = true;

            if (KnowledgePieces.ReadyToOpenSlot || KnowledgePieces.Instance != null)
            {
                // Already showing the idle loop means the box is open and nothing needs to play.
                if (!m_animKnowledgeBoxIdle.visible)
                {
                    m_animKnowledgeBoxOpen.onFinish = delegate(CompositionSequence anim)
                    {
                        anim.Hide();
                        anim.onFinish = null;
                        // After opening, the idle animation loops until the closing path turns
                        // cyclic off.
                        m_animKnowledgeBoxIdle.cyclic = true;
                        m_animKnowledgeBoxIdle.ShowAndPlay();
                        m_stateInUpdateProcess = false;

                        m_opened = true;
                        if (OnOpenBox != null)
                        {
                            OnOpenBox(this);
                        }

                        // Revalidates in case KnowledgePieces changed while the open animation
                        // played.
                        ValidateAnimation(openAndClose);
                    };

                    m_animKnowledgeBoxOpen.Play();
                }
                else
                {
                    m_stateInUpdateProcess = false;
                }
            }
            else
            {
                if (m_animKnowledgeBoxIdle.visible)
                {
                    // Turning off looping lets the current idle pass end, and its finish callback
                    // then runs the open animation in reverse to close the box.
                    m_animKnowledgeBoxIdle.cyclic = false;
                    m_animKnowledgeBoxIdle.onFinish = delegate(CompositionSequence anim)
                    {
                        anim.Hide();
                        anim.onFinish = null;

                        m_animKnowledgeBoxOpen.Rewind(true);
                        m_animKnowledgeBoxOpen.Show();
                        m_animKnowledgeBoxOpen.PlayBackwards();

                        m_animKnowledgeBoxOpen.onFinish = delegate(CompositionSequence animOpen)
                        {
                            animOpen.onFinish = null;
                            m_stateInUpdateProcess = false;

                            m_opened = false;
                            if (OnCloseBox != null)
                            {
                                OnCloseBox(this);
                            }

                            ValidateAnimation(openAndClose);
                        };
                    };
                }
                else
                {
                    m_stateInUpdateProcess = false;
                }
            }
        }
    }

    public static KnowledgeBoxOnPanel Instance
    {
        get
        {
            return s_instance;
        }
    }

    public static bool Opening
    {
        get
        {
            if (s_instance != null)
            {
                // True only while a transition runs on a box that is not yet marked opened.
                return !s_instance.m_opened && s_instance.m_stateInUpdateProcess;
            }
            else
            {
                Debug.LogWarning("KnowledgeBoxOnPanel class has no objects");
                return false;
            }
        }
    }

    /// <summary>
    /// Reveals the hint box, the open animation and the click region. With withAnim they appear
    /// only after the "get" animation finishes, and that animation is passed to OnAnimFinish.
    /// Without it they appear immediately, and the hidden "get" animation is passed instead.
    /// </summary>
    public static void Enable(System.Action<CompositionSequence> OnAnimFinish, bool withAnim = false)
    {
        Enabled = true;
        if (withAnim)
        {
            s_instance.m_animKnowledgeBoxGet.ShowAndPlay();
            s_instance.m_animKnowledgeBoxGet.onFinish = delegate(CompositionSequence anim) {
                s_instance.m_blindMaskBeforeKnowladgeBoxFound.Hide();
                anim.Hide();
                s_instance.m_layerHintBoxWithKnowladgeBox.Show();
                s_instance.m_animKnowledgeBoxOpen.Show();

                s_instance.m_regionOpenBox.Show();

                if (OnAnimFinish != null)
                {
                    OnAnimFinish(anim);
                }

                // Clears the handler so a later replay of the "get" animation does not repeat the
                // reveal.
                anim.onFinish = null;
            };
        }
        else
        {
            s_instance.m_blindMaskBeforeKnowladgeBoxFound.Hide();
            s_instance.m_layerHintBoxWithKnowladgeBox.Show();
            s_instance.m_animKnowledgeBoxGet.Hide();
            s_instance.m_animKnowledgeBoxOpen.Show();

            s_instance.m_regionOpenBox.Show();

            if (OnAnimFinish != null)
            {
                OnAnimFinish(s_instance.m_animKnowledgeBoxGet);
            }
        }
    }

    /// <summary>
    /// Puts the "get" animation back on view, rewound, ready for a later Enable with animation.
    /// </summary>
    public static void Disable()
    {
        Enabled = false;
        s_instance.m_layerHintBoxWithKnowladgeBox.Hide();

        s_instance.m_regionOpenBox.Hide();

        s_instance.m_animKnowledgeBoxGet.Show();
        s_instance.m_animKnowledgeBoxGet.Rewind(false);
    }

    /// <summary>
    /// A plain flag written only by Enable and Disable.
    /// </summary>
    public static bool Enabled
    {
        get;
        set;
    }
}
