/*
 * A zoom is a close-up scene pushed over another scene. Behind it sits a half-transparent black
 * plane, and clicking that plane closes the zoom. Awake builds the plane before the OnAwake hook
 * runs. Start fires the first-visit or revisit callback and binds the back button to Close. Close
 * refuses while a fade, a close or a timed disable is in progress; otherwise it hands over to
 * DoClose, which runs once, fires onClose and pops the zoom from its screen stack. FadeIn and
 * FadeOut are reused when another screen covers the zoom or a postcard hides it, and HintCandidate
 * picks hint targets from the active tasks.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class ZoomScene : Scene
{
    /// <summary>
    /// Offset for the window. ZoomSceneSquare moves itself by it, and ZoomSceneRound sets it to
    /// zero before base Awake.
    /// </summary>
    private Vector2 m_positionShift = new Vector2(0, 75);
    /// <summary>
    /// While true, OnBecameTop does not fade the zoom back in. It is set for as long as a postcard
    /// covers the zoom.
    /// </summary>
    protected bool m_stayFadedOut = false;
    /// <summary>
    /// Cleared by Disable and DisableWithoutClosing. It is exposed through enabled and checked
    /// before the zoom fades back after a postcard.
    /// </summary>
    private bool m_enabled = true;
    protected Sprite m_border;
    protected Sprite m_glow;
    
    protected CompositionSequence m_animationWindow;
    
    /// <summary>
    /// Set by DisableAt for the delay before Disable runs, so user clicks cannot close the zoom in
    /// between.
    /// </summary>
    private bool m_disabling = false;
    /// <summary>
    /// True for 0.5 s after each FadeIn or FadeOut, until DropFadingFlag clears it. Close ignores
    /// input during that time.
    /// </summary>
    private bool m_fading = false;
    
    /// <summary>
    /// Full-screen dimming plane built in Awake. Clicking it calls Close with the plane itself as
    /// the responder.
    /// </summary>
    protected ColorPlane m_closeZone;
    protected Button m_closeButton;
    /// <summary>
    /// Set once by DoClose and never cleared, so the close sequence runs only once per instance.
    /// </summary>
    private bool m_closing = false;
    
    /// <summary>
    /// Invoked from DoClose with this zoom, before the zoom is popped from the screen stack.
    /// </summary>
    public System.Action<ZoomScene> onClose;

    public ZoomScene()
    {
    }

    /// <summary>
    /// Runs at the end of Awake: keeps the current music going into the zoom and plays the opening
    /// sound.
    /// </summary>
    private void OnAwake()
    {
		m_musicAtmosphere = Screen.MusicAtmosphere.ContinueInZoom;
        PlaySound("common/window_opening", false);
    }

    private void OnStart()
    {
        if (m_isFirstVisit && OnFirstVisit != null)
        {
            OnFirstVisit(this);
        }
        else if (!m_isFirstVisit && OnRevisit != null)
        {
            OnRevisit(this);
        }

        // The back button acts like a click on the dimming plane, so the pointer-inside test in
        // Close still applies to it.
        IngamePanel.OnBackAction = () => Close(m_closeZone);
    }

    /// <summary>
    /// Runs when a nested zoom has closed, so that this zoom takes the back button again.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        PlaySound("common/on_zoom_close", false);
        SetOnButtonBackAction();
    }
    
    /// <summary>
    /// Also registers itself as KnowledgePieces.OnClose, so closing that panel rebinds the back
    /// button to this zoom.
    /// </summary>
    public override void SetOnButtonBackAction()
    {
        IngamePanel.OnBackAction = () => Close(m_closeZone);
        KnowledgePieces.OnClose = this.SetOnButtonBackAction;
    }

    /// <summary>
    /// Adapter that lets Close read the virtual isPointInside test through a ref flag.
    /// </summary>
    private void IsPointInside(Vector2 point, ref bool res)
    {
        res = isPointInside(point);
    }

    /// <summary>
    /// The base window has no inner area, so every click on the close zone closes the zoom.
    /// ZoomSceneSquare overrides this with its rectangle.
    /// </summary>
    protected virtual bool isPointInside(Vector2 point)
    {
        return false;
    }

    /// <summary>
    /// Fades each existing part from 0 to to over 0.5 s. The dimming plane is capped at 0.5, so
    /// FadeIn(1) takes the plane to 0.5 while the border, button and window reach 1.
    /// </summary>
    public override void FadeIn(float to)
    {
        m_fading = true;
        
        if (m_closeZone != null)
        {
            m_closeZone.gameObject.AddComponent<OpacityChanger>().Change(0, Mathf.Min(0.5f, to), 0, 0.5f, ChangeType.StartToEnd);
        }

        if (m_closeButton != null)
        {
            m_closeButton.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
        }

        if (m_border != null)
        {
            m_border.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
        }

        if (m_animationWindow != null)
        {
            m_animationWindow.gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
        }

        // Invoked by method name, so renaming DropFadingFlag stops the reset and leaves Close
        // blocked.
        Invoke("DropFadingFlag", 0.5f);
    }

    public override void FadeOut()
    {
        m_fading = true;
        
        m_closeZone.FadeOut();

        if (m_closeButton != null)
        {
            m_closeButton.FadeOut();
        }

        if (m_border != null)
        {
			m_border.hitTestBoundsOnly = true;
            m_border.FadeOut();
        }

        if (m_animationWindow != null)
        {
            m_animationWindow.FadeOut();
        }
        
        Invoke("DropFadingFlag", 0.5f);
    }

    private void DropFadingFlag()
    {
        m_fading = false;
    }
    
    /// <summary>
    /// Layer 20 is the only layer rendered by the zoom cameras of ZoomSceneRound and
    /// ZoomSceneSquare, so sparkles on it appear in the zoom picture.
    /// </summary>
    public override void CorrectSparkle(Sparkle sp)
    {
        base.CorrectSparkle(sp);
        sp.gameObject.layer = 20;
    }
    
    /// <summary>
    /// Another screen now covers the zoom, so it fades out before the base bookkeeping runs.
    /// </summary>
    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    /// <summary>
    /// Back on top: the zoom fades in and reclaims the back button, unless a postcard still keeps
    /// it hidden.
    /// </summary>
    public override void OnBecameTop()
    {
        if (!m_stayFadedOut)
        {
            FadeIn();
            SetOnButtonBackAction();
        }

        base.OnBecameTop();
    }

    /// <summary>
    /// The shared ContinuedInternoise sound pauses and resumes together with the scene.
    /// </summary>
    public override void OnFreeze()
    {
        base.OnFreeze();

        if (ContinuedInternoise != null)
        {
            ContinuedInternoise.Freeze();
        }
    }

    public override void OnUnFreeze()
    {
        base.OnUnFreeze();

        if (ContinuedInternoise != null)
        {
            ContinuedInternoise.UnFreeze();
        }
    }

	private void OpenInventory()
	{
	}

    /// <summary>
    /// Hides the zoom while the postcard shows and moves m_fade to z -995. The finish callback is
    /// extended so the zoom comes back afterwards.
    /// </summary>
    protected override void ShowPostCard(GameElement postcard, Action onFinish)
    {
        FadeOutAndStayThere();
        m_fade.z = -995f;
        
        if (onFinish != null)
        {
            // The caller's callback runs first, then FadeBackFromNowhere.
            onFinish += FadeBackFromNowhere;
        }
        else
        {
            onFinish = FadeBackFromNowhere;
        }
        
        base.ShowPostCard(postcard, onFinish);
    }

    private void FadeOutAndStayThere()
    {
        FadeOut();
        m_stayFadedOut = true;
    }

    /// <summary>
    /// Restores m_fade depth to -700 even for a disabled zoom. Only an enabled zoom leaves the
    /// stay-faded state and fades back in.
    /// </summary>
    private void FadeBackFromNowhere()
    {
        m_fade.z = -700f;

        if (!m_enabled)
            return;

        m_stayFadedOut = false;
        FadeIn();
    }

    protected virtual Vector2 PositionShift
    {
        get
        {
            return m_positionShift;
        }
        set
        {
            m_positionShift = value;
        }
    }

    /// <summary>
    /// Setting true latches m_disabling. Setting false never clears it and only logs when the flag
    /// is still set.
    /// </summary>
    protected bool IsDisabling
    {
        get
        {
            return m_disabling;
        }
        set
        {
            if (value)
            {
                m_disabling = value;
            }
            else
            {
                if (m_disabling)
                {
                    Debug.Log("Disabling still enabled");
                }
            }
        }
    }

    /// <summary>
    /// Takes the same path as CreateCompositionElement(string), with the texture fetched through
    /// WebPTexturesCache.
    /// </summary>
    public static CompositionElement CreateCompositionElementFromResources(string textureFileName)
    {
        return CreateCompositionElement(textureFileName, WebPTexturesCache.GetTextureEx(textureFileName));
    }    
    public static CompositionElement CreateCompositionElement(string textureFileName)
    {
        return CreateCompositionElement(textureFileName, WebPTexturesCache.GetTextureEx(textureFileName));
    }
    
    /// <summary>
    /// Builds a bare GameObject with an Animator and a CompositionElement, both on manual update,
    /// with no collider and ignoring the mouse. A missing texture only logs two warnings; the
    /// element is still initialised with null and returned.
    /// </summary>
    public static CompositionElement CreateCompositionElement(string textureFileName, Texture texture)
    {
        var go = new GameObject();
        var anim = go.AddComponent<Animator>();
        anim.manualUpdate = true;

        var el = go.AddComponent<CompositionElement>();
        el.manualUpdate = true;

        el.omitColliderAutoCreation = true;
        el.ignoreMouse = true;
        el.Init(Shader.Find("evnodor/Sprites/Normal"), texture);

        if (texture == null)
        {
            Debug.LogWarning("texture not found");
            Debug.LogWarning(textureFileName);
        }

        return el;
    }

    public static CompositionSequence CreateCompositionSequence()
    {
        return CompositionSequence.Create();
    }
    
    /// <summary>
    /// Same setup as CreateCompositionElement, but the component is a CompositionSequence,
    /// initialised with the texture as its sprite.
    /// </summary>
    public static CompositionSequence CreateCompositionSequenceWithSprite(string textureFileName)
    {
        var texture = WebPTexturesCache.GetTextureEx(textureFileName);

        var go = new GameObject();
        var anim = go.AddComponent<Animator>();
        anim.manualUpdate = true;

        var seq = go.AddComponent<CompositionSequence>();
        seq.manualUpdate = true;

        seq.omitColliderAutoCreation = true;
        seq.ignoreMouse = true;
        seq.Init(Shader.Find("evnodor/Sprites/Normal"), texture);

        if (texture == null)
        {
            Debug.LogWarning("texture not found");
            Debug.LogWarning(textureFileName);
        }

        return seq;
    }

    /// <summary>
    /// A name found among the dictionary values gets a CompositionSequence; any other name gets a
    /// plain CompositionElement.
    /// </summary>
    public static CompositionElement CreateCompositionItem(string textureFileName, string name, Dictionary<string, string> parentsInfo)
    {
        if (parentsInfo.ContainsValue(name))
        {
            return CreateCompositionSequenceWithSprite(textureFileName);
        }
        else
        {
            return CreateCompositionElement(textureFileName);
        }
    }

    /// <summary>
    /// Renumbers depth across a tree. Children are sorted by local z from largest to smallest, and
    /// each is pushed toward lower z by the descendant counts of the siblings placed before it. The
    /// return value is the child count plus all nested counts. Example: child A at z 5 with two
    /// leaf children, and leaf B at z 3. A keeps 5 and CorrectZ(A) returns 2, so B moves to 1 and
    /// the call returns 2 + 2 = 4.
    /// </summary>
    public static float CorrectZ(CompositionElement el)
    {
        var children = el.GetObjects<CompositionElement>(false);

        children.Sort((el1,el2)=>
        {
            if (el1.transform.localPosition.z == el2.transform.localPosition.z) {
                return 0;
            }
            if (el1.transform.localPosition.z < el2.transform.localPosition.z) {
                return 1;
            }
            return -1;
        });

        float right = 0;
        foreach (var child in children)
        {
            var pos = child.transform.localPosition;
            pos.z -= right;
            child.transform.localPosition = pos;
            right += ZoomScene.CorrectZ(child);
        }
        return children.Count + right;
    }

    private static IEnumerable<KeyValuePair<string, string>> GetSortedParentsInfo(Dictionary<string, string> parentsInfo)
    {
        return parentsInfo.GetSortedInfo();
    }

    public static void ResolveParentInfo(Dictionary<string, string> parentsInfo, CompositionSequence mainSequence)
    {
        mainSequence.ResolveParentInfo(parentsInfo);
    }

    public static float DisablingTime
    {
        get
        {
            return 1.5f;
        }
    }

    /// <summary>
    /// Checks only that the key exists, so both the true stored by DisableWithoutClosing and the 1f
    /// stored by Disable count as disabled.
    /// </summary>
    public static bool IsDisabled(string zoomName)
    {
        return GameState.Has(zoomName + SUFIX_DISABLED);
    }
    
    /// <summary>
    /// Persists the disabled state and stops fading back after a postcard, but leaves the zoom
    /// open.
    /// </summary>
    protected void DisableWithoutClosing()
    {
        GameState.Set(name + SUFIX_DISABLED, true);
        m_enabled = false;
    }
    
    /// <summary>
    /// Static, so a single sound is shared by all zoom instances.
    /// </summary>
    public static AudioItem ContinuedInternoise
    {
        get;
        set;
    }
    
    /// <summary>
    /// Builds the dimming plane before OnAwake runs. The plane is centred on the screen and sized
    /// per axis to the larger of the screen and UI view sizes; its hot spot at half size puts the
    /// plane's centre on that position. It is black at half opacity at z 1, and its clicks go to
    /// Close.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        var go = new GameObject("close_zone");
        go.transform.parent = transform;
        m_closeZone = go.AddComponent<ColorPlane>();

        m_closeZone.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, 1f);

        var zoneSize = new Vector2(Mathf.Max(App.ScreenWidth, UI.viewSize.x), Mathf.Max(App.ScreenHeight, UI.viewSize.y));
        m_closeZone.hotSpot = zoneSize / 2;
        m_closeZone.Init(zoneSize);
        m_closeZone.transform.parent = transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
        m_closeZone.opacity = 0.5f;
        m_closeZone.onMouseClick = Close;

        OnAwake();
    }
    
    public override void Start()
    {
        base.Start();

        OnStart();
    }
    
    public bool enabled
    {
        get
        {
            return m_enabled;
        }
    }
    
    /// <summary>
    /// Ignored while a disable is pending, a close has started or a fade is running. When the
    /// responder is the dimming plane, a pointer inside the window area keeps the zoom open. Other
    /// responders, such as the close button, close it without that test.
    /// </summary>
    public void Close(MouseResponder closeZone)
    {
        if (m_disabling || m_closing || m_fading)
        {
            return;
        }

        if (m_closeZone == closeZone)
        {
            var isInside = false;
            var akPos = (Vector2)App.mousePosition;
            
            IsPointInside(akPos, ref isInside);
            if (isInside)
            {
                return;
            }
        }
        DoClose();

        m_dontDropTool = true;
    }
    
    /// <summary>
    /// The event counts as processed only if this call actually started closing.
    /// </summary>
    public void Close(GameEvent gameEvent)
    {
        Close(gameEvent.author);
        gameEvent.processed = m_closing;
    }

    /// <summary>
    /// Delayed close through Invoke by method name. DoClose's guard makes any further calls return
    /// at once.
    /// </summary>
    public void CloseAt(float time)
    {
        Invoke("DoClose", time);
    }
    
    /// <summary>
    /// Runs only once. It turns off mouse input on the plane and the close button, notifies
    /// onClose, then pops the zoom from its screen stack if it has one.
    /// </summary>
    private void DoClose()
    {
        if (m_closing)
        {
            return;
        }
        m_closing = true;
        
        if (m_closeZone != null)
        {
            m_closeZone.ignoreMouse = true;
        }
        if (m_closeButton != null)
        {
            m_closeButton.Disable();
        }
        
        if (onClose != null)
        {
            onClose(this);
        }

        if (m_screenStack != null)
            m_screenStack.Pop(this);
    }

    /// <summary>
    /// Persists the disabled state under name plus SUFIX_DISABLED before closing.
    /// </summary>
    public void Disable()
    {
        m_enabled = false;
        GameState.Set(name + SUFIX_DISABLED, 1f);

        DoClose();
    }
    
    /// <summary>
    /// Disables the close button at once and sets m_disabling, so Close refuses user input until
    /// Disable runs after time seconds.
    /// </summary>
    public void DisableAt(float time)
    {
        if (m_closeButton != null)
        {
            m_closeButton.Disable();
        }
        m_disabling = true;
        Invoke("Disable", time);
    }

    /// <summary>
    /// Linear search that returns the first responder with exactly that name, or null. Without a
    /// container it searches all MouseResponder objects under this scene.
    /// </summary>
    private MouseResponder GetResponderByName(string name, List<MouseResponder> searchContainer = null)
    {
        List<MouseResponder> zones;
        if (searchContainer != null)
        {
            zones = searchContainer;
        }
        else
        {
            zones = this.GetObjects<MouseResponder>(true);
        }

        foreach (var zone in zones)
        {  
            if (zone.name == name)
            {
                return zone;
            }
        }

        return null;
    }

    /// <summary>
    /// Picks a hint position in two passes over activeTasks, whose keys name the responder to hint.
    /// Tool hints come first: a group qualifies through its first incomplete ApplyToolTask whose
    /// trigger takes mouse input and whose tool is alive. Only if no group qualifies does the
    /// second pass look for incomplete FindToolTask or TriggerTask entries with a found,
    /// mouse-enabled responder. Returns null when neither pass finds one.
    /// </summary>
    public override Vector2? HintCandidate()
    {
        var candidatesForToolHint = new List<MouseResponder>();

        foreach (var taskGroup in activeTasks)
        {
            foreach (var task in taskGroup.Value)
            {
                if (m_hintIgnoredTasks.Contains(task.name))
                {   //пропускаем задачи, для которые не нужна подсказка
                    continue;
                }
                
                var applyTask = task as ApplyToolTask;
                
                if (applyTask!= null && !task.complete && !applyTask.trigger.ignoreMouse && Tools.GetAllAliveNames().Contains(applyTask.toolName))
                {
                    candidatesForToolHint.Add(GetResponderByName(taskGroup.Key));
                    // One candidate per task group is enough, so the scan moves on to the next
                    // group.
                    break;
                }
            }
        }

        if (candidatesForToolHint.Count != 0)
        {
            // A single candidate is returned even if it was the one hinted last time.
            if (candidatesForToolHint.Count == 1)
            {
				OpenInventory();
                lastHintedName = candidatesForToolHint[0].name;
                return candidatesForToolHint[0].transform.position;
            }

            // With several candidates, the filter given to Randomizer.Select is false only for the
            // zone hinted last time.
            var zone = Randomizer.Select(candidatesForToolHint, (MouseResponder candidate )=>
            {
                return candidate.name != lastHintedName;
            });
			OpenInventory();
            lastHintedName = zone.name;
            return zone.transform.position;
        }


        var candidatesForScreenHint = new List<MouseResponder>();

        foreach (var taskGroup in activeTasks)
        {
            foreach (var task in taskGroup.Value)
            {
                if (m_hintIgnoredTasks.Contains(task.name))
                {   //пропускаем задачи, для которые не нужна подсказка
                    continue;
                }
                
                if (!task.complete)
                {
                    if (task is FindToolTask || task is TriggerTask)
                    {
                        var zone = GetResponderByName(taskGroup.Key);
                        if (zone != null && !zone.ignoreMouse)
                        {                           
                            candidatesForScreenHint.Add(zone);
                            break;
                        }
                    }
                }
            }
        }

        if (candidatesForScreenHint.Count != 0)
        {
            if (candidatesForScreenHint.Count == 1)
            {
                lastHintedName = candidatesForScreenHint[0].name;
                return candidatesForScreenHint[0].transform.position;
            }

            var zone = Randomizer.Select(candidatesForScreenHint, (MouseResponder candidate )=>
            {
                return candidate.name != lastHintedName;
            });
            lastHintedName = zone.name;
            return zone.transform.position;
        }
        
        return null;
    }
}
