/*
 * Shows a paged popup with close, next and previous controls, loading one prefab from Resources
 * per page. The page being shown, the page count and the container number are static. The static
 * Show and Close reach the scene object through m_instance, which Start assigns, so a
 * KnowledgePaper must have started before they are called. A page path joins the source folder
 * with the key format: container 3, page 2 gives knowledge_pieces/container_3_page_2. Only one
 * page object exists at a time, because Next and Prev destroy it before loading the next.
 */
using System;
using UnityEngine;

public class KnowledgePaper : MonoBehaviour
{
    [SerializeField]
    private Sprite m_layerPaper = null;

    [SerializeField]
    private Button m_buttonClose = null;

    [SerializeField]
    private ColorPlane m_planeCloseZone = null;

    private static Int32 m_currentPageNumber = 1;
    private static Int32 m_maxPages = 1;
    private static Int32 m_container = 1;

    [SerializeField]
    private Button m_buttonNext = null;

    [SerializeField]
    private Button m_buttonPrev = null;

    public const String LOCALIZATION_SOURCE = "knowledge_pieces";
    public const String PAGE_NUM_TAG = "<page>";
    public const String CONTAINER_NUM_TAG = "<container>";
    public const String STRING_FORMAT = "container_<container>_page_<page>";
    public const Single LOCAL_DEPTH_OF_PREFAB = -600f;

    private GameObject m_page = null;

    public void Awake()
    {
    }

    public void Start()
    {
        m_instance = this;

        m_layerPaper.Hide();
        m_buttonClose.Hide();
        m_buttonNext.Hide();
        m_buttonPrev.Hide();
        m_planeCloseZone.Hide();

        // Handlers are assigned, replacing any earlier ones, and clicking the close zone acts like
        // the close button.
        m_buttonClose.onMouseClick = Close;
        m_planeCloseZone.onMouseClick = Close;
        m_buttonNext.onMouseClick = Next;
        m_buttonPrev.onMouseClick = Prev;

        LoadContent();
    }

    private static KnowledgePaper m_instance = null;

    public static void Show(Int32 container, Int32 maxPages)
    {
        m_instance.m_buttonClose.Show();
        m_instance.m_buttonNext.Show();
        // ValidateButtons below recomputes both buttons from the page number and count after the
        // page counter is reset to 1.
        m_instance.m_buttonNext.enabled = maxPages > 1;
        m_instance.m_buttonPrev.Show();
        m_instance.m_buttonPrev.Disable();

        m_instance.m_layerPaper.Show();
        m_instance.m_planeCloseZone.Show();
        m_container = container;
        m_currentPageNumber = 1;
        m_maxPages = maxPages;
        ValidateButtons();

        m_instance.ShowPage(STRING_FORMAT
                .Replace(CONTAINER_NUM_TAG, container.ToString())
                .Replace(PAGE_NUM_TAG, "1"));
    }

    /// <summary>
    /// Takes a responder so it can serve as a click handler; callers may pass null.
    /// </summary>
    public static void Close(MouseResponder responder)
    {
        m_instance.m_layerPaper.Hide();
        m_instance.m_buttonClose.Hide();
        m_instance.m_buttonNext.Hide();
        m_instance.m_buttonPrev.Hide();
        m_instance.m_planeCloseZone.Hide();

        m_instance.HidePage();
    }

    /// <summary>
    /// Reachable only while the button is enabled, which ValidateButtons limits to pages below the
    /// count, so the counter stays within range.
    /// </summary>
    private void Next(MouseResponder responder)
    {
        HidePage();
        m_currentPageNumber++;
        String page = STRING_FORMAT.Replace(CONTAINER_NUM_TAG, m_container.ToString()).Replace(PAGE_NUM_TAG, m_currentPageNumber.ToString());
        ShowPage(page);
        ValidateButtons();
    }

    private void Prev(MouseResponder responder)
    {
        HidePage();
        m_currentPageNumber--;
        String page = STRING_FORMAT.Replace(CONTAINER_NUM_TAG, m_container.ToString()).Replace(PAGE_NUM_TAG, m_currentPageNumber.ToString());
        ShowPage(page);
        ValidateButtons();
    }

    private static void ValidateButtons()
    {
        // Example with 3 pages: page 1 disables Prev and enables Next, and page 3 enables Prev and
        // disables Next. A count of 1 or less disables Next at once.
        if (m_currentPageNumber == 1)
        {
            m_instance.m_buttonPrev.Disable();
        }
        else
        {
            m_instance.m_buttonPrev.Enable();
        }

        if (m_currentPageNumber < m_maxPages)
        {
            m_instance.m_buttonNext.Enable();
        }
        else
        {
            m_instance.m_buttonNext.Disable();
        }
    }

    private void ShowPage(String key)
    {
        // The loaded asset is cast to GameObject, so the key must name a prefab under Resources.
        m_page = (GameObject)Instantiate(Resources.Load(LOCALIZATION_SOURCE + "/" + key));

        TextMesh[] textMeshes = m_page.GetComponentsInChildren<TextMesh>();

        foreach (TextMesh mesh in textMeshes)
        {
            // Each text mesh gets its font's material, an opaque black colour and word alignment
            // through AlignWords.
            mesh.renderer.material = mesh.font.material;
            mesh.renderer.material.color = new Color32(0, 0, 0, 255);
            mesh.AlignWords(340f);
        }   

        // The page is parented under this object and pushed to local depth -600, keeping its
        // prefab x and y.
        m_page.transform.parent = transform;
        m_page.transform.localPosition = new Vector3(m_page.transform.localPosition.x, m_page.transform.localPosition.y, LOCAL_DEPTH_OF_PREFAB);
    }

    private void HidePage()
    {
        // m_page is not cleared; once Unity has destroyed the object, this null check treats it as
        // null.
        if (m_page != null)
        {
            Destroy(m_page);
        }
    }

    private void LoadContent()
    {

    }
}
