/*
 * Acts as the game's single application object. It is a Unity component that sets up localization,
 * cursors, tools and console commands, then each frame holds the window or fullscreen mode to the
 * saved settings and turns raw mouse and touch input into calls on MouseResponder objects. Awake
 * stores the instance and then runs InitEx. InitEx must run before anything that parents objects
 * under the instance or adds timers through it, and it calls Init, which loads app state and
 * profiles and pushes the default cursor. Most state is static and shared: the screen stack, the
 * cursor stack with its optional override, the hovered responder, and the drag or tracking
 * callbacks, which only one coroutine may own at a time. Level and screen loads pass their names
 * through GetLevelName, so once InitEx has set the compression flag every scene name gets a
 * texture-format suffix.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime;
using System.IO;
using System.Xml;
using System.Text;

using UnityEngine;

/// <summary>
/// Awake overwrites s_instance, and the static members below read it for timers, coroutines, the
/// camera and as the parent of every cursor object, so one live instance is expected.
/// </summary>
public class App : MonoBehaviourEx {
	
	#region Variables

    /// <summary>
    /// Game-state flag names. StartPlaying reads the first two to choose between the bonus level,
    /// the saved level and loading nothing at all.
    /// </summary>
    public const string GS_SE_COMPLETE = "se_complete";
    public const string GS_CE_COMPLETE = "ce_complete";
    public const string SURVEY_COMPLETE = "survey_complete";
    public const string GS_EXTRAS_UNLOCKED = "extras_unlocked";
    /// <summary>
    /// Written on quit with the current fullscreen flag. DefaultIsFullscreen reads it back at
    /// start, and DoUpdateEx keeps reapplying it until the player changes the screen mode.
    /// </summary>
    public const string AS_WAS_FS_ON_QUIT = "was_fs_on_quit";
    /// <summary>
    /// Used in two places: as the local scale of most custom cursor sprites, and as the share of
    /// the monitor that GetWindowSize gives a windowed game.
    /// </summary>
    public const float WINDOW_MODE_SCALE = 0.8f;	

    /// <summary>
    /// Maps a tool name to an ordered list of (texture name, game-state flag) pairs.
    /// GetHelpTextureName returns the first texture whose flag is not yet set. Dictionary.Add
    /// throws on a repeated tool name, so each tool can be registered for help only once.
    /// </summary>
    static Dictionary<string, KeyValuePair<string, string>[]> m_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();
    /// <summary>
    /// Name of the ini file in the build folder that the cheats lookup and the trial lookup both
    /// read.
    /// </summary>
    public static string SOLVELIX_INI_FILE_NAME = "mpx.ini";
	/// <summary>
	/// Gates the resize logic in DoUpdateEx when no profile is loaded. It starts false and becomes
	/// true two seconds after InitEx. After each forced resize it is cleared again for half a
	/// second.
	/// </summary>
	static bool s_screenModeCanBeSwitched = false;
	
    public static bool s_needToOpedSolvelixDemoLink = true;

    /// <summary>
    /// Maps a hidden-object scene name to the game-state flag that the getholist console command
    /// sets before it reloads the current scene.
    /// </summary>
    static Dictionary<string, string> m_hoList = new Dictionary<string, string>
    {
        { "08_cabinet_ho", "07_zoom_window_ho_note_found" },
        { "15_courtyard_stables_ho", "15_zoom_tethering_post_note_found" },
        { "23_astrolog_tower_ho", "23_zoom_desk_note_found" },
        { "31_stontetree_ho", "31_zoom_tree_note_found" },
        { "107_castle_basement_ho", "103_zoom_prison_ho_list_found" }
    };
    
    /// <summary>
    /// Set while one of the two fullscreen warning dialogs is open, so a second request does not
    /// open another dialog on top of it.
    /// </summary>
    static bool s_fullscreenForbiddenShown = false;
    /// <summary>
    /// Cached results of the ini lookups. The *FileRead flags make each lookup read the file at
    /// most once per run. With no ini file the trial flag stays true and the cheats flag stays
    /// false.
    /// </summary>
    static bool s_trialEnabled = true;
    static bool s_trialFileRead = false;
    static bool s_cheatsEnabled = false;
    static bool s_cheatsFileRead = false;

    /// <summary>
    /// Win32 LoadCursorFromFile. PrepareCursors uses it to give several cursor types a native .cur
    /// version, loaded from system_cursors under Application.dataPath.
    /// </summary>
    [DllImport("user32.dll", CharSet=CharSet.Auto)]
    static extern System.IntPtr LoadCursorFromFile(string filename);

    /// <summary>
    /// Hooks into the native window-events plugin. Awake passes the static delegates declared below
    /// so the plugin can report fullscreen toggles and forward log lines.
    /// </summary>
    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_set_fullscreen_callback(FullScreenCallback clbck);

    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_set_log_callback(LogCallback clbck);	
	
	
    /// <summary>
    /// Tracks whether the game window has focus. OnFocusLost and OnFocusGain act only on a real
    /// change, so the pause screen is not pushed or popped twice.
    /// </summary>
    private bool            m_haveFocus = true;
    /// <summary>
    /// Logical design size, which the static constructor sets to 1920x1080. It is used for mouse
    /// scaling and layout. s_screenResolution is the separate target render size that GetWindowSize
    /// fits a window to.
    /// </summary>
    private static Point    s_screenSize;
    private static Point    s_screenResolution;

    public static string GetSolt() {
        return string.Empty;
    }

    /// <summary>
    /// These delegates are held in static fields so they stay reachable while native code holds
    /// their function pointers. A delegate freed by the garbage collector would leave the plugin
    /// calling released code.
    /// </summary>
    public delegate void FullScreenCallback();
    public static FullScreenCallback fsCBKDel = new FullScreenCallback(FullscreenModeChanged);
    public delegate void LogCallback(string str);
    public static LogCallback logCBKDel = new LogCallback(DOLOG);
    /// <summary>
    /// Set in Awake when the monitor is shorter than the target resolution height. Init then
    /// shrinks the window for a profile that plays windowed.
    /// </summary>
    private static bool s_startedInLowRes = false;

    [DllImport("user32.dll")]
    public static extern bool SetWindowText(System.IntPtr hwnd, string lpString);
    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(string className, string windowName);
    /// <summary>
    /// The title most recently assigned through WindowTitle. UpdateWindowTitle writes it onto the
    /// native window.
    /// </summary>
    private static string s_currentWindowTitle = string.Empty;

    [DllImport("U3DWindowEventsControl")]
    protected static extern bool win32_proc_intercept_init();
    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_intercept_release();    
    
    [DllImport("user32.dll")]
    protected static extern System.IntPtr GetForegroundWindow();

    [DllImport("USER32.DLL")]
    protected static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    /// <summary>
    /// Once InitEx sets this to true, GetLevelName appends a texture-format suffix to every scene
    /// name it builds.
    /// </summary>
    public static bool is_textures_compressed = false;
    public static bool is_video_compressed = true;
    /// <summary>
    /// Enables the engine-side screen-mode and size changes in Awake, Init, Close and
    /// AdjustWindowSize. It is still true during Awake, but InitEx turns it off. After that, the
    /// later code paths that check it skip their changes.
    /// </summary>
    public static bool s_enableScreenControlInEngine = true;
    /// <summary>
    /// The responder that received BegamZoom at the start of the last two-finger touch. Later zoom
    /// factors go only to it, and only while it is still under the pointer.
    /// </summary>
    private static MouseResponder s_zoomedObj = null;
    private static DebugInformer s_debugInformer = null;

    /// <summary>
    /// Set by ZoomGestur when a pinch is detected. While it is set, _UpdateMouse sends no hover or
    /// button events. It clears once no touches remain.
    /// </summary>
    private static bool s_pinchedNow = false;
    /// <summary>
    /// Optional filter applied to the pointer position while an item is dragged. DoDragItem clears
    /// it at the end of every drag, so it has to be set again for each drag.
    /// </summary>
    public static Func<Vector2, Vector2> s_correctDragPos = null;
    private static App s_instance = null;
    private static ScreenStack s_screenStack = null;
    /// <summary>
    /// The responder found under the pointer in the last _UpdateMouse. It receives MouseLeft when
    /// the pointer moves off it or leaves the view.
    /// </summary>
    private static MouseResponder s_objUnderMouse = null;
    private static Vector2 s_mousePosition = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// When null, every responder receives mouse events. Otherwise only responders in the list do,
    /// which lets a screen confine input to its own elements.
    /// </summary>
    private static List<MouseResponder> s_targetResponders = null;
    private static Cursor s_currentCursor = null;
    private static bool s_wideScreen = false;
    /// <summary>
    /// When true, the custom cursor sprites are hidden and the system cursor is shown instead.
    /// </summary>
    private static bool s_useSystemCursor = false;
    private static bool s_wasFullscreen = true;
    /// <summary>
    /// The cursor type now shown, after any override is applied. It is kept apart from
    /// s_currentCursor because a type may have no sprite object, and None is a valid value.
    /// </summary>
    private static Cursor.Type? s_currentCursorType = null;
    /// <summary>
    /// A cursor type that takes precedence over the top of the cursor stack while it is set.
    /// OverrideCursor(null) returns control to the stack.
    /// </summary>
    private static Cursor.Type? s_cursorOverride = null;
    private static Stack<Cursor.Type> s_cursorStack;
    private static Dictionary<Cursor.Type, GameObject> s_cursors;
    private static Vector3 s_mouseScale;
    /// <summary>
    /// True while TrackMouse or DragItem runs its coroutine. Neither can start while it is set, and
    /// _UpdateMouse stops sending hover and click events.
    /// </summary>
    private static bool s_trackingMouse;
    private static Action<Vector2> s_onMouseTrackUpdate;
    private static Action<Vector2> s_onMouseTrackFinalize;
    private static GameElement s_draggedItem = null;
    private static Func<Vector2, bool> s_onDragFinish = null;
    private static Action<Vector2> s_onDragAbort = null;
    /// <summary>
    /// When true, InitEx loads the game panels directly if a profile exists, and skips the logo,
    /// trial and no-sound steps.
    /// </summary>
    public static bool SkipLevelLoading = false;

    public static Point screenSize { get { return s_screenSize; } }

    public static int ScreenWidth { get { return s_screenSize.x; } }
    public static int ScreenResolutionWidth { get { return s_screenResolution.x; } }
    public static int ScreenResolutionHeight { get { return s_screenResolution.y; } }
    public static int ScreenHeight { get { return s_screenSize.y; } }
    /// <summary>
    /// Reads the instance field, so it is only valid once Awake has run.
    /// </summary>
    public static bool HaveFocus { get { return instance.m_haveFocus; } }
    /// <summary>
    /// Set by FullscreenModeChanged and cleared in Awake. While it is false, DoUpdateEx keeps
    /// forcing the screen mode saved at the last quit.
    /// </summary>
    public static bool ScreenOptionsIsDirty { get; set; }

    /// <summary>
    /// Runs before any instance exists. The design size becomes 1920x1080, and the target
    /// resolution becomes 1280x720 because isHD is false. UI.viewSize starts at the full design
    /// size, and InitEx narrows it for non-wide screens.
    /// </summary>
    static App() {
        s_screenSize = new Point(1024, 768);
        GET_REAL_SCREEN_SIZE(ref s_screenSize);
        s_screenResolution = s_screenSize;
        GET_REAL_SCREEN_RESOLUTION(ref s_screenResolution);
        UI.viewSize = s_screenSize;
        s_screenStack = new ScreenStack();
    }

    public static string BuildFolderPath {
        get {
            // Outside the editor this is the folder above the data folder. In the editor it is a
            // build folder under the working directory, named build_CE for the collector's edition
            // and build otherwise.
            string path = !Application.isEditor ? Application.dataPath + "/../" : System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty));
            return path;
        }
    }

    // Windows callback

    public static void FullscreenModeChanged() {
        // Called from native code when the window asks to change screen mode. The profile stores
        // the new mode, which is the negation of the current flag, before the flag itself is
        // toggled. Setting ScreenOptionsIsDirty stops DoUpdateEx from forcing the saved quit-time
        // mode back on.
        if(Profiles.current != null) {
            Profiles.current.options.fullScreen = !UnityEngine.Screen.fullScreen;    
        }       
        UnityEngine.Screen.fullScreen = !UnityEngine.Screen.fullScreen;
		
		ScreenOptionsIsDirty = true;
    }
    public static void DOLOG(string str){
        // Receives log lines from the native plugin through logCBKDel and writes them to the game
        // log.
        LOG.Log(str);
    }

    // Drag & Drop
    public static Func<MouseResponder, bool> wrongToolApplyingByClick {
        get { return s_wrongToolApplyingByClick; }
        set { s_wrongToolApplyingByClick = value; }
    }

    public static System.Action<MouseResponder> wrongToolApplying {
        get { return s_wrongToolApplying; }
        set { s_wrongToolApplying = value; }
    }

    /// <summary>
    /// Hooks used by _UpdateMouse on a left-button release that is about to return the held tool to
    /// the inventory. When the tool was taken by a click, the first hook decides whether that drop
    /// happens. The second hook is told about the responder before the drop.
    /// </summary>
    static Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
    static System.Action<MouseResponder> s_wrongToolApplying = null;

    public static bool isPhone { get { return false; } }
    /// <summary>
    /// Reads IsHD, which always writes false, so the HD branches in this class are never taken.
    /// </summary>
    public static bool isHD {
        get {
            bool tempIsHD = false;
            IsHD(ref tempIsHD);
            return tempIsHD;
        }
    }

    /// <summary>
    /// Aspect ratio of the actual window, not the design size. For example, a 1280x720 window gives
    /// about 1.78.
    /// </summary>
    public static float aspect { get { return (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height; } }
    public static bool isWideDevice { get { return false; } }


    static string s_bundleIdentifier = string.Empty;
    public static string bundleIdentifier {
        get {
            if(s_bundleIdentifier != string.Empty) {
                return s_bundleIdentifier;
            }

            return s_bundleIdentifier;
        }
    }
    
	#endregion
	
   

    #region Lifetime

    void Awake() {
        // Starts clean, so DoUpdateEx keeps applying the saved quit-time screen mode until the
        // player toggles it.
        ScreenOptionsIsDirty = false;

        // The plugin calls are wrapped because the native library may be missing. A failure is
        // logged and startup continues.
        try {
            win32_proc_set_fullscreen_callback(fsCBKDel);
            win32_proc_set_log_callback(logCBKDel);
        }
        catch(Exception e) {          
            DebugUtils.Log(e.ToString());
        }

        // Compares the monitor height with the 720-pixel target height. A 1366x768 monitor passes,
        // so nothing changes. On a 1024x600 monitor the game is flagged as started in low
        // resolution, and because screen control is still on at this point, it is switched to
        // fullscreen.
        if(UnityEngine.Screen.currentResolution.height < App.ScreenResolutionHeight) {
            s_startedInLowRes = true;
            if(s_enableScreenControlInEngine) {
                UnityEngine.Screen.fullScreen = true;
            }
        }
        s_defaultSystemCursor = win32_proc_get_default_cursor();
        s_wasFullscreen = UnityEngine.Screen.fullScreen;
        // The instance must be stored before InitEx, which parents cursor objects under it and
        // adds timers through it.
        s_instance = this;
        InitEx();
        // Looked up after InitEx. _GetObjUnderMouse copies the ray hits into it only when cheats
        // are on.
        s_debugInformer = GetComponent<DebugInformer>();
    }

    /// <summary>
    /// Adds a suffix for the texture format and quality of the scene build. With compression on and
    /// isHD false, "ingame_panel" becomes "ingame_panel_ssd_webp". With compression off, the name
    /// is returned unchanged.
    /// </summary>
    public static string GetLevelName(string level_name) {
        if(App.isHD) {
            if (is_textures_compressed) {
                return level_name + "_shd_webp";
            }
        } else {
            if (is_textures_compressed) {
                return level_name + "_ssd_webp";
            }
        }
        return level_name;
    }

    void Start() {
        // OnStart sets the camera aspect first. The publisher branch then either adds black side
        // borders, or sets the aspect to the design ratio 1920/1080 whatever widescreen says.
        OnStart();
        if(PUBLISHER == App.Publisher.SOLVELIX || PUBLISHER == App.Publisher.C1 || PUBLISHER == App.Publisher.ElsaVik) {
            CreateBorders();
        } else {
            instance.camera.aspect = (float)App.ScreenWidth / (float)App.ScreenHeight;
        }
        // Assigning the title also renames the native window through UpdateWindowTitle.
        this.WindowTitle = this.BuildWindowTitle();
        UpdateAutorotationState();
    }

    private void UpdateAutorotationState() {
    }

    /// <summary>
    /// Picks a localized title key. The collector's edition takes precedence over demo and survey,
    /// and standard is the fallback. An HD suffix is appended only when isHD is true.
    /// </summary>
    public string BuildWindowTitle() {
        string title = string.Empty;

        if(!COLLECTORS_EDITION) {
            if(DEMO) {
                title = Localization.GetString("window_title_demo");
            } else if(SURVEY) {
                title = Localization.GetString("window_title_survey");
            } else {
                title = Localization.GetString("window_title_se");
            }
        } else {
            title = Localization.GetString("window_title_ce");
        }

        if (isHD) {
            title += " " + Localization.GetString("window_title_hd_sufix");
        }

        return title;
    }

    public void UpdateWindowTitle() {
        // The window is looked up by the title the getter reports, which is the product codename
        // while s_bundleIdentifier is empty. It is then given the stored title.
        System.IntPtr hwnd = FindWindow(null, this.WindowTitle);
        App.SetWindowText(hwnd, s_currentWindowTitle);
    }
    
    public string WindowTitle {
        get {
            if(s_bundleIdentifier == string.Empty) {
                return App.PRODUCT_CODENAME;
            }

            return s_currentWindowTitle;
        } set {
            s_currentWindowTitle = value;
            this.UpdateWindowTitle();
        }
    }

    void OnDestroy() {
        try {
            // Releases the native input interception that InitEx set up. A failure is only logged.
            win32_proc_intercept_release();
        } catch(Exception e) {
            Debug.Log(e.ToString());
        }
    }

    public override void DoUpdate(float timeDelta) {
    
        // Outside the editor, a full garbage collection is forced on every 30th frame, for example
        // frames 30, 60 and 90.
        if(!Application.isEditor && Time.frameCount % 30 == 0) {
            GC.Collect();
        }
        
        // AdjustWindowSize runs before s_wasFullscreen is sampled, so the sample records this
        // frame's final mode. DoUpdateEx then enforces the screen mode, and StaticUpdate handles
        // mouse and keyboard input.
        AdjustWindowSize();
        s_wasFullscreen = UnityEngine.Screen.fullScreen;
        DoUpdateEx(timeDelta);
        StaticUpdate();
    }

    void OnRenderObject() {
        Render();
    }

    #region Customizable 

    public static void Init() {
        // Maps window pixels to design pixels. A 960x540 window gives scales of 1920/960 = 2 and
        // 1080/540 = 2. _UpdateMouse recomputes this every frame, so window resizes are followed.
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1.0f);
        AppState.Load();

        // The widescreen choice is made once from the monitor's aspect ratio and then saved. A
        // 1920x1080 monitor gives 1.78, which is above 1.5, so it is wide. A 1280x1024 monitor
        // gives 1.25, not wide. A 1440x900 monitor gives 1.6, wide.
        if(!AppState.Has("widescreen")) {
            float aspect = (float)UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height;
            widescreen = aspect > 1.5f;
            AppState.widescreen = widescreen;
        } else {
            widescreen = AppState.widescreen;
        }

        UI.wide = widescreen;

        // Relies on s_cursors having been filled by PrepareCursors, which InitEx calls first, so
        // the default cursor pushed here finds its sprite.
        _InitCursors();
        // With a saved profile, its options are applied, and a windowed profile on a
        // low-resolution start is then resized to fit. Without a profile, the default mode comes
        // from the quit-time flag, but it is applied only while engine screen control is enabled.
        if(Profiles.Load()) {
            Profiles.ApplyCurrent();
            if(!Profiles.current.options.fullScreen && s_startedInLowRes) {
                AdjustWindowSize();
            }
        } else {
		
			bool tempDefaultIsFS = true;
			DefaultIsFullscreen(ref tempDefaultIsFS);
            if(s_enableScreenControlInEngine == true) {
                UnityEngine.Screen.fullScreen = tempDefaultIsFS;
            }
        }
        RegisterLogCallback();
    }


    /// <summary>
    /// Wide screens use the design ratio 1920/1080, about 1.78. Other screens are locked to 4:3,
    /// matching the 1440x1080 view that InitEx sets for them.
    /// </summary>
    private static void OnStart() {
        if(widescreen) {
            instance.camera.aspect = (float)App.ScreenWidth / (float)App.ScreenHeight;
        } else {
            instance.camera.aspect = 4.0f / 3.0f;
        }
    }
	
	private static void IsHD(ref bool result) {
	    result = false;
	}
	

    /// <summary>
    /// Builds two black planes, each the size of the design screen, to mask anything drawn past the
    /// edges. ignoreMouse keeps them out of mouse picking.
    /// </summary>
    void CreateBorders() {
        SpriteBase leftMargin = null;
        SpriteBase rightMargin = null;
        if(leftMargin == null || rightMargin == null) {
            leftMargin = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
            leftMargin.color = Color.black;
            leftMargin.transform.parent = transform;
            // At the 1920 design width the left plane is centered at x -1920 and the right plane
            // at x 1920. Each one covers a full screen width beside the view, at z 1.
            leftMargin.transform.localPosition = new Vector3(-ScreenWidth, 0.0f, 1.0f);
            leftMargin.ignoreMouse = true;

            rightMargin = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
            rightMargin.color = Color.black;
            rightMargin.transform.parent = transform;
            rightMargin.transform.localPosition = new Vector3(ScreenWidth, 0.0f, 1.0f);
            rightMargin.ignoreMouse = true;
       }
    }

    public static void RegisterTools() {
        _RegisterTools();
    }

    public static void Close() {
        // Stores the current screen mode in the profile only while engine screen control is
        // enabled. Profiles are saved in every case.
        if(Profiles.current != null && s_enableScreenControlInEngine) {
            Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        }
        Profiles.Save();
    }

    private static void StaticUpdate() {
        _UpdateMouse();
        _UpdateKeyboard();
    }

    /// <summary>
    /// The order of steps matters. The compression flag is set before any GetLevelName call.
    /// Localization is loaded before tool registration, because each tool reads its localized name.
    /// PrepareCursors runs before App.Init, because Init pushes the default cursor.
    /// </summary>
    private static void InitEx() {
        is_textures_compressed = true;
        // From here on, engine-side screen control is off, so Init, Close and AdjustWindowSize
        // skip their screen-mode changes.
        s_enableScreenControlInEngine = false;

        // Native input interception is set up only on a recognized Windows generation. Failures
        // are logged and startup continues.
        if(WindowsOS.CurrentGeneration != WindowsOS.Generation.Other) {
            try {
                win32_proc_intercept_init();
            } catch(Exception e) {
                Debug.Log(e.ToString());
            }
        }

        // The language from app.ini is set first. If a localization.xml file exists beside the
        // data folder, it supplies all text. Otherwise the resource text/<language> in lower case
        // is loaded, for example text/en.
        Localization.Language pl = App.GetPreferredLanguage();
        Localization.currentLanguage = pl;
        bool forcedUseOfAppIniLangs = true;
        string pathToLocalizationFile = Path.Combine(Application.dataPath, "../localization.xml");

        if (forcedUseOfAppIniLangs && File.Exists(pathToLocalizationFile)) {
            XmlDocument document = new XmlDocument();
            // A null resolver keeps the XML loader from fetching external DTDs or entities.
            document.XmlResolver = null;
            document.Load(pathToLocalizationFile);
            Localization.Init(document);
        } else {
            Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());
        }
        PrepareCursors();
        _RegisterTools();
        App.Init();

        TouchScreenHint.minLowBound = 250.0f;

        // When level loading is skipped but a profile exists, the game panels are loaded here
        // instead of through StartPlaying. The inventory panel variant follows the widescreen
        // flag.
        if(App.SkipLevelLoading && Profiles.current != null) {
            Application.LoadLevelAdditive(App.GetLevelName("ingame_panel"));
            Application.LoadLevelAdditive(App.GetLevelName(widescreen ? "inventory_panel" : "inventory_panel_small"));
            Application.LoadLevelAdditive(App.GetLevelName("hidden_object_panel"));
            Application.LoadLevelAdditive(App.GetLevelName("shadows_panel"));
        }

        // A non-wide screen gets a 1440x1080 view, a 4:3 band centered in the 1920-wide design
        // space. mousePosition maps the pointer into this band.
        if(!widescreen) {
            UI.viewSize = new Point(1440, 1080);
        }

        _RegisterConsoleCommands();
        // The logo scene starts the normal flow. For the publisher that has a trial screen, the
        // logo loads only when that screen was not shown. Without audio, a dialog appears whose
        // callback loads the intro screen.
        if(!App.SkipLevelLoading) {
            switch(PUBLISHER) {
                case App.Publisher.SOLVELIX:
                    if(!App.ShowSolvelixTrialScreenIfNeeded()) {
                        Application.LoadLevelAdditive(App.GetLevelName("publisher_logo"));
                    }
                    break;
                default:
                    Application.LoadLevelAdditive(App.GetLevelName("publisher_logo"));
                    break;
            }

            if(!AudioSystem.AudioEnabled) {
                MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"),
                    (MessageDialog dlg) => {
                        App.LoadScreen("intro_screen");
                    }
                 , 7.0f);
            }
        }
        GemsList.Create();
        Scene.NeedToShowTipAboutDressingComplete = false;
        // The saved quit-time mode decides how the game starts: fullscreen at the monitor's
        // current resolution, or a window sized by GetWindowSize.
        bool tempDefaultIsFS = true;
        DefaultIsFullscreen(ref tempDefaultIsFS);
        LOG.Log("def is FS = " + (!(App.COLLECTORS_EDITION && App.SolvelixTrialScreenEnable())));
        if(tempDefaultIsFS) {
            Point resolution = new Point(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height);
            UnityEngine.Screen.SetResolution(resolution.x, resolution.y, true);
        } else {
            UnityEngine.Screen.SetResolution(GetWindowSize().x, GetWindowSize().y, false);
        }

        // Resizing in DoUpdateEx without a profile is held off for the first two seconds after
        // this SetResolution.
        instance.AddTimer(2.0f, (Timer t) => {
            s_screenModeCanBeSwitched = true;
        });
    }
    
    static void IS_REALLY_CHEATS_ENABLED(ref bool flag) {
        // Every publisher except one enables cheats outright. That one reads the build-folder ini
        // instead. CHEATS_ENABLED also requires that the build is not a survey build.
        switch(PUBLISHER) {
            case Publisher.G5: {
                flag = true;
                break;
            }
            case Publisher.SOLVELIX: {
                flag = SolvelixCheatsEnable();
                break;
            }
            case Publisher.C1: {
                flag = true;
                break;
            }
            default: {
                flag = true;
                break;
            }
        }
    }

    /// <summary>
    /// This ref setter and the ones below it fix the edition and identity values: not survey, not
    /// demo, collector's edition, and a fixed publisher, product name and codename. The public
    /// properties near the end of the class call them on every read.
    /// </summary>
    static void IS_REALLY_SURVEY(ref bool flag) {
        flag = false;
    }

    static void IS_REALLY_DEMO(ref bool flag) {
        flag = false;
    }

    static void IS_REALLY_COLLECTORS_EDITION(ref bool flag) {
        flag = true;
    }
    
    static void GET_REAL_PRODUCT_NAME(ref string name) {
        name = "Fall_Of_The_New_Age";
    }
    
    static void GET_REAL_PRODUCT_CODENAME(ref string name) {
        name = "thief";
    }
    
    static void GET_REAL_PUBLISHER(ref Publisher pbl) {
        pbl = App.Publisher.SOLVELIX;
    }

    /// <summary>
    /// Reads a language key from app.ini next to the data folder. Enum.Parse is case-sensitive
    /// here, so any value that is not an exact enum name gives EN. A missing key or a missing file
    /// also gives EN.
    /// </summary>
    public static Localization.Language GetPreferredLanguage() {
        string fname = Application.dataPath + "/../app.ini";
        if(File.Exists(fname)) {
            StringTable table = new StringTable();
            table.Load(fname);
            if(table.HasString("language")) {
                try {
                    return (Localization.Language)System.Enum.Parse(typeof(Localization.Language), table.GetString("language"));
                } catch {
                    return Localization.Language.EN;
                }
            }
        }

        return Localization.Language.EN;
    }

    private static void GET_REAL_SCREEN_SIZE(ref Point size) {
        size = new Point(1920, 1080);
    }
	
	/// <summary>
	/// Because isHD is false, this gives 1280x720, which the static constructor stores as the
	/// target resolution.
	/// </summary>
	private static void GET_REAL_SCREEN_RESOLUTION(ref Point size) {
        if (isHD) {
            size = new Point(1920, 1080);
        } else {
            size = new Point(1280, 720);
       }
    }

    /// <summary>
    /// Builds one hidden sprite cursor per type. Each is a GameObject parented under the App and
    /// stored by type in s_cursors. Dictionary.Add throws if a type is added twice. Frame size is
    /// the sheet size divided by columns and rows.
    /// </summary>
    private static void PrepareCursors() {
        s_cursors = new Dictionary<Cursor.Type, GameObject>();

        Cursor cursorScript = null;
        GameObject container = null;

        container = new GameObject("GlobalCursorDefault");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 1;
        cursorScript.framesCount = 1;
        cursorScript.FPS = 24.0f;
        // The default cursor has a single frame, so the whole 93x117 texture is that frame.
        cursorScript.size = new Vector2(93f, 117f);
        cursorScript.hotSpot = new Vector2(8.0f, 120.0f);
        cursorScript.Resize();
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        // Shrinks the sprite to 80 percent, the same factor used for the windowed game size.
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        container.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.Default, container);

        container = new GameObject("GlobalCursorZoom");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/zoom"));
        cursorScript.colsCount = 7;
        cursorScript.rowsCount = 9;
        cursorScript.Hide();
        cursorScript.framesCount = 60;
        cursorScript.FPS = 24.0f;
        // A 7 by 9 sheet of 1092x1170 gives 156x130 frames. 60 of the 63 cells are played, cycling
        // at 24 per second.
        cursorScript.size = new Vector2(1092.0f / cursorScript.colsCount, 1170.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(45.0f, 100.0f);
        cursorScript.Resize();
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        // A native .cur file supplies a system-cursor version of this type. Cursors set up without
        // such a line get no system version here.
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Magnify.cur");
        s_cursors.Add(Cursor.Type.Zoom, container);
        container.transform.parent = s_instance.transform;

        container = new GameObject("GlobalCursorLeft");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/left"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        // The direction cursors share a one-column, four-row sheet. 286x925 gives frames of
        // 286x231.25, played at 8 per second. Only the hot spot differs between directions.
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(20.0f, 115.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Left.cur");

        s_cursors.Add(Cursor.Type.MoveLeft, container);

        container = new GameObject("GlobalCursorRight");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(250.0f, 115.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Right.cur");
        s_cursors.Add(Cursor.Type.MoveRight, container);

        container = new GameObject("GlobalCursorUp");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/up"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(140.0f, 200.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Up.cur");
        s_cursors.Add(Cursor.Type.MoveUp, container);

        container = new GameObject("GlobalCursorDown");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/down"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(140.0f, 20.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        cursorScript.Hide();
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Down.cur");
        s_cursors.Add(Cursor.Type.MoveDown, container);

        container = new GameObject("GlobalCursorLeftUp");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/left_up"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(75.0f, 180.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/LeftUp.cur");
        s_cursors.Add(Cursor.Type.MoveLeftUp, container);

        container = new GameObject("GlobalCursorRightUp");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right_up"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(200.0f, 200.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/RightUp.cur");
        s_cursors.Add(Cursor.Type.MoveRightUp, container);

        container = new GameObject("GlobalCursorLeftDown");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/left_down"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(20.0f, 60.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/LeftDown.cur");
        s_cursors.Add(Cursor.Type.MoveLeftDown, container);

        container = new GameObject("GlobalCursorRightDown");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right_down"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 4;
        cursorScript.framesCount = 4;
        cursorScript.FPS = 8.0f;
        cursorScript.hotSpot = new Vector2(230.0f, 50.0f);
        cursorScript.size = new Vector2(286.0f / cursorScript.colsCount, 925.0f / cursorScript.rowsCount);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/RightDown.cur");
        s_cursors.Add(Cursor.Type.MoveRightDown, container);

        container = new GameObject("GlobalCursorHand");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/hand"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 1;
        cursorScript.framesCount = 1;
        cursorScript.FPS = 24.0f;
        cursorScript.size = new Vector2(128.0f, 128.0f);
        cursorScript.hotSpot = new Vector2(48.0f, 80.0f);
        cursorScript.Resize();
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.Hand, container);

        container = new GameObject("GlobalCursorHandAnimated");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/hand_anim"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 3;
        cursorScript.framesCount = 3;
        cursorScript.FPS = 6.0f;
        // A 128x382 sheet in three rows gives frames about 127.3 pixels high, played at 6 per
        // second.
        cursorScript.size = new Vector2(128.0f / cursorScript.colsCount, 382.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(28.0f, 100.0f);
        cursorScript.Resize();
        cursorScript.autoPlayType = ChangeType.StartToEndCycled;
        container.transform.parent = s_instance.transform;
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        cursorScript.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/system_cursors/Hand.cur");
        s_cursors.Add(Cursor.Type.HandAnimated, container);

        container = new GameObject("PunishIn");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default_in"));
        cursorScript.Hide();
        cursorScript.colsCount = 3;
        cursorScript.rowsCount = 2;
        cursorScript.framesCount = 6;
        cursorScript.FPS = 32.0f;
        cursorScript.size = new Vector2(168.0f / cursorScript.colsCount, 144.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(4.0f, 66.0f);
        cursorScript.Resize();
        // The two punish cursors do not auto play and keep their native scale, unlike the others.
        // A 168x144 sheet in 3 by 2 cells gives 56x72 frames.
        cursorScript.autoPlayType = ChangeType.None;
        container.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.PunishIn, container);

        container = new GameObject("PunishOut");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default_out"));
        cursorScript.Hide();
        cursorScript.colsCount = 3;
        cursorScript.rowsCount = 2;
        cursorScript.framesCount = 6;
        cursorScript.FPS = 32.0f;
        cursorScript.size = new Vector2(168.0f / cursorScript.colsCount, 144.0f / cursorScript.rowsCount);
        cursorScript.hotSpot = new Vector2(4.0f, 66.0f);
        cursorScript.Resize();
        cursorScript.autoPlayType = ChangeType.None;
        container.transform.parent = s_instance.transform;
        s_cursors.Add(Cursor.Type.PunishOut, container);

        container = new GameObject("Slingshot");
        cursorScript = container.AddComponent<Cursor>();
        cursorScript.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/slingshot"));
        cursorScript.Hide();
        cursorScript.colsCount = 1;
        cursorScript.rowsCount = 1;
        cursorScript.framesCount = 1;
        cursorScript.FPS = 32.0f;
        cursorScript.size = new Vector2(128.0f, 128.0f);
        // The hot spot at 64,64 is the center of the 128x128 frame.
        cursorScript.hotSpot = new Vector2(64.0f, 64.0f);
        cursorScript.Resize();
        cursorScript.autoPlayType = ChangeType.None;
        container.transform.parent = s_instance.transform;
        cursorScript.transform.localScale = new Vector3(WINDOW_MODE_SCALE, WINDOW_MODE_SCALE, 1f);
        s_cursors.Add(Cursor.Type.Slingshot, container);

        // Runs after every entry has been added, so each cursor object ends up on the layer named
        // GUI.
        foreach(GameObject go in s_cursors.Values) {
            go.layer = LayerMask.NameToLayer("GUI");
        }
    }

    #endregion

    #endregion

    #region Game

    public static void StartPlaying(string defaulLevelName = "00_intro") {
        // Silences music and ambient noise, loads any missing game panels, then picks the level to
        // load.
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();

        // If the in-game panel already exists, it is shown and revalidated rather than loaded
        // again.
        if(IngamePanel.instance == null) {
            Application.LoadLevelAdditive(App.GetLevelName("ingame_panel"));
        } else {
            IngamePanel.ShowDynamically();
            IngamePanel.instance.ValidateStartState();

            // A new game gets a hint cooldown of 0, which is then restored from game state into
            // the panel.
            GameState.SetIfNot("hint_cooldown", 0.0f);
            IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
        }

        // A panel instance left over from an earlier game is reused. The inventory variant follows
        // the widescreen flag.
        if(!GenericPanel<InventoryPanel>.instance) {
            if(widescreen) {
                Application.LoadLevelAdditive(App.GetLevelName("inventory_panel"));
            } else {
                Application.LoadLevelAdditive(App.GetLevelName("inventory_panel_small"));
            }
        }

        if(!GenericPanel<ShadowsPanel>.instance) {
            Application.LoadLevelAdditive(App.GetLevelName("shadows_panel"));
        }

        // With a profile whose last level is set: a finished standard edition whose order den is
        // still unvisited goes to 101_order_den. Otherwise an unfinished collector's edition
        // resumes the last level, and a finished one loads nothing here. With no saved level, the
        // default level is loaded.
        if(Profiles.current != null && Profiles.current.lastLevel.Length > 0) {
            if(GameState.Has(GS_SE_COMPLETE) && !GameState.Has("101_order_den_visited")) {
                LoadLevel("101_order_den");
            } else if(!GameState.Has(GS_CE_COMPLETE)) {
                LoadLevel(Profiles.current.lastLevel);
            }
        } else {
            LoadLevel(defaulLevelName);
        }
    }

    #endregion

    #region Tools
    
    /// <summary>
    /// Registers every inventory tool by name. The second argument is the number of pieces the
    /// player must collect, 1 when omitted. Localization must already be loaded, because each tool
    /// reads its localized name.
    /// </summary>
    static void _RegisterTools() {

        _RegisterToolEx("01_piece_of_bottle");
        _RegisterToolEx("01_spoon");
        _RegisterToolEx("01_stone");
        _RegisterToolEx("01_clean_rope");
        _RegisterToolEx("01_stud");
        _RegisterToolEx("01_sleeping_pill");
        _RegisterToolEx("02_dirty_rope");
        _RegisterToolEx("02_corkscrew");
        _RegisterToolEx("03_wrench");
        _RegisterToolEx("03_wheel", 2);
        _RegisterToolEx("03_ring");
        _RegisterToolEx("03_scoop");
        _RegisterToolEx("03_cork");
        _RegisterToolEx("03_pick");
        _RegisterToolEx("04_candle");
        _RegisterToolEx("04_spatula");
        _RegisterToolEx("04_gem");
        _RegisterToolEx("04_hand");
        _RegisterToolEx("04_halberd");
        _RegisterToolEx("04_ring");
        _RegisterToolEx("05_plate_with_liquid_tallow");
        _RegisterToolEx("05_rope_hook");
        _RegisterToolEx("05_fish");
        _RegisterToolEx("05_bull_head", 2);
        _RegisterToolEx("06_knife");
        _RegisterToolEx("06_pipette");
        _RegisterToolEx("06_pipette_with_acid");
        _RegisterToolEx("06_plate_with_tallow");
        _RegisterToolEx("06_lamb");
        _RegisterToolEx("06_handle");
        _RegisterToolEx("07_symbol");
        _RegisterToolEx("07_magnet");
        _RegisterToolEx("07_tweezers");
        _RegisterToolEx("07_plate", 2);
        _RegisterToolEx("08_paper", 4);
        _RegisterToolEx("08_fang");
        _RegisterToolEx("08_key_sh");
        _RegisterToolEx("08_molotov");
        _RegisterToolEx("08_gem");
        _RegisterToolEx("09_decipher"                    , 1);
        _RegisterToolEx("09_screwdriver");
        _RegisterToolEx("09_mount");
        _RegisterToolEx("09_rag");
        _RegisterToolEx("09_snakes_teeth");
        _RegisterToolEx("09_crown_element");
        _RegisterToolEx("09_dagger");
        _RegisterToolEx("10_scissor"                    , 1);
        _RegisterToolEx("10_glove");
        _RegisterToolEx("10_sponge"                    , 1);
        _RegisterToolEx("10_buttery_sponge"                    , 1);
        _RegisterToolEx("10_chainlet"                    , 3);
        _RegisterToolEx("10_mini_crowbar"                    , 1);
        _RegisterToolEx("10_gem");
        _RegisterToolEx("11_roses"                        , 1);
        _RegisterToolEx("11_alchemist_sign"                    , 1);
        _RegisterToolEx("11_poker"                        , 1);
        _RegisterToolEx("11_stone"                         , 1);
        _RegisterToolEx("11_cogwheel_1"                    , 1);
        _RegisterToolEx("11_minigame_4_element_1");

        _RegisterToolEx("11_gem");

        _RegisterToolEx("11_morgana_gem");
        
        _RegisterToolEx("12_hallucinations_puder");
        _RegisterToolEx("12_resipt_glu");
        _RegisterToolEx("12_ash");

        _RegisterToolEx("12_glu_glove");
        
        _RegisterToolEx("12_cogwheel_2");
        _RegisterToolEx("12_milled_metal");
        _RegisterToolEx("12_medicine");
        _RegisterToolEx("12_coal");
        _RegisterToolEx("12_orange_retort");
        _RegisterToolEx("12_green_retort");
        _RegisterToolEx("12_mineral_second");
        _RegisterToolEx("12_mineral_firsr");
        _RegisterToolEx("12_gloves");
        _RegisterToolEx("12_mineral_dust_second");
        _RegisterToolEx("12_mineral_dust_first");
        _RegisterToolEx("12_bucket_water");
        _RegisterToolEx("12_pouch_grass");
        _RegisterToolEx("12_rag");
        _RegisterToolEx("12_green_retort_hot");
        _RegisterToolEx("12_test_tube");

        _RegisterToolEx("13_empty_bucket");
        _RegisterToolEx("13_sleepy_shell");
        _RegisterToolEx("13_tables");
        _RegisterToolEx("13_hacksaw");
        _RegisterToolEx("13_wooden_dice");
        _RegisterToolEx("13_cloak");

        _RegisterToolEx("14_cap");
        _RegisterToolEx("14_oil");
        _RegisterToolEx("14_gem");
        _RegisterToolEx("14_metall_bar");
        _RegisterToolEx("14_recipe");
        _RegisterToolEx("14_minigame_4_element_2");
        _RegisterToolEx("14_plans_cultists");
        _RegisterToolEx("14_oiler");

        _RegisterToolEx("15_element", 4);
        _RegisterToolEx("15_whip");
        _RegisterToolEx("15_stone");
        _RegisterToolEx("15_money");

        _RegisterToolEx("16_piece_arrow");
        _RegisterToolEx("16_wrench");
        _RegisterToolEx("16_rope");
        _RegisterToolEx("16_rings");
        _RegisterToolEx("16_backsword");
        
        _RegisterToolEx("17_stone");
        _RegisterToolEx("17_hook");
        _RegisterToolEx("17_scallop");
        _RegisterToolEx("17_sign_for_box");

        _RegisterToolEx("18_anger_mask");
        _RegisterToolEx("18_dumb_mask");
        _RegisterToolEx("18_fear_mask");
        _RegisterToolEx("18_lever");
        _RegisterToolEx("18_tuning_wrench");
        _RegisterToolEx("18_instruction_mask");
        _RegisterToolEx("18_nippers");

        _RegisterToolEx("19_gem");

        _RegisterToolEx("20_hoe");
        _RegisterToolEx("20_powder");
        _RegisterToolEx("20_mug");
        _RegisterToolEx("20_fishsaw");
        _RegisterToolEx("20_fish");
        _RegisterToolEx("20_pab_token");

        _RegisterToolEx("21_potion");
        _RegisterToolEx("21_pipe");
        _RegisterToolEx("21_shard");
        _RegisterToolEx("21_glue");
        _RegisterToolEx("21_projektile_1");
        _RegisterToolEx("21_projektile_2");
        _RegisterToolEx("21_gem");

        _RegisterToolEx("22_leaf");
        _RegisterToolEx("22_sunray", 4);
        _RegisterToolEx("22_handle_saw");
        _RegisterToolEx("22_astro_valve");
        _RegisterToolEx("22_mount");
        
        _RegisterToolEx("23_hammerring");
        _RegisterToolEx("23_astropart", 4);
        _RegisterToolEx("23_gem");

        _RegisterToolEx("24_kettle");
        _RegisterToolEx("24_stoper");

        _RegisterToolEx("25_univer");
        _RegisterToolEx("25_quill");
        _RegisterToolEx("25_map");
        _RegisterToolEx("25_castl");
        _RegisterToolEx("25_oarlock");
        _RegisterToolEx("25_lens");
        _RegisterToolEx("25_ocular");
        _RegisterToolEx("25_gem");


        _RegisterToolEx("26_librarium");
        _RegisterToolEx("26_mainland");
        _RegisterToolEx("26_alchemik");
        _RegisterToolEx("26_king");
        _RegisterToolEx("26_spade");
        _RegisterToolEx("26_gem");
        _RegisterToolEx("26_climbing_glove");

        _RegisterToolEx("27_reed");
        _RegisterToolEx("27_gears");
        _RegisterToolEx("27_mg_set");
        _RegisterToolEx("27_grow_up");

        _RegisterToolEx("28_bark");
        _RegisterToolEx("28_moss");
        _RegisterToolEx("28_som_skull");
        _RegisterToolEx("28_dust_reed");

        _RegisterToolEx("29_spear");
        _RegisterToolEx("29_bear_skull");
        _RegisterToolEx("29_bull_skull");
        _RegisterToolEx("29_gem");

        _RegisterToolEx("30_crusher");
        _RegisterToolEx("30_berries");
        _RegisterToolEx("30_gem");

        _RegisterToolEx("31_cylinder");
        _RegisterToolEx("31_mineral");
        _RegisterToolEx("31_spiral", 2);
        _RegisterToolEx("31_gem");
    
        _RegisterToolEx("32_crusher_handle");
        _RegisterToolEx("32_snails");
        _RegisterToolEx("32_gem");

        _RegisterToolEx("101_potion");
        _RegisterToolEx("102_denture");
        _RegisterToolEx("102_lamp");
        _RegisterToolEx("102_gem");
        _RegisterToolEx("103_nail");
        _RegisterToolEx("103_hammer");
        _RegisterToolEx("103_shaft");
        _RegisterToolEx("103_empty_sphere_bottle");
        _RegisterToolEx("103_ho_list");
        _RegisterToolEx("103_gem");
        _RegisterToolEx("104_steel_sphere");
        _RegisterToolEx("104_chisel");
        _RegisterToolEx("104_gem");
        _RegisterToolEx("105_sheets");
        _RegisterToolEx("105_barrette");
        _RegisterToolEx("105_lever");
        _RegisterToolEx("105_token");
        _RegisterToolEx("105_stylet");
        _RegisterToolEx("105_queen_seal");
        _RegisterToolEx("105_gem");
        _RegisterToolEx("106_flower", 2);
        _RegisterToolEx("106_fuze");
        _RegisterToolEx("106_gem");
        _RegisterToolEx("107_king_seal");
        _RegisterToolEx("107_lever");
        _RegisterToolEx("107_gem");
        _RegisterToolEx("108_whizzbang");
        _RegisterToolEx("108_axe");
        _RegisterToolEx("108_guard_pass");
        _RegisterToolEx("108_bottle_with_water");
        _RegisterToolEx("109_gaff");
        _RegisterToolEx("109_hook");
        _RegisterToolEx("109_gem");

        _RegisterToolsHelp();
    }

    static void _RegisterToolsHelp() {

    }
    
    /// <summary>
    /// Walks the pairs in registration order and returns the texture of the first pair whose
    /// game-state flag is unset. A tool with no entry, or one whose flags are all set, yields an
    /// empty string.
    /// </summary>
    public static string GetHelpTextureName(string toolName) {
        KeyValuePair<string, string>[] textures;
        if(m_toolsHelp.TryGetValue(toolName, out textures)) {
            foreach(KeyValuePair<string, string> pair in textures) {
                if(!GameState.Has(pair.Value)) {
                    return pair.Key;
                }
            }
        }
        return string.Empty;
    }

    public static Texture GetHelpTexture(string toolName) {
        string tn = GetHelpTextureName(toolName);
        // An empty name means no help texture applies, so null is returned instead of looking up a
        // texture.
        if(tn == string.Empty) {
            return null;
        }
        return WebPTexturesCache.GetTextureEx("tools_help/texture/" + tn);
    }

    static Tool _RegisterToolEx(string toolName, int pieces) {
        // The resource folder is the text before the first underscore. "03_wheel" gives
        // tools/03/03_wheel, with the icon at tools/03/03_wheel_icon. A name without an underscore
        // makes IndexOf return -1, and Substring throws.
        string resourcePath = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
        Tool tool = new Tool(toolName, resourcePath + "_icon", resourcePath);
        tool.localizedName = Localization.GetString(toolName, "tools");
        tool.pieces = pieces;
        Tools.RegisterTool(tool);

        return tool;
    }

    static Tool _RegisterToolEx(string toolName) {
        return _RegisterToolEx(toolName, 1);
    }

    static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition) {
        m_toolsHelp.Add(toolName, new KeyValuePair<string, string>[] { textureCondition });
    }

    /// <summary>
    /// Takes the pairs in the order given. That order is the priority GetHelpTextureName checks
    /// them in.
    /// </summary>
    static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions) {
        m_toolsHelp.Add(toolName, textureConditions);
    }
    
    static void _RegisterToolHelp(string toolName, string textureName) {
        _RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
    }
    
    #endregion

    #region Debug console
    /// <summary>
    /// Each console command maps to a handler. The handler receives the split input, whose element
    /// 0 is the command name, and returns the text to print.
    /// </summary>
    private static void _RegisterConsoleCommands() {
        Console.RegisterCommand("loadlevel", LoadLevelCommand);
        Console.RegisterCommand("addtool", AddToolCommand);
        Console.RegisterCommand("resetstates", ResetGameStatesCommand);
        Console.RegisterCommand("setstate", SetGameState);
        Console.RegisterCommand("loggamestates", LogGameStates);
        Console.RegisterCommand("win", WinLevelCommand);
        Console.RegisterCommand("openinventory", OpenInventoryCommand);
        Console.RegisterCommand("gettools", GetTools);
        Console.RegisterCommand("lang", LoadLang);
        Console.RegisterCommand("knowledge", EnableKnowledgeBox);
        Console.RegisterCommand("stones", GetAllStones);
        Console.RegisterCommand("resetsystemstates", ResetSystemStates);
        Console.RegisterCommand("setsystemstate", SetSystemState);
        Console.RegisterCommand("topscreenname", TopScreenName);
        Console.RegisterCommand("settutorialstep", SetTutorialStep);
        Console.RegisterCommand("getholist", GetHoListCommand);
        Console.RegisterCommand("getjournalpages", GetJournalPages);
    }

    /// <summary>
    /// Adds every named asset under journal/chapter_01 through journal/chapter_05 as a journal
    /// page. It then adds every journal/map asset except the one named map.
    /// </summary>
    private static string GetJournalPages(string[] commandInput) {
        for(int chapter = 1; chapter <= 5; ++chapter) {
            UnityEngine.Object[] objs = Resources.LoadAll("journal/chapter_0" + chapter);
            foreach(UnityEngine.Object o in objs) {
                if(o.name != string.Empty) {
                    string pageName = "chapter_0" + chapter + "/" + o.name;
                    Screen.AddPageToJournal(pageName);
                }
            }
        }

        UnityEngine.Object[] maps = Resources.LoadAll("journal/map");
        foreach(UnityEngine.Object m in maps) {
            if(m.name != "map") {
                string mapPageName = "map/" + m.name;
                Screen.AddPageToJournal(mapPageName);
            }
        }

        return "all journal pages enabled";
    }
    
    /// <summary>
    /// settutorialstep 3 sets the step to 3. A missing or non-integer argument returns a message
    /// and leaves the step unchanged.
    /// </summary>
    private static string SetTutorialStep(string[] commandInput) {
        if(commandInput.Length < 2) {
            return "not enough arguments";
        }

        int st = -1;
        if(!int.TryParse(commandInput[1], out st)) {
            return "invalid argument";
        }

        Tutorial2.currentStep = st;
        return "now tutorial step is " + st;
    }


    /// <summary>
    /// The value is tried as a bool, then as a float, and finally stored as text. "true" becomes a
    /// bool, "2.5" a float and "abc" a string. bool.Parse ignores case, so "True" is also a bool.
    /// </summary>
    private static string SetSystemState(string[] commandInput) {
        if(commandInput.Length < 3) {
            return "not enough arguments";
        }

        string stateName = commandInput[1];

        try {
            bool boolState = bool.Parse(commandInput[2]);
            AppState.Set(stateName, boolState);
            return "setting system state " + stateName + " to " + boolState + " as bool";
        } catch(System.Exception) {
        }

        try {
            float floatState = float.Parse(commandInput[2]);
            AppState.Set(stateName, floatState);
            return "setting system state " + stateName + " to " + floatState + " as float";
        } catch(System.Exception) {
        }

        AppState.Set(stateName, commandInput[2]);
        return "setting system state " + stateName + " to " + commandInput[2] + " as string";
    }

    private static string ResetSystemStates(string[] commandInput) {
        AppState.Reset();
        return "resetting system states";
    }

    private static string GetAllStones(string[] commandparams) {
        // Adds only the gems not already held, then reloads the inventory once so the new icons
        // appear.
        foreach(string stoneName in GemsList.List) {
            if(!Tools.Have(stoneName)) {
                Tools.Add(stoneName);
            }
        }

        InventoryPanel.Reload(true);
        return "all registered stones added to inventory";
    }


    /// <summary>
    /// Collects the tool name of every ApplyToolTask the top scene is waiting on and passes them to
    /// AddToolCommand. The first list entry fills the command-name slot that AddToolCommand skips,
    /// so Count &gt; 1 means at least one tool was found.
    /// </summary>
    private static string GetTools(string[] commandInput) {
        List<string> commandList = new List<string>();

        Scene sc = screenStack.Top().GetComponent<Scene>();

        if(sc != null) {
            commandList.Add("addtool ");
            foreach(KeyValuePair<string, List<Task>> pair in sc.activeTasks) {
                foreach(Task task in pair.Value) {
                    ApplyToolTask tk = task as ApplyToolTask;

                    if(tk != null) {
                        commandList.Add(tk.toolName);
                    }
                }
            }

            if(commandList.Count > 1) {
                return AddToolCommand(commandList.ToArray());
            }
        }

        return "no active tools";
    }

    /// <summary>
    /// getholist 15 matches 15_courtyard_stables_ho, sets its note flag and reloads the current
    /// scene. The first key in enumeration order that contains the argument and ends in _ho wins.
    /// </summary>
    private static string GetHoListCommand(string[] commandInput) {
        if(commandInput.Length < 2 || commandInput[1] == string.Empty) {
            return "Arguments are not valid. (Please, enter location id)";
        }

        foreach(string hoLevel in m_hoList.Keys) {
            if(hoLevel.Contains(commandInput[1]) && hoLevel.Substring(hoLevel.Length - 3) == "_ho") {
                GameState.Set(m_hoList[hoLevel]);
                LoadLevel(Scene.CurrentScene.name);
                return hoLevel + " : " + m_hoList[hoLevel];
            }
        }

        return "HO Scene not found";
    }

    private static string ResetGameStatesCommand(string[] commandInput) {
        GameState.Reset();
        return "resetting game states";
    }

    /// <summary>
    /// Same parsing order as SetSystemState, but the value is written to the game state instead of
    /// the app state.
    /// </summary>
    private static string SetGameState(string[] commandInput) {
        if(commandInput.Length < 3) {
            return "not enough arguments";
        }

        string stateName = commandInput[1];

        try {
            bool boolState = bool.Parse(commandInput[2]);
            GameState.Set(stateName, boolState);
            return "setting state " + stateName + " to " + boolState + " as bool";
        } catch(System.Exception) {
        }

        try {
            float floatState = float.Parse(commandInput[2]);
            GameState.Set(stateName, floatState);
            return "setting state " + stateName + " to " + floatState + " as float";
        } catch(System.Exception) {
        }

        GameState.Set(stateName, commandInput[2]);
        return "setting state " + stateName + " to " + commandInput[2] + " as string";
    }

    /// <summary>
    /// Prints each state name and value to the console. It returns an empty string so nothing more
    /// is printed.
    /// </summary>
    private static string LogGameStates(string[] commandInput) {
        foreach(KeyValuePair<string, object> pair in GameState.GetAll()) {
            Console.LOG(pair.Key + " is " + pair.Value);
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Handles every argument after the command name. A tool already in the inventory is completed
    /// by setting its found pieces to its total. A registered tool not yet held is added and
    /// completed. An unknown name is only reported.
    /// </summary>
    private static string AddToolCommand(string[] commandInput) {
        if(commandInput.Length < 2) {
            return "not enough arguments";
        }

        for(int i = 1; i < commandInput.Length; ++i) {
        
            string toolName = commandInput[i];

            Tool tool = Tools.Get(toolName);
            if(tool != null) {
                tool.piecesFound = tool.pieces;
                Console.LOG("tool " + toolName + " already found");
                InventoryPanel.Reload(true);
            } else if(Tools.Registered().ContainsKey(toolName)) {
                tool = Tools.Add(toolName);
                tool.piecesFound = tool.pieces;
                InventoryPanel.Reload(true);
                Console.LOG("adding " + toolName + " to inventory");
            } else {
                Console.LOG("tool " + toolName + " does not exist");
            }
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Level names start with a number before the first underscore. "loadlevel 15" loads the first
    /// listed level with prefix 15. "loadlevel 15 zoom 2" loads the second such level whose name
    /// contains _zoom. "loadlevel 31 ho" loads one whose name ends in _ho. A negative number is
    /// refused.
    /// </summary>
    private static string LoadLevelCommand(string[] commandInput) {
        if(commandInput.Length < 2) {
            return "not enough arguments";
        }

        int levelNumber = 1;
        try {
            levelNumber = int.Parse(commandInput[1]);
        } catch(FormatException) {
            return "first argument should be integer";
        }

        if(levelNumber < 0) {
            return "level num should be positive.";
        }
        int clNum = 0, cl = 0;

        foreach(string levelName in Levels.List().Keys) {
            // A listed level name without a leading number makes this int.Parse throw.
            int sceneNum = int.Parse(levelName.Substring(0, levelName.IndexOf('_')));
            if(sceneNum == levelNumber) {
                if(commandInput.Length > 2) {
                    string level = commandInput[2].ToLower();
                    if(levelName.Contains("_" + level)) {
                        if(level == "zoom") {
                            clNum++;
                            if(commandInput.Length > 3) {
                                try {
                                    cl = int.Parse(commandInput[3]);
                                } catch(FormatException) {
                                    return "sub level index should be integer";
                                }

                                // clNum counts zoom matches in enumeration order. With a sub-index
                                // given, only the match whose count equals that index is loaded.
                                if(clNum != cl) { continue; }
                            }
                        }

                        // For "ho" the name must end in _ho, not merely contain it. 08_cabinet_ho
                        // qualifies, but a name with _ho_ in the middle is skipped.
                        if(level == "ho") {
                            int ind = levelName.LastIndexOf("_ho");
                            if(ind != levelName.Length - 3) { continue; }
                        }

                        // Any object named slingshot is destroyed before the level is loaded.
                        UnityEngine.Object.Destroy(GameObject.Find("slingshot"));
                        LoadLevel(levelName);
                        return "loading level " + levelName;
                    }
                } else {
                    UnityEngine.Object.Destroy(GameObject.Find("slingshot"));
                    LoadLevel(levelName);
                    return "loading level " + levelName;
                }
            }
        }

        return "level not found";
    }
    
    /// <summary>
    /// Only minigame and hidden-object scenes can be won from the console. The top screen is told
    /// it is complete, and other screens get an error message.
    /// </summary>
    private static string WinLevelCommand(string[] commandInput) {
        Screen sc = screenStack.Top();
        if(sc != null) {
            MinigameScene mscene = sc as MinigameScene;
            if(mscene != null) {
                mscene.OnComplete();
                return "trying to win mg "+mscene.name;
            } else {
                HiddenObjectScene hscene = sc as HiddenObjectScene;
                if(hscene != null) {
                    hscene.OnComplete();
                    return "trying to win ho " + hscene.name;
                } else {
                    return "Win command error: screen is neither minigame or hidden object scene";
                }
            }
        }

        return "Win command error: no screen in screen stack";
    }

    private static string OpenInventoryCommand(string[] commandInput) {
        InventoryPanel.DoOpen();
        return "opening inventory manually";
    }

    /// <summary>
    /// Any failure from Localization.Init, including a missing argument, is caught and reported as
    /// a failed load.
    /// </summary>
    private static string LoadLang(string[] commandInput) {
        try {
            Localization.Init("text/" + commandInput[1]);
            return "Lang package" + "text/" + commandInput[1] + "has been loaded";
        } catch {
            return "Language package doesn'n been loaded";
        }
    }

    /// <summary>
    /// Accepts exactly "1" or "0". Anything else, or no argument, changes nothing.
    /// </summary>
    private static string EnableKnowledgeBox(string[] commandInput) {
        try {
            if(commandInput.Length > 1) {
                if(commandInput[1] == "1") {
                    IngamePanel.KnowledgeBoxFound = true;
                    return "Knowledge box enabled";
                } else if(commandInput[1] == "0") {
                    IngamePanel.KnowledgeBoxFound = false;
                    return "Knowledge box disabled";
                } else {
                    return "Incorrect parameter";
                }
            } else {
                return "Parameter missed";
            }
                
        } catch {
            return "Error";
        }
    }

    private static string TopScreenName(string[] commandInput) {
        Screen sc = screenStack.Top();
        if(sc != null) {
            return screenStack.Top().name;
        }
        
        return "empty screen stack";
    }

    #endregion

    #region Platform handling

    private void OnFocusLost() {
        // The global debug timer stops on every focus loss. Outside the editor, only the first
        // loss opens the pause screen.
        DebugInformer.s_globalTimerEnabled = false;
        if(!Application.isEditor && m_haveFocus) {
            LoadScreen("pause_screen");
            m_haveFocus = false;
        }
    }


    private void OnFocusGain() {
        // Regaining focus pops the pause screen if one is open. m_haveFocus keeps this from
        // running without a matching loss.
        DebugInformer.s_globalTimerEnabled = true;
        if(!Application.isEditor && !m_haveFocus) {
            m_haveFocus = true;
            if(PauseScreen.instance != null) {
                s_screenStack.Pop(PauseScreen.instance);
            }
        }
    }

    private void applicationDidBecomeActive() {
        // Shows the in-game menu and drops any held tool when the app becomes active. This is
        // skipped when the top screen is one of the listed names, the main menu is anywhere in the
        // stack, or an extras panel object exists. With no screen stack nothing happens.
        bool shouldMinimize = !(App.s_screenStack == null);
        if(App.s_screenStack != null && App.s_screenStack.Top() != null) {
            string topScreenName = App.s_screenStack.Top().name;
            if(topScreenName == "diary_screen" || topScreenName == "upsell_screen" || topScreenName == "credits" || topScreenName == "loading" ||  topScreenName == "g5_logo" || (topScreenName == "shaman_logo") || topScreenName == "achievements_screen") {
                shouldMinimize = false;
            }

            if(App.s_screenStack.ScreenIsInStack("main_menu") || GameObject.Find("extras_panel") != null){
                shouldMinimize = false;
            }
        }
        if(shouldMinimize ) {
            IngameMenuScreen.DoShow();

            if(GenericPanel<InventoryPanel>.instance != null) {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            }
        }
    }

    static void OnFullscreenChangeForbidden() {
        // Shows only one warning dialog at a time. The current cursor override is saved, the
        // default cursor is forced while the dialog is up, and the close callback restores the
        // saved override and allows the next warning.
        if(!s_fullscreenForbiddenShown) {
            s_fullscreenForbiddenShown = true;
            Cursor.Type? c = overridenCursor;
            OverrideCursor(Cursor.Type.Default);
            MessageDialog.DoShow("message_dialog", Localization.GetString("CANNOT_SWITCH_WINDOWED", "common"),
                (MessageDialog dlg) => {
                    s_fullscreenForbiddenShown = false;
                    OverrideCursor(c);
                }, 7.0f);
        }
    }

    public static void ShowFullscreenChangeForbidden() {
        OnFullscreenChangeForbidden();
    }

    static void OnForcingFullscreen() {
        // Same one-at-a-time dialog and cursor handling as the windowed warning above, with the
        // forcing-fullscreen message.
        if(!s_fullscreenForbiddenShown) {
            s_fullscreenForbiddenShown = true;
            Cursor.Type? c = overridenCursor;
            OverrideCursor(Cursor.Type.Default);
            MessageDialog.DoShow("message_dialog", Localization.GetString("FORCING_FULLSCREEN", "common"),
                (MessageDialog dlg) => {
                    s_fullscreenForbiddenShown = false;
                    OverrideCursor(c);
                }, 7.0f);
        }
    }

    public static bool ZoomGestur(out float factor, out float delta) {
        // Forwards to Input.ZoomGestur. On detection it sets s_pinchedNow, so _UpdateMouse ignores
        // pointer events until all touches end.
        bool gestureDetected = Input.ZoomGestur(out factor, out delta);
        if(gestureDetected) {
            s_pinchedNow = true;
        }
        
        return gestureDetected;
    }

    /// <summary>
    /// Fits a window to 80 percent of the monitor along the limiting side, keeps the target aspect,
    /// and caps it at the target resolution. A 1280x720 target on a 1920x1080 monitor gives
    /// 1536x864, which exceeds the target both ways and becomes 1280x720. On a 1366x768 monitor the
    /// height limits, giving 1091x614.
    /// </summary>
    public static Point GetWindowSize() {
        Point retSize;
        retSize = new Point();

        Point Res = s_screenResolution;

        // A non-wide layout keeps the height but cuts the width to three quarters, so 1280x720
        // becomes 960x720, a 4:3 target.
        if(!widescreen) {
            Res.x = (int)(Res.x * 0.75f);
        }

        Point currentRes = new Point(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height);
        float maxResAspect = (float)Res.x / (float)Res.y;
        float currentResAspect = (float)currentRes.x / (float)currentRes.y;

        // Comparing aspects finds the limiting side. A monitor relatively narrower than the target
        // limits the width. Otherwise the height limits, which includes equal aspects.
        if(maxResAspect > currentResAspect) {
            retSize.x = (int)(currentRes.x * WINDOW_MODE_SCALE);
            retSize.y = (int)(retSize.x / maxResAspect);
        } else {
            retSize.y = (int)(currentRes.y * WINDOW_MODE_SCALE);
            retSize.x = (int)(retSize.y * maxResAspect);
        }

        // The cap applies only when both sides exceed the target. A window larger on just one side
        // is kept as computed.
        if(retSize.x > Res.x && retSize.y > Res.y) {
            retSize = Res;
        }

        return retSize;
    }

    /// <summary>
    /// Reads the build-folder ini once and caches the result. Cheats are on only when the
    /// CommandLineInit value parses as an integer equal to the fixed constant. A missing file
    /// leaves them off, and a value that fails to parse turns them off.
    /// </summary>
    static bool SolvelixCheatsEnable() {
        if(s_cheatsFileRead) {
            return s_cheatsEnabled;
        }

        string dir = App.BuildFolderPath;
        dir = Path.Combine(dir, App.SOLVELIX_INI_FILE_NAME);
        if(File.Exists(dir)) {
            StringTable file = new StringTable();
            file.Load(dir);
            try {
                s_cheatsEnabled = int.Parse(file.GetString("CommandLineInit")) == 1953658213;
            } catch {
                s_cheatsEnabled = false;
            }
       }

        s_cheatsFileRead = true;
        return s_cheatsEnabled;
    }

    /// <summary>
    /// Also read once and cached. The trial stays enabled unless the GameVersion value equals the
    /// fixed string. With no file it keeps its default of true.
    /// </summary>
    static bool SolvelixTrialScreenEnable() {
        if(s_trialFileRead) {
            return s_trialEnabled;
        }
        string dir = App.BuildFolderPath;
        dir = Path.Combine(dir, App.SOLVELIX_INI_FILE_NAME);
        if(File.Exists(dir)) {
            StringTable file = new StringTable();
            file.Load(dir);
            s_trialEnabled = (file.GetString("GameVersion") != "747269616c");
        }

        s_trialFileRead = true;
        return s_trialEnabled;
    }

#endregion

    private void OnApplicationQuitEx() {
        // Runs after Close on quit. For demo or survey builds of one publisher, a link read from
        // demo_link.txt beside the data folder is opened, and any error is ignored. The screen
        // mode is then saved for the next start.
        var topScreen = screenStack.Top();
        if(topScreen != null && topScreen.name != "solvelix_trial_screen") {
            if(ShowSolvelixTrialScreenIfNeeded()) {
                m_allowQuit = false;
                AddTimer(m_showTrialScreenTimeout, t => m_allowQuit = true);
            }
        }

        if(PUBLISHER == App.Publisher.SOLVELIX) {
            if(SURVEY || DEMO) {
				if(s_needToOpedSolvelixDemoLink) {
					try {
						string configPath = Application.dataPath + "/../demo_link.txt";
	                    if(File.Exists(configPath)) {
	                        StreamReader r = new StreamReader(configPath);
	                        string url = r.ReadToEnd();
	                        r.Close();
	                        Application.OpenURL(url);
	                    }
	               } catch(Exception) { }
                }
            }
        }

        // This is the value DefaultIsFullscreen and DoUpdateEx read back on the next run.
        AppState.Set(App.AS_WAS_FS_ON_QUIT, UnityEngine.Screen.fullScreen);
    }

    static void ShowLoadingAnimationRules(ref bool showAnimation){
        showAnimation = true;
    }

    static void ShowLoadLevelAsync(ref bool loadAsync){
        loadAsync = false;
    }

    static bool ShowSolvelixTrialScreenIfNeeded() {
        return false;
    }

    static void DefaultIsFullscreen(ref bool fullscreen) {
        // With no saved value the default is isHD, which is false.
        fullscreen = (bool)AppState.Get(AS_WAS_FS_ON_QUIT, isHD);
    }

    /// <summary>
    /// Enforces the screen mode every frame. Until the player toggles the mode, the saved quit-time
    /// flag is reapplied, defaulting to fullscreen here. With a profile, a windowed game is kept at
    /// the GetWindowSize size and a fullscreen one at the monitor's resolution. Without a profile,
    /// a window of the wrong size is resized at most once per half second.
    /// </summary>
    private void DoUpdateEx(float timeDelta) {

        // Logs an error on every frame in which the in-game panel exists but is disabled.
        if(IngamePanel.instance != null && !IngamePanel.instance.enabled) {
            LOG.LogError("Ingame panel was disabled. Try to use Hint or Skip");
        }

        if(!ScreenOptionsIsDirty) {
            UnityEngine.Screen.fullScreen = (bool)AppState.Get(AS_WAS_FS_ON_QUIT, true);
        }

        if(Profiles.current != null) {
            if(!Profiles.current.options.fullScreen) {
                Point currentWindowSize = new Point(UnityEngine.Screen.width, UnityEngine.Screen.height);
                // Any drift of the window from the computed size, such as a user drag, is undone
                // on the next frame.
                if(currentWindowSize != GetWindowSize()) {
                    UnityEngine.Screen.SetResolution(GetWindowSize().x, GetWindowSize().y, false);
                }
            } else {
                Point currentSize = new Point(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height);
                Point screenResolution = new Point(UnityEngine.Screen.width, UnityEngine.Screen.height);

                // In fullscreen, the render size is snapped back to the monitor's current
                // resolution whenever they differ.
                if(currentSize != screenResolution) {
                    UnityEngine.Screen.SetResolution(currentSize.x, currentSize.y, true);
                }
            }

        } else {

            // The flag is cleared before SetResolution and restored by a 0.5 second timer, so a
            // resize that takes a few frames to show is not repeated every frame.
            if(s_screenModeCanBeSwitched) {
                Point windowSize = new Point(UnityEngine.Screen.width, UnityEngine.Screen.height);
                if(!UnityEngine.Screen.fullScreen && windowSize != GetWindowSize()) {
                    s_screenModeCanBeSwitched = false;
                    AddTimer(0.5f, (Timer t) => {
                        s_screenModeCanBeSwitched = true;
                    });
                    UnityEngine.Screen.SetResolution(GetWindowSize().x, GetWindowSize().y, false);
                }
            }
        }
    }

    /// <summary>
    /// Quit gating used while a trial screen is shown on quit. m_allowQuit is cleared, and a timer
    /// of this many seconds sets it back.
    /// </summary>
    private float m_showTrialScreenTimeout = 2.0f;
    private bool m_allowQuit = true;

    #region Mouse

    /// <summary>
    /// Converts the pointer to design pixels and, when the view is narrower than the design width,
    /// into the centered view. With a 1440 view on the 1920 design width, x becomes x * 1440 / 1920
    /// + 240, so 0 maps to 240 and 1920 maps to 1680.
    /// </summary>
    public static Vector3 mousePosition {
        get {
            Vector3 mp = Input.mousePosition;
            mp.Scale(s_mouseScale);

            if(screenSize != UI.viewSize) {
                mp.x = mp.x * UI.viewSize.x / ScreenWidth + (ScreenWidth - UI.viewSize.x) / 2f;
            }

            return mp;
        }
    }


    public static Vector2 mousePosition2D {
        get {
            // The implicit conversion to Vector2 drops z.
            return mousePosition;
        }
    }

    #region Singleton
    public static App instance {
        get {
            return s_instance;
        }
    }
    #endregion
    
    #region Changing levels

    public static void LoadLevel(string levelID) {
        // Takes the animation and async choices from the rule methods, which give animation on and
        // async off, then loads through the full overload.
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);
        bool loadAsync = false;
        ShowLoadLevelAsync(ref loadAsync);
        LoadLevel(levelID, loadAsync, showAnimation);
    }

    /// <summary>
    /// Frees unused audio and assets, then forces a garbage collection. Every full level change
    /// runs this.
    /// </summary>
    public static void UnloadUnusedData() {
        AudioSystem.UnloadUnusedData();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// A level change replaces the current screens. The loading animation is shown, the screen
    /// stack is cleared, unused data is freed and input targeting is reset before the scene is
    /// added.
    /// </summary>
    public static void LoadLevel(string levelID, bool async, bool showAnimation) {
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        screenStack.Clear();
        
        UnloadUnusedData();
        SetTargetResponder(null);
        if(async) {
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        } else {
            Application.LoadLevelAdditive(GetLevelName(levelID));
        }
    }
    
    public static void LoadLevelWithoutAnim(string levelID) {
        LoadLevel(levelID, false, false);
    }

    public static void LoadLevel(string levelID, float delay) {
        // The load runs later through a timer on the instance, so the instance must exist when
        // this is called.
        s_instance.AddTimer(delay, (Timer timer) => {
            LoadLevel(levelID);
        });
    }

    public static void LoadLevelAsync(string levelID) {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        App.LoadLevel(levelID, true, showAnimation);
    }

    public static void MobileLoadLevel(string levelID) {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        screenStack.Clear();
        Resources.UnloadUnusedAssets();
        SetTargetResponder(null);
        LoadLevel(levelID, showAnimation, showAnimation);
    }
	
    public static void LoadScreen(string levelID) {
        LoadScreenStandalone(levelID);
    }

    /// <summary>
    /// Unlike a level load, a screen is added on top. The current top screen is frozen and stays in
    /// the stack.
    /// </summary>
    static void LoadScreenStandalone(string levelID) {
        Screen scr = screenStack.Top();
        if(scr != null) {
            scr.Freeze();
        }

        Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    public static void LoadScreen(string levelID, float delay) {
        s_instance.AddTimer(delay, (Timer timer) => {
            LoadScreen(levelID);
        });
    }

    public static void LoadScreenAsync(string levelID) {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);
        LoadScreen(levelID, true, showAnimation);
    }

    public static void LoadScreen(string levelID, bool async, bool showAnimation) {
        // Same freeze-and-add as LoadScreenStandalone, with the loading animation flagged as a
        // screen load rather than a level load.
        LoadingAnimation.ShowLoadingAnim(false, showAnimation);

        Screen scr = screenStack.Top();
        if(scr != null) {
            scr.Freeze();
        }
        if(async) {
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        } else {
            Application.LoadLevelAdditive(GetLevelName(levelID));
        }
    }

    #endregion

    /// <summary>
    /// Comparison for List.Sort that orders hits by ascending z of the hit object. Picking rays
    /// start at z -10000 and travel forward, so the hit with the smallest z comes first.
    /// </summary>
    public static int HitCloser(RaycastHit r1, RaycastHit r2) {
        if(r1.transform.position.z == r2.transform.position.z) {
            return 0;
        } else if(r1.transform.position.z > r2.transform.position.z) {
            return 1;
        } else {
            return -1;
        }
    }

    #region Raycast tests
    /// <summary>
    /// Casts a ray from the pointer, shifted by seek, starting at z -10000 and travelling forward
    /// 10000 units. Only collider parts with z at or below 0 can be hit. A null collider gives
    /// false.
    /// </summary>
    public static bool HitTestItemWithSeek(Collider collider, Vector2 seek) {
        if(collider == null) {
            return false;
        }
        Vector3 pos = mousePosition;
        pos.z = -10000;
        RaycastHit hit;
        return collider.Raycast(new Ray(pos + new Vector3(seek.x, seek.y, 0.0f), new Vector3(0, 0, 1.0f)), out hit, 10000.0f);
    }

    public static bool HitTestItemWithSeek(Collider collider) {
        // Uses the inventory icon offset, so the test follows the dragged icon rather than the
        // pointer tip.
        return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
    }

    public static bool HitTestItem(Collider collider) {
        return HitTestItemWithSeek(collider, Vector2.zero);
    }
    #endregion

    #region Mouse tracking
    static void _UpdateMouse() {
        // Runs every frame: the scale is refreshed first. Unless a tracking coroutine owns the
        // mouse, it then handles the pointer leaving the view, finds the responder under it, sends
        // leave, enter and move events, then button and pinch-zoom events, and finally places the
        // cursor.
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1.0f);

        Vector3 mp = mousePosition;
        // The tracking coroutines place the cursor and call their own callbacks, so no hover or
        // click events are sent meanwhile.
        if(s_trackingMouse) {
            return;
        }

        Vector2 mp2D = new Vector2(mp.x, mp.y);
        mp.z = -10000.0f;

        // The pointer counts as outside only along an axis where the view fits within the design
        // size. In that case the hovered responder gets MouseLeft, the custom cursor is hidden and
        // the system cursor is shown.
        if((UI.viewSize.x <= ScreenWidth && (mp.x < 0.0f || mp.x > ScreenWidth)) || (UI.viewSize.y <= ScreenHeight && (mp.y < 0.0f || mp.y > ScreenHeight))) {
            if(s_objUnderMouse) {
                s_objUnderMouse.MouseLeft(mp2D);
                s_objUnderMouse = null;
            }
            if(s_currentCursor != null) {
                s_currentCursor.Hide();
            }
            UnityEngine.Screen.showCursor = true;
            return;
        }

        MouseResponder objUnderCursor = _GetObjUnderMouse();
        if(objUnderCursor == null) {
            // Empty space under the pointer belongs to the top screen, so the screen still
            // receives hover and clicks.
            objUnderCursor = screenStack.Top();
        }

        if(!s_pinchedNow) {
            if(s_objUnderMouse != objUnderCursor) {
                if(s_objUnderMouse) {
                    s_objUnderMouse.MouseLeft(mp2D);
                }
                if(objUnderCursor) {
                    // A responder excluded by the target list gets no MouseEntered. The default
                    // cursor is pushed instead, unless it is already shown.
                    if(s_targetResponders == null || s_targetResponders.Contains(objUnderCursor)) {
                        objUnderCursor.MouseEntered(mp2D);
                    } else {
                        if(currentCursor != Cursor.Type.Default) {
                            PushCursor(Cursor.Type.Default);
                        }
                    }
                }
                s_objUnderMouse = objUnderCursor;
            } else if(s_objUnderMouse && s_mousePosition != mp2D) {
                if(s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse)) {
                    s_objUnderMouse.MouseMoved(mp2D);
                }
            }
        }

        s_mousePosition = mp2D;

        if(s_objUnderMouse) {
            if(s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse)) {
                if(!s_pinchedNow) {
                    
                    if(Input.GetMouseButtonDown(0)) {
                        s_objUnderMouse.LeftMouseDown(s_mousePosition);
                    }
                    if(Input.GetMouseButtonUp(0)) {
                        // The flag is cleared before LeftMouseUp, so the responder's handler can
                        // set it to keep the held tool. If it stays clear, the active tool is
                        // dropped back, once wrongToolApplyingByClick has agreed for a tool taken
                        // by click and wrongToolApplying has been told.
                        Scene.m_dontDropTool = false;
                        s_objUnderMouse.LeftMouseUp(s_mousePosition);

                        if(!Scene.m_dontDropTool && GenericPanel<InventoryPanel>.instance != null) {
                            bool toDrop = true;
                            bool tbc = GenericPanel<InventoryPanel>.instance.toolTakedByClick;
                            if(tbc && wrongToolApplyingByClick != null) {
                                toDrop = wrongToolApplyingByClick(s_objUnderMouse);
                            }

                            if(toDrop) {
                                if(wrongToolApplying != null) {
                                    wrongToolApplying(s_objUnderMouse);
                                }

                                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                            }
                        }
                    }

                    if(Input.GetMouseButtonDown(1)) {
                        s_objUnderMouse.RightMouseDown(s_mousePosition);
                    }
                    if(Input.GetMouseButtonUp(1)) {
                        s_objUnderMouse.RightMouseUp(s_mousePosition);
                    }
                }

                bool toolActive = GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null;

                // Zoom starts on the Began phase of either of two touches, and only when no tool
                // is held. Later factors go only to the object zoom started on, and only while it
                // is still hovered.
                if(UnityEngine.Input.touchCount == 2) {
                    if(UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began) {
                        if(!toolActive) {
                            s_objUnderMouse.BegamZoom();
                            s_zoomedObj = s_objUnderMouse;
                        }
                    }
                }

                if(!toolActive && s_zoomedObj == s_objUnderMouse) {
                    float factor;
                    if(Input.ZoomGestur(out factor)) {
                        s_objUnderMouse.Zoom(factor);
                    }
                }
            }
        }
        
        // Pinch suppression ends once no touches remain.
        if(UnityEngine.Input.touchCount == 0) {
            s_pinchedNow = false;
        }
        _ShowCurrentCursor();
        // The system cursor shows when chosen explicitly, or when the current type has no sprite
        // and is not None.
        UnityEngine.Screen.showCursor = (s_useSystemCursor || (s_currentCursor == null && s_currentCursorType != Cursor.Type.None));

    }
    
    /// <summary>
    /// Predicate for RemoveAll. It drops hits with no MouseResponder, hits on responders marked
    /// ignoreMouse, and hits whose responder's own HitTest rejects the hit point.
    /// </summary>
    private static bool hitRemove(RaycastHit hit) {
        MouseResponder responder = hit.collider.GetComponent<MouseResponder>();
        return responder == null || responder.ignoreMouse || !responder.HitTest(hit);
    }
    
    private static MouseResponder _GetObjUnderMouse() {
        Vector3 pos = mousePosition;
        pos.z = -10000.0f;
        // Casts through every collider on the layers in the fixed mask, with no distance limit.
        List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(pos, Vector3.forward, Mathf.Infinity, 268402687));
        // Hits are filtered before sorting, so the first entry is the nearest responder that
        // accepts the hit, or the list is empty and null is returned.
        hits.RemoveAll(hitRemove);
        hits.Sort(HitCloser);

        MouseResponder ret = null;
        if(hits.Count > 0) {
            ret = hits[0].collider.GetComponent<MouseResponder>();
        }
        
        // With cheats on, the filtered and sorted hits are also handed to the debug informer.
        if(CHEATS_ENABLED && s_debugInformer != null) {
            s_debugInformer.rayHits = hits.ToArray();
        }
        
        return ret;
    }
    
    private static void _ShowCurrentCursor() {
        if(s_currentCursor) { 
            // Moves the sprite to the pointer at z -9999. The sprite is hidden while the system
            // cursor is in use.
            s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999);
            s_currentCursor.visible = !s_useSystemCursor;

        }
    }

    /// <summary>
    /// Starts a coroutine that calls onTrackUpdate with the pointer every frame until the left
    /// button is released, then calls onTrackFinish. The call is ignored while another track or
    /// drag is running.
    /// </summary>
    public static void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null) {
        if(s_trackingMouse) {
            return;
        }

        s_trackingMouse = true;
        s_onMouseTrackUpdate = onTrackUpdate;
        s_onMouseTrackFinalize = onTrackFinish;

        s_instance.StartCoroutine(s_instance.DoTrackMouse());
    }

    IEnumerator DoTrackMouse() {
        // GetMouseButtonUp is true only on the release frame, so the loop ends on that frame. The
        // finish callback runs before s_trackingMouse is cleared.
        while(!Input.GetMouseButtonUp(0)) {
            _ShowCurrentCursor();
            ContinueMouseTracking();
            yield return null;
        }
        _ShowCurrentCursor();
        FinishMouseTracking();
        yield return null;
    }

    
    /// <summary>
    /// Begins a drag of item. onDragFinish gets the drop position and returns false to send the
    /// item back. onDragAbort runs after a right-click cancel. The call is ignored while another
    /// track or drag is running.
    /// </summary>
    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, Transform sceneTransform, bool ignorePointAndTap = false) {
        if(s_trackingMouse) {
            return;
        }

        s_trackingMouse = true;
        s_onDragFinish = onDragFinish;
        s_onDragAbort = onDragAbort;
        s_draggedItem = item;

        s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
    }

    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, bool ignorePointAndTap = false) {
        DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
    }

    /// <summary>
    /// Runs in two phases. While the left button is held, the item follows the corrected pointer,
    /// and a right press aborts. If the release comes within 5 units of the press point, the drag
    /// counts as a tap: unless ignorePointAndTap is set, the item keeps following until the next
    /// left press drops it or a right press aborts.
    /// </summary>
    IEnumerator DoDragItem(Transform sceneTransform, bool ignorePointAndTap = false) {
        bool waitingForNextClick = false;
        Vector2 initialMousePos = mousePosition;
        // The start position and depth are saved so an abort or a refused drop can restore them.
        Vector2 initialItemPos = s_draggedItem.pos;
        float originalZ = s_draggedItem.z;

        // The Hand cursor overrides the stack for the whole drag and is released at the end.
        OverrideCursor(Cursor.Type.Hand);

        bool aborted = false;

        while(!Input.GetMouseButtonUp(0)) {
            
            _ShowCurrentCursor();
            s_draggedItem.globalPos = CorrectDragPos(mousePosition);
            // z -450 makes the item sort ahead of higher-z objects in picking order while it is
            // carried.
            s_draggedItem.z = -450.0f;
            if(Input.GetMouseButtonDown(1)) {
                aborted = true;
                break;
            }
            yield return null;
        }

        if(!ignorePointAndTap && !waitingForNextClick && !aborted) {
            Vector2 currentMousePos = mousePosition;
            // A release 3 units from the start waits for a second click. A release 40 units away
            // finishes at once.
            if(Vector2.Distance(initialMousePos, currentMousePos) < 5.0f) {
                waitingForNextClick = true;
                for(; ; ) {
                    if(Input.GetMouseButtonDown(0)) {
                        s_draggedItem.globalPos = CorrectDragPos(mousePosition);
                        break;
                    }
                    _ShowCurrentCursor();
                    s_draggedItem.globalPos = CorrectDragPos(mousePosition);
                    if(Input.GetMouseButtonDown(1)) {
                        aborted = true;
                        break;
                    }
                    yield return null;
                }
            }
        }

        // An abort restores the saved position and then calls onDragAbort with the pointer.
        if(aborted) {
            s_draggedItem.pos = initialItemPos;
            if(s_onDragAbort != null) {
                s_onDragAbort(mousePosition);
            }
        } else if(s_onDragFinish != null && !s_onDragFinish(mousePosition)) {
            s_draggedItem.pos = initialItemPos;
        }

        // Cleanup runs on every outcome. The depth, the drag state, the drag-position filter, the
        // tracking flag and the Hand cursor override are all reset.
        s_draggedItem.z = originalZ;
        s_draggedItem = null;
        s_onDragFinish = null;
        s_correctDragPos = null;
        s_trackingMouse = false;
        OverrideCursor(null);
        yield return null;
    }

    public static Func<Vector2, Vector2> correctDragPos{
        get {
            return s_correctDragPos;
        }
        set {
            s_correctDragPos = value;
        }
    }

    /// <summary>
    /// Returns the position unchanged when no filter is set.
    /// </summary>
    static Vector2 CorrectDragPos(Vector2 v) {
        if(correctDragPos != null) {
            v = correctDragPos(v);
        }

        return v;
    }

    static void ContinueMouseTracking() {
        if(s_onMouseTrackUpdate != null) {
            s_onMouseTrackUpdate(mousePosition);
        }
    }

    /// <summary>
    /// The finish callback sees the final pointer position. The tracking flag is cleared only after
    /// it returns.
    /// </summary>
    static void FinishMouseTracking() {
        if(s_onMouseTrackFinalize != null) {
            s_onMouseTrackFinalize(mousePosition);
        }

        s_trackingMouse = false;
    }

    #region Accessors
    public static MouseResponder objectUnderMouse {
        get {
            // During tracking the cached hover is not updated, so a fresh ray cast is done
            // instead.
            return s_trackingMouse ? _GetObjUnderMouse() : s_objUnderMouse;
        }
    }
    
    public static bool trackingMouse {
        get {
            return s_trackingMouse;
        }
    }
    #endregion
    #endregion

    #region Keyboard

    static void _UpdateKeyboard() {
        // F11 saves a numbered screenshot into the user's Pictures folder. If files ending
        // _screenshot1.png and _screenshot4.png exist, the new one ends _screenshot5.png, and with
        // none it ends _screenshot1.png. A matching file whose text between _screenshot and .png
        // is not a whole number makes int.Parse throw.
        if(Input.GetKeyDown(KeyCode.F11)) {
            string dirName = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            DirectoryInfo dirInfo = new DirectoryInfo(dirName);
            FileInfo[] fileInfo = dirInfo.GetFiles(App.PRODUCT_CODENAME + "_screenshot*.png");

            int maxNum = 0;
            int curNum = 0;
            int indx;
            foreach(FileInfo f in fileInfo) {
                indx = f.Name.IndexOf("_screenshot") + "_screenshot".Length;
                curNum = int.Parse(f.Name.Substring(indx, f.Name.IndexOf(".png") - indx));
                if(curNum > maxNum) {
                    maxNum = curNum;
                }
            }
            Application.CaptureScreenshot(dirName + "/" + App.PRODUCT_CODENAME + "_screenshot" + (maxNum + 1) + ".png");
        }
    }

    #endregion

    #region GUI

    public static void Render() {
    }
    #endregion
    
    #region Cusros
    private static void _InitCursors() {
        // Starts a fresh cursor stack with Default at the bottom. s_cursors is created empty only
        // if PrepareCursors has not already filled it.
        s_cursorStack = new Stack<Cursor.Type>();
        if(s_cursors == null) {
            s_cursors = new Dictionary<Cursor.Type, GameObject>();
        }

        PushCursor(Cursor.Type.Default);
    }

    public static void PushCursor(Cursor.Type cursor) {
        // The pushed type is shown at once, unless an override is active.
        s_cursorStack.Push(cursor);
        _SetCursor(cursor);
    }

    public static void PopCursor() {
        // Popping the last entry leaves the shown cursor unchanged, since there is nothing to
        // peek.
        if(s_cursorStack.Count > 0) {
            s_cursorStack.Pop();
        }

        if(s_cursorStack.Count > 0) {
            _SetCursor(s_cursorStack.Peek());
        }
    }
    
    public static Cursor.Type? currentCursor {
        get {
            return s_currentCursorType;
        }
    }

    [DllImport("user32.dll")]
    private static extern System.IntPtr SetCursor(System.IntPtr cursor);

    [DllImport("U3DWindowEventsControl.dll")]
    private static extern void win32_proc_set_cursor(System.IntPtr cursor);
    [DllImport("U3DWindowEventsControl.dll")]
    private static extern System.IntPtr win32_proc_get_cursor();
    [DllImport("U3DWindowEventsControl.dll")]
    private static extern System.IntPtr win32_proc_get_default_cursor();

    [DllImport("user32.dll")]
    private static extern System.IntPtr GetCursor();

    static System.IntPtr s_defaultSystemCursor = System.IntPtr.Zero;
    
    /// <summary>
    /// Shows the override if one is set, otherwise the requested type. Nothing happens if that type
    /// is already shown. A type with no sprite object leaves s_currentCursor null, and _UpdateMouse
    /// then shows the system cursor unless the type is None.
    /// </summary>
    private static void _SetCursor(Cursor.Type cursor) {
        Cursor.Type actualCursor = s_cursorOverride == null ? cursor : s_cursorOverride.Value;
        if(s_currentCursorType != actualCursor) {
            if(s_currentCursor != null) {
                s_currentCursor.Hide();
            }
            if(s_cursors.ContainsKey(actualCursor)) {
                GameObject curCursor = s_cursors[actualCursor];
                s_currentCursor = curCursor.GetComponent<Cursor>();
                s_currentCursor.visible = !s_useSystemCursor;
            } else {
                s_currentCursor = null;
            }
            s_currentCursorType = actualCursor;
            if(s_currentCursor) { 
                // The new sprite is placed at the pointer right away, so it does not appear for a
                // frame at its old position.
                s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999);
            }
        }
    }

    public static Cursor CurrentCursor { get { return s_currentCursor; } }

    public static Cursor.Type? overridenCursor { get { return s_cursorOverride; } }

    /// <summary>
    /// Setting the same value again does nothing. Clearing the override returns to the type on top
    /// of the stack, or leaves the cursor as it is if the stack is empty.
    /// </summary>
    public static void OverrideCursor(Cursor.Type? cursorOverride) {
        if(s_cursorOverride != cursorOverride) {
            s_cursorOverride = cursorOverride;

            if(s_cursorOverride.HasValue) {
                _SetCursor(s_cursorOverride.Value);
            } else if(s_cursorStack.Count > 0) {
                _SetCursor(s_cursorStack.Peek());
            }
        }
    }
    #endregion
    
    #region Screen stack

    public static ScreenStack screenStack {
        get {
            // Created on first use as a fallback, though the static constructor normally creates
            // it first.
            if(s_screenStack == null) {
                s_screenStack = new ScreenStack();
            }
            return s_screenStack;
        }
    }
    
    public static void SetTargetResponder(MouseResponder responder) {
        // Null lifts the restriction. Otherwise only this one responder receives mouse events.
        if(responder == null) {
            s_targetResponders = null;
        } else {
            List<MouseResponder> responders = new List<MouseResponder>();
            responders.Add(responder);
            s_targetResponders = responders;
        }
    }
    
    public static void SetTargetResponders(List<MouseResponder> responders) {
        // The list is kept by reference, so later changes to it by the caller take effect
        // immediately.
        s_targetResponders = responders;
    }
    #endregion

    void OnApplicationPause(bool pause) {
    }

    void OnApplicationFocus(bool focus) {
        // Losing focus mutes audio, runs the pause logic, and freezes the App and every
        // MonoBehaviourEx that GetObjects returns. Regaining focus reverses each step.
        if(!focus) {
            AudioSystem.Mute();
            OnFocusLost();
			Freeze();
			List<MonoBehaviourEx> behaviourEx = this.GetObjects<MonoBehaviourEx>(true);
			foreach(MonoBehaviourEx b in behaviourEx) {
				b.Freeze();
			}
        } else {
            UpdateAutorotationState();
            AudioSystem.UnMute();
            OnFocusGain();
			UnFreeze();
			List<MonoBehaviourEx> behaviourEx = this.GetObjects<MonoBehaviourEx>(true);
			foreach(MonoBehaviourEx b in behaviourEx) {
				b.UnFreeze();
			}
        }
    }

	#endregion

    #region Static variables
    public static List<MouseResponder> targetResponders {
        get {
            return s_targetResponders;
        }
    }

    public static Dictionary<Cursor.Type, GameObject> cursors {
        get {
            return s_cursors;
        }
    }

    public static bool useSystemCursor {
        get {
            return s_useSystemCursor;
        }
        set {
            s_useSystemCursor = value;
        }
    }

    public static bool widescreen {
        get {
            return s_wideScreen;
        }
        set {
            s_wideScreen = value;
        }
    }
    #endregion

    void OnApplicationQuit() {
        // Survey and demo builds open a survey link first. Close then saves the profile before
        // OnApplicationQuitEx saves the screen mode.
        if(App.SURVEY || App.DEMO) {
            OpenSurveyURL();
        }

        Close();
        OnApplicationQuitEx();
    }

    /// <summary>
    /// Opens the link read from survey_link.txt beside the data folder. A missing file or any error
    /// leaves nothing opened.
    /// </summary>
    public static void OpenSurveyURL() {
        try {
            string configPath = Application.dataPath + "/../survey_link.txt";
            if(File.Exists(configPath)) {
                StreamReader r = new StreamReader(configPath);
                string url = r.ReadToEnd();
                r.Close();
                Application.OpenURL(url);
            }
        } catch(Exception) { }
        
    }

    public static void MinimizeWindow() {
        // Acts only outside the editor, and on whichever window is in front at that moment.
        if(!Application.isEditor) {
            IntPtr ptr = GetForegroundWindow();
            ShowWindow(ptr, 6);
        }
    }

    public static void MaximizeWindow() {
        if(!Application.isEditor) {
            IntPtr ptr = GetForegroundWindow();
            ShowWindow(ptr, 3);
        }
    }

    /// <summary>
    /// With engine screen control on and a window wider than the monitor, the width becomes the
    /// height times the camera aspect. A 2560x1080 window on a 1920-wide monitor with a 16:9 camera
    /// becomes 1920x1080.
    /// </summary>
    public static void AdjustWindowSize() {
        if(s_enableScreenControlInEngine) {
            if(!UnityEngine.Screen.fullScreen) {
                if(UnityEngine.Screen.width > UnityEngine.Screen.currentResolution.width) {
                    UnityEngine.Screen.SetResolution((int)(UnityEngine.Screen.height * s_instance.camera.aspect), UnityEngine.Screen.height, false);
                }
            }
        }
    }

    static void RegisterLogCallback() {
        // The log file handler is registered only when cheats are on.
        if(CHEATS_ENABLED) {
            Application.RegisterLogCallback(DoLogError);
        }
    }

    /// <summary>
    /// Plain log messages are ignored. Warnings and worse go to the console, and errors, exceptions
    /// and asserts also open the console and print the trace. Each such message is appended as a
    /// Log element with time, type, Condition and Trace to gameLogs.xml in the working directory.
    /// </summary>
    static void DoLogError(string condition, string trace, LogType logType) {
        if(logType != LogType.Log) {
            Console.LOG(logType + ": " + condition);
            if(logType == LogType.Error || logType == LogType.Exception || logType == LogType.Assert) {
                Console.Show();
                Console.LOG(trace);
            }
            string exceptionFilename = "gameLogs.xml";
            // A missing file is first created with an empty Logs root, so the Load below finds a
            // document element to append to.
            if(!File.Exists(exceptionFilename)) {
                XmlTextWriter writer = new XmlTextWriter(exceptionFilename, Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("Logs");
                writer.WriteEndElement();
                writer.Close();
            }
            // The whole file is loaded and saved again for every entry, so the cost of each entry
            // grows with the file's size.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(exceptionFilename);
            XmlNode root = doc.CreateElement("Log");
            doc.DocumentElement.AppendChild(root);
            XmlAttribute timeAttribute = doc.CreateAttribute("time");
            timeAttribute.Value = System.DateTime.Now.ToString();
            root.Attributes.Append(timeAttribute);
            XmlAttribute typeAttribute = doc.CreateAttribute("type");
            typeAttribute.Value = logType.ToString();
            root.Attributes.Append(typeAttribute);
            XmlNode conditionNode = doc.CreateElement("Condition");
            conditionNode.InnerText = condition;
            root.AppendChild(conditionNode);
            XmlNode traceNode = doc.CreateElement("Trace");
            traceNode.InnerText = trace;
            root.AppendChild(traceNode);
            doc.Save(exceptionFilename);
        }
    }

    public static bool CHEATS_ENABLED {
        get {
            // Read on every access, so each read runs the publisher check again. The ini result
            // itself is cached.
            bool tck = false;
            IS_REALLY_CHEATS_ENABLED(ref tck);
            return tck && !SURVEY;
        }
    }

    public static bool SURVEY {
        get {
            bool tck = false;
            IS_REALLY_SURVEY(ref tck);
            return tck;
        }
    }
    public static bool COLLECTORS_EDITION {
        get {
            bool tck = false;
            IS_REALLY_COLLECTORS_EDITION(ref tck);
            return tck;
        }
    }

    public static bool DEMO {
        get {
            bool tck = false;
            IS_REALLY_DEMO(ref tck);
            return tck;
        }
    }

    public static string COMPANY_NAME {
        get {
            return "QuaraVio";
        }
    }

    public static string PRODUCT_NAME {
        get {
            // Starts from a fallback name, which the ref setter always replaces.
            string result = "Application";
            GET_REAL_PRODUCT_NAME(ref result);
            return result;
        }
    }

    public static string PRODUCT_CODENAME {
        get {
            string result = "app";
            GET_REAL_PRODUCT_CODENAME(ref result);
            return result;
        }
    }

    public static Publisher PUBLISHER {
        get {
            // Starts from Default, which GET_REAL_PUBLISHER always overwrites with the fixed
            // publisher.
            Publisher result = App.Publisher.Default;
            GET_REAL_PUBLISHER(ref result);
            return result;
        }
    }

    public static Store STORE {
        get {
            Store result = App.Store.GooglePlay;
            return result;
        }
    }

    public static bool HARDCORE {
        get {
            bool result = false;
            return result;
        }
    }

    public enum Store {
        AppStore,
        MacAppStore,
        AmazonAppStore,
        GooglePlay,
        NookStore,
        WindowsStore,
        SamsungApps
    }

    public enum Publisher {
        Default,
        PELLARA,
        G5,
        SOLVELIX,
        C1,
        CYDERIX,
        ElsaVik,
    }

    private static string s_cachedMacAddress = string.Empty;
    public static string macAddress {
        get {
            if(s_cachedMacAddress == string.Empty) { s_cachedMacAddress = string.Empty;
            }
            return s_cachedMacAddress;
        }
    }

    public static bool isFreemium {
        get {
            return false;
        }
    }
}
