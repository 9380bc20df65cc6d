/*
 * Runs the book zoom as a chain of trigger tasks: open both rope clasps in either order, untwist
 * the ropes, open the book, turn the page and take the third paper. Each step hides its own zone
 * and, when its animation finishes, shows the next one. Every callback has two paths. While
 * task.complete is false, it sets a GameState flag and plays the animation with sound. When
 * task.complete is already true, it rewinds to the end frame and shows the next zone directly.
 */
using UnityEngine;

/// <summary>
/// ЗУМ КНИГИ
/// </summary>
public class Scene_08_zoom_book : ZoomSceneWide
{
    /// <summary>
    /// Both rope flags must be set before CheckRopes shows the untwist zone.
    /// </summary>
    public const string GS_OPENED_ROPE_UP = "08_zoom_book_opened_rope_up";
    public const string GS_OPENED_ROPE_DOWN = "08_zoom_book_opened_rope_down";
    public const string GS_UNTWISTED_ROPES = "08_zoom_book_untwisted_ropes";
    /// <summary>
    /// The cabinet reads this exact key to swap its closed and open book layers.
    /// </summary>
    public const string GS_BOOK_OPENED = "08_zoon_book_book_opened";
    /// <summary>
    /// The cabinet reads this key to show its book-hole layer.
    /// </summary>
    public const string GS_PAGE_TURNED = "08_zoom_book_page_turned";
    public const string GS_TAKED_PAPER = "08_zoom_book_taked_paper";
    #pragma warning disable 649

    [SerializeField]
    private ActiveZone m_zoneTakePaper;
    [SerializeField]
    private ActiveZone m_zoneFlipPage;
    [SerializeField]
    private ActiveZone m_zoneOpenBook;
    [SerializeField]
    private ActiveZone m_zoneOpenRopeDown;
    [SerializeField]
    private ActiveZone m_zoneOpenRopeUp;
    [SerializeField]
    private ActiveZone m_zoneUntwistRopes;
    
    [SerializeField]
    private CompositionSequence m_animationRopeUp;
    [SerializeField]
    private CompositionSequence m_animationRopeDown;
    [SerializeField]
    private CompositionSequence m_animationUntwistRopes;
    [SerializeField]
    private CompositionSequence m_animationOpenBook;
    [SerializeField]
    private CompositionSequence m_animationFlipPaper;

    [SerializeField]
    private Sprite m_layerScroll;
    [SerializeField]
    private Sprite m_layerBookOpened;
    [SerializeField]
    private Sprite m_layerPitch;

#pragma warning restore 649

    public override void Awake()
    {
        base.Awake();

        // Everything past the rope clasps starts hidden or stopped; the task callbacks reveal the
        // chain step by step.
        m_layerScroll.Hide();
        m_layerBookOpened.Hide();
        m_layerPitch.Hide();
        m_zoneTakePaper.Hide();
        m_zoneFlipPage.Hide();
        m_zoneOpenBook.Hide();
        m_zoneUntwistRopes.Hide();
        m_animationRopeUp.Stop();
        m_animationRopeDown.Stop();
        m_animationUntwistRopes.StopAndHide();
        m_animationOpenBook.Stop();
        m_animationFlipPaper.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneOpenRopeUp, delegate (Task task)
        {
            m_zoneOpenRopeUp.Hide();

            // Each rope callback calls CheckRopes when its animation finishes, so whichever rope
            // is opened second reveals the untwist zone.
            if (!task.complete)
                {
                GameState.Set(GS_OPENED_ROPE_UP, true);
                m_animationRopeUp.onFinish += delegate
                {
                    CheckRopes();
                };
                PlayAnimWithSound( m_animationRopeUp, "08/08_zoom_04" );
            }
                else
                {
                    m_animationRopeUp.Rewind(false);
                    m_animationRopeUp.Rewind();
                }
        }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zoneOpenRopeDown, delegate (Task task)
        {
            m_zoneOpenRopeDown.Hide();
            if (!task.complete)
            {
                GameState.Set(GS_OPENED_ROPE_DOWN, true);
                m_animationRopeDown.onFinish += delegate
                {
                    CheckRopes();
                };
                PlayAnimWithSound(m_animationRopeDown, "08/08_zoom_04_1" );
            }
            else
                {
                    m_animationRopeDown.Rewind(false);
                    m_animationRopeDown.Rewind();
                // Only the lower rope's restore path rechecks, so on a revisit the untwist zone is
                // evaluated from both stored flags.
                CheckRopes();
            }
        }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zoneUntwistRopes, delegate (Task task)
        {
            m_zoneUntwistRopes.Hide();
            // The single rope clips are destroyed once untwisting runs; nothing below uses them
            // again.
            m_animationRopeUp.Destroy();
            m_animationRopeDown.Destroy();
            if (!task.complete)
            {
                GameState.Set(GS_UNTWISTED_ROPES, true);
                m_animationUntwistRopes.onFinish += delegate
                {
                    m_zoneOpenBook.Show();
                };
                PlayAnimWithSound( m_animationUntwistRopes, "08/08_zoom_04_2" );
            }
            else
                {
                    m_zoneOpenBook.Show();
                    m_animationUntwistRopes.Show();
                    m_animationUntwistRopes.Rewind(false);
                    m_animationUntwistRopes.Rewind();
            }
        }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zoneOpenBook, delegate (Task task)
        {
            m_zoneOpenBook.Hide();
            m_animationUntwistRopes.Destroy();
            if (!task.complete)
            {
                GameState.Set(GS_BOOK_OPENED, true);
                m_animationOpenBook.onFinish += delegate
                {
                    m_zoneFlipPage.Show();
                    ShowTip("08_zoom_book_on_book_open");
                };
                PlayAnimWithSound( m_animationOpenBook, "08/08_zoom_04_3" );
                // The pitch layer fades in 0.25 seconds before the opening ends; with a 2-second
                // animation, the timer fires at 1.75 seconds.
                AddTimer(m_animationOpenBook.duration - 0.25f, delegate (Timer t)
                {
                    m_layerPitch.ShowAndFadeIn();
                });
            }
            else
                {
                    m_zoneFlipPage.Show();
                    m_layerPitch.Show();
                    m_animationOpenBook.Rewind(false);
                    m_animationOpenBook.Rewind();
            }
        }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zoneFlipPage, delegate (Task task)
        {
            m_zoneFlipPage.Hide();
            // The open-page and scroll layers appear immediately, and the flip animation plays
            // over them.
            m_layerBookOpened.Show();
            m_layerScroll.Show();
            if (!task.complete)
            {
                GameState.Set(GS_PAGE_TURNED, true);
                m_animationFlipPaper.onFinish += delegate
                {
                    m_zoneTakePaper.Show();
                };
                PlayAnimWithSound( m_animationFlipPaper, "08/08_zoom_04_5" );
            }
            else
                {
                    m_zoneTakePaper.Show();
                    m_animationFlipPaper.Show();
                    m_animationFlipPaper.Rewind(false);
                    m_animationFlipPaper.Rewind();
            }
        }, Cursor.Type.HandAnimated);
        // Taking the scroll layer collects tool 08_paper#3; on a revisit after it was taken, the
        // zoom is disabled.
        AddFindToolTask("08_paper#3", m_layerScroll.gameObject, m_zoneTakePaper, delegate (Task task)
        {
            if (!task.complete)
            {
                GameState.Set(GS_TAKED_PAPER, true);
            }
            else
            {
                DisableAt(DisablingTime);
            }
        });
    }

    /// <summary>
    /// Shows the untwist zone only when both GS_OPENED_ROPE_DOWN and GS_OPENED_ROPE_UP are set, and
    /// hides it otherwise.
    /// </summary>
    void CheckRopes()
    {
        m_zoneUntwistRopes.visible = (GameState.Has(GS_OPENED_ROPE_DOWN) &&
           GameState.Has(GS_OPENED_ROPE_UP));
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // After the found-tool effect ends, the zoom disables itself once the paper flag is set.
        if (GameState.Has(GS_TAKED_PAPER))
        {
            DisableAt(DisablingTime);
        }
    }
}
