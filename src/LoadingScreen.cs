/*
 * Plays a timed loading animation and then waits for a click before loading the main menu. Frames
 * fade out one by one while the sword sprite moves to its end position. When the set duration
 * ends, the prompt text fades in and pulses, and the continue zone appears. With cheats enabled,
 * Space skips straight to the menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoadingScreen : Screen
{
    [SerializeField]
    private Sprite[] m_frames;
    [SerializeField]
    private Sprite m_layerGlow;
    [SerializeField]
    private Sprite m_layerHotSword;
    [SerializeField]
    private ActiveZone m_zoneContinue;
    [SerializeField]
    private CompositionSequence m_animFinishGlow;
    [SerializeField]
    private LocalizedText m_text;
    [SerializeField]
    private LocalizedText m_textLoading;
    /// <summary>
    /// Set when loading ends or is skipped, so the Space skip can fire only once and never after
    /// the animation finishes.
    /// </summary>
    private bool m_loadingFinished;
    [SerializeField]
    private List<GameObject> m_loadingObjects;
    [SerializeField]
    private Vector3 m_hotSwordEndLocalPosition = Vector2.zero;
    [SerializeField]
    private float m_loadingDelay = 1f;
    [SerializeField]
    private float m_loadingDuration = 5f;

    public override void Start()
    {
        base.Start();

        IngamePanel.HideDynamically();

        m_animFinishGlow.Stop();
        m_text.Hide();
        m_zoneContinue.Hide();
        m_zoneContinue.onMouseClick += resp => {
            m_zoneContinue.Hide();
            App.LoadLevel("main_menu");
        };

        // Visuals offset
        foreach (GameObject item in m_loadingObjects)
        {
            // Shifts each object left by UI.leftSide so the visuals line up with the visible
            // screen edge.
            item.transform.SetX(item.transform.position.x - UI.leftSide);
        }

        PlayLoadingAnimation(delegate()
        {
            m_zoneContinue.Show();
        });
    }
    private void PlayLoadingAnimation(Action onFinish = null)
    {
        for (int frameNumber = 0; frameNumber < m_frames.Length; frameNumber++)
        {
            // Frame i fires at delay + i × (duration − delay) / count. With delay 1, duration 5
            // and 4 frames, they fire at 1, 2, 3 and 4 seconds. Each firing replays the glow and
            // fades its own frame out.
            m_frames[frameNumber].AddTimer(m_loadingDelay + frameNumber * ((m_loadingDuration - m_loadingDelay) / m_frames.Length), t => {
                        m_animFinishGlow.ShowAndPlay();
                        t.gameObject.GetComponent<Sprite>().FadeOutAndHide();
                    });
        }
        m_layerHotSword.RunAction(Actions.LocalMoveTo.Create(m_loadingDuration, m_hotSwordEndLocalPosition));
        AddTimer(m_loadingDuration, t => {
                m_loadingFinished = true;
                m_text.opacity = 0;
                m_text.Show();
                m_textLoading.Hide();
                // The first changer fades the text in over 0.5 s; when it ends, a second changer
                // pulses it in a cycled ping-pong.
                m_text.gameObject.AddComponent<OpacityChanger>().Change(1, 0, 0.5f, ChangeType.StartToEnd).onFinish += delegate()
                        {
                            m_text.gameObject.AddComponent<OpacityChanger>().Change(0.2f, 0, 0.5f, ChangeType.PingPongCycled);
                        };
                if (onFinish != null)
                {
                    onFinish();
                }
            });
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (!m_loadingFinished && App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.Space))
        {
            m_loadingFinished = true;
            m_inputBlocker.Show();
            App.LoadLevel("main_menu");
        }
    }
}
