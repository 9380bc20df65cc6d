/*
 * Hosts three xpromo screens, an upsell screen, a landing page and a more-games screen, each held
 * as a static handle, renders the one chosen by priority in OnGUI and forwards mouse input to it
 * in Update. The static Show, Hide and Destroy methods create handles lazily and toggle them,
 * while OnGUI watches the landing page: once it is maximized audio is muted, a loading overlay
 * shows and a notification is posted, and once it is minimized again the page is destroyed and all
 * of that is undone. Pausing suspends xpromo, and resuming asks for the landing page to be created
 * again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class XpromoGUI : MonoBehaviour
{
    /// <summary>
    /// Wraps an xpromo UI handle where 0 means none; Disable keeps the handle but stops rendering
    /// and input, while Destroy releases it and resets it to 0 so the next Show creates a new one.
    /// </summary>
    class XPromoUI
    {
	    int m_ui = 0;
        bool m_enabled = true;

        public int ui { get { return m_ui; } set { m_ui = value; } }

        public void Enable() { m_enabled = true; }
        public void Disable() { m_enabled = false; }

        public bool IsEnabled() { return m_enabled;}

        public void Render()
        {
            if (m_enabled && m_ui != 0)
            {
                xpromo.RenderUI(m_ui);
            }
        }

        protected void Destroy()
        {
            xpromo.DestroyUI(m_ui);
            m_ui = 0;
        }
        
        static public void Destroy(XPromoUI ui)
        {
            ui.Destroy();
        }
    } 

    bool m_landingPageCreationFailed = false;

    /// <summary>
    /// When false, Update forwards no pointer events to any screen, though OnGUI still renders.
    /// </summary>
    private static bool s_respondToTouch = true;
    static bool m_landengPageWasClosed = false;
    public static bool landengPageWasClosed { get { return m_landengPageWasClosed; } }

	void Start ()
    {
        string productID = String.Empty;
        string version = String.Empty;
        string mode = String.Empty;

        xpromo.Initialize(productID, version, mode);
        Debug.Log("Xpromo initialize end");

        Debug.Log("prepare to create pageUI");
        // The failure flag set here is cleared by OnGUI once it finds no landing page.
        m_landingPage.ui = xpromo.CreateLandingPageUI();
        if (m_landingPage.ui == 0)
        {
            Debug.Log("landing page creation failed");
            m_landingPageCreationFailed = true;
        }
        else
        {
            Debug.Log("landing page was created");
        }
	}

    void OnUpsellButtonPressed(String _buttonID)
    {
        Debug.Log("Upsell button pressed: " + _buttonID);
    }

    /// <summary>
    /// Static, so the screens are shared by all instances and reachable from the static methods.
    /// </summary>
    static XPromoUI m_moreGamesUI = new XPromoUI();
    static XPromoUI m_landingPage = new XPromoUI();
    static XPromoUI m_upsellScreen = new XPromoUI();
    
    public static bool CreateLandingPage()
    {
        m_landingPage.ui = xpromo.CreateLandingPageUI();
        if (m_landingPage.ui == 0)
            return false;
        return true;
    }

    public static void SetTouchRespond(bool touchRespond)
    {
        s_respondToTouch = touchRespond;
    }

    public static void ShowMoreGames()
    {
        if (m_moreGamesUI.ui == 0)
        {
            m_moreGamesUI.ui = xpromo.CreateMoreGamesUI();
        }
        
        m_moreGamesUI.Enable();
    }

    public static void HideMoreGames()
    {
        m_moreGamesUI.Disable ();
    }

    public static void DestroyMoreGames()
    {
        XPromoUI.Destroy(m_moreGamesUI);
    }

    public static xpromo.STATE GetMoreGamesUIState()
    {
        return xpromo.GetUIState(m_moreGamesUI.ui);
    }

    public static xpromo.STATE GetLandingPageUIState()
    {
        return xpromo.GetUIState(m_landingPage.ui);
    }

    public static xpromo.STATE GetUpsellUIState()
    {
        return xpromo.GetUIState(m_upsellScreen.ui);
    }

    /// <summary>
    /// Calls ShowMoreGames first so the handle exists and is enabled before its state is set.
    /// </summary>
    public static void SetMoreGamesUIState(xpromo.STATE state)
    {
        ShowMoreGames ();
        xpromo.SetUIState(m_moreGamesUI.ui, state);
    }

    public static void ShowUpsellScreen()
    {
        if (m_upsellScreen.ui == 0)
        {
            m_upsellScreen.ui = xpromo.CreateUpsellScreenUI("res/normal");
        }

        m_upsellScreen.Enable();
    }

    public static void HideUpsellScreen()
    {
        m_upsellScreen.Disable();
    }

    public static void DestroyUpsellScreen()
    {
        XPromoUI.Destroy(m_upsellScreen);
    }

    private bool m_NeedCreatingLandingPage = false;

    SpriteBase m_fade;

    /// <summary>
    /// Recreates the landing page after a resume, then tracks it over two passes: one records that
    /// it became Maximized, the next mutes audio, shows the overlay and posts wasLoadingPageLoaded
    /// once. When an opened page later reports Minimized, audio returns, the page is destroyed, the
    /// overlay goes and wasLoadingPageClosed is posted. The active screen is rendered last.
    /// </summary>
    void OnGUI()
    {  
        if(m_NeedCreatingLandingPage && m_landingPage.ui == 0)
        {
            m_NeedCreatingLandingPage = false;
            m_landingPage.ui = xpromo.CreateLandingPageUI();
            if(m_landingPage.ui != 0)
            {
                // A new page must be able to send its loaded notification again.
                m_wasLoadingPageNotificationSent = false;
            }
        }
        else if(m_landingPage.ui != 0)
        {
            m_NeedCreatingLandingPage = false;

            if (m_WasLandingPageOpened && !m_wasLoadingPageNotificationSent)
            {
                AudioSystem.Mute();

                ShowLoading();

                NotificationCenter.Post("wasLoadingPageLoaded", this);
                m_wasLoadingPageNotificationSent = true;
            }
            
            if (!m_WasLandingPageOpened)
            {
                m_WasLandingPageOpened = xpromo.GetUIState(m_landingPage.ui) == xpromo.STATE.Maximized;
            }
            else
            {
                if (xpromo.GetUIState(m_landingPage.ui) == xpromo.STATE.Minimized)
                {
                    AudioSystem.UnMute();

                    m_WasLandingPageOpened = false;
                    LOG.Log("DESTROYING LANDING PAGE");
                    XPromoUI.Destroy(m_landingPage);
                    
                    HideLoading();

                    NotificationCenter.Post("wasLoadingPageClosed", this);
                }
            }
        }
        else
        {
            if (m_landingPageCreationFailed)
            {
                m_landingPageCreationFailed = false;
            }
        }

        XPromoUI ui = GetActiveUI ();
        if (ui.ui != 0)
        {
            ui.Render();
        }
    }

    /// <summary>
    /// Upsell wins if it exists and is enabled, then the landing page; otherwise the more-games
    /// entry is returned as is, even with no handle or disabled, so callers check ui and IsEnabled.
    /// </summary>
    private XPromoUI GetActiveUI ()
    {
        XPromoUI res = m_upsellScreen;
        if (res.ui == 0 || !res.IsEnabled()) { res = m_landingPage; }
        if (res.ui == 0 || !res.IsEnabled()) { res = m_moreGamesUI; }

        return res;
    }

    private bool m_WasLandingPageOpened = false;
    private bool m_tryGameCenterAgain = false;
    private bool m_wasLoadingPageNotificationSent = false;

    /// <summary>
    /// Sets an empty responder list while the page is open, and HideLoading sets null; the
    /// half-transparent black plane covers the screen, is centred under this transform and ignores
    /// the mouse.
    /// </summary>
    private void ShowLoading()
    {
        App.SetTargetResponders(new List<MouseResponder>());
        m_fade = ColorPlane.Create("leftMargin", new Vector2(App.ScreenWidth, App.ScreenHeight));
        m_fade.color = new Color(0, 0, 0, 0.5f);
        m_fade.transform.parent = transform;
        m_fade.transform.localPosition = new Vector2(App.ScreenWidth / 2f, App.ScreenHeight / 2f);
        m_fade.ignoreMouse = true;

        LoadingAnimation.ShowLoadingAnim();
    }

    private void HideLoading()
    {
        LoadingAnimation.HideLoadingAnim();
        App.SetTargetResponders(null);
        Destroy(m_fade);
    }

    void Update()
    {
        if (landengPageWasClosed)
        {
            m_landengPageWasClosed = false;
        }

        if (!s_respondToTouch)
            return;

        XPromoUI ui = GetActiveUI ();
       
        if (ui.ui == 0 || !ui.IsEnabled())
            return;
        
        int mouseX = (int) Input.mousePosition.x;
        // Input.mousePosition counts y from the bottom, but xpromo gets it from the top. Example:
        // screen height 768 and mouse y 700 give 68.
        int mouseY = (int) (UnityEngine.Screen.height - Input.mousePosition.y);
        xpromo.OnPointerMoved(ui.ui, mouseX, mouseY);

        if (Input.GetMouseButtonDown(0))
        {
            xpromo.OnPointerPressed(ui.ui, mouseX, mouseY);
        }        
        if (Input.GetMouseButtonUp(0))
        {
            xpromo.OnPointerReleased(ui.ui, mouseX, mouseY);
        }        
    }
    
    /// <summary>
    /// The resume flag only leads to creation if no landing page handle exists at the next OnGUI.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        	xpromo.Suspend();
        }
        else
        {
            xpromo.Resume();
            m_NeedCreatingLandingPage = true;
        }
    }
}
