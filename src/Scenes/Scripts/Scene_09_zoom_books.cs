/*
 * Runs the book zoom. Clicking the closed book opens it and reveals the rag, which can then be
 * taken as a tool. GameState flags record both steps, and the secret room reads them to update its
 * own layers.
 */
using System;

using UnityEngine;

public class Scene_09_zoom_books : ZoomSceneWide
{
    public const string GS_09_ZOOM_BOOKS_OPENED_BOOK = "09_zoom_books_opened_book";

    public const string GS_09_ZOOM_BOOKS_FOUND_RAG = "09_zoom_books_found_rag";

    [SerializeField]
    ActiveZone m_zoneOpenBook;

    [SerializeField]
    ActiveZone m_zoneTakeRag;

    [SerializeField]
    Sprite m_layerOpenedBook;

    [SerializeField]
    Sprite m_layerPage1;

    [SerializeField]
    Sprite m_layerPage2;

    [SerializeField]
    Sprite m_layerRag;

    public override void Awake()
    {
        base.Awake();

        m_layerOpenedBook.Hide();
        m_layerPage1.Hide();
        m_layerPage2.Hide();
        m_layerRag.Hide();
        m_zoneTakeRag.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpenBook, delegate (Task task)
        {
            m_layerOpenedBook.ShowAndFadeIn();
            m_zoneOpenBook.Hide();
            m_layerRag.ShowAndFadeIn();
            m_zoneTakeRag.Show();
            m_layerPage1.Show();

            // The visuals above are applied whether or not the task is complete. Only the sound
            // and the state flag are limited to the not-yet-complete case.
            if (!task.complete)
            {
                PlaySound("09/09_zoom_books_open_book_x264");
                GameState.Set(GS_09_ZOOM_BOOKS_OPENED_BOOK);
            }

        }, Cursor.Type.HandAnimated);


        AddFindToolTask("09_rag", m_layerRag.gameObject, m_zoneTakeRag, delegate (Task task)
        {
            if (!task.complete)
            {
                GameState.Set(GS_09_ZOOM_BOOKS_FOUND_RAG);
            }
        });
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // The rag is the only tool found here, so any tool pickup disables the zoom.
        DisableAt(DisablingTime);
    }
}
