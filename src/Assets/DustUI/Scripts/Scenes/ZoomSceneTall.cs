/*
 * Builds a taller variant of the square zoom window: Awake shifts the window 50 units up, runs the
 * base setup, then adds a border sprite, a close button parented to that border, and a looping
 * chain-swing animation. The textures for border and button are loaded once into static fields and
 * reused by later instances. The animation is two nested compositions made by the static
 * factories: a 2-long chain-drop sequence whose onFinish reveals and starts a hidden swinging
 * chain in a 4-long cyclic sequence. DoUpdate keeps the window animation from staying paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoomSceneTall : ZoomSceneSquare {

    private static Texture s_borderTexture = null;
    private static Texture s_closeButtonTexture;
    protected CompositionSequence m_windowAnimation;

    public override void Awake() {
        // Assigned ahead of base.Awake(); the border placement below adds PositionShift.y as well.
        PositionShift = new Vector2(0f, 50f);
        base.Awake();

        GameObject border = new GameObject("zoom_border");
        border.transform.parent = transform;
        Sprite spriteBorder = border.AddComponent<Sprite>();
        spriteBorder.ignoreMouse = true;
        // Lazily cached in a static field, so only the first instance to wake loads the texture
        // and every later instance reuses it.
        if(s_borderTexture == null) {
            s_borderTexture = WebPTexturesCache.GetTextureEx("gui/zoom/zoom_tall");
        }
        spriteBorder.Init(null, s_borderTexture);
        spriteBorder.size = new Vector2(653f, 764f);
        spriteBorder.hotSpot = new Vector2(329f, 377.5f);
        spriteBorder.Resize();
        // Fixed world position with z -990; the window animation below is set to z -991.
        border.transform.position = new Vector3(973.8367f, 536f, -990);
        m_border = spriteBorder;
        // Applies the same 50-unit vertical shift to the border after its world position is set.
        m_border.y += this.PositionShift.y;

        //CloseButton
        if (s_closeButtonTexture == null) {
            s_closeButtonTexture = WebPTexturesCache.GetTextureEx("gui/zoom/close_button");
        }

        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(84, 116));
        // Assigned with = so it replaces any earlier click handler, while the enter and down
        // sounds are added with +=.
        m_closeButton.onMouseClick = this.Close;
        m_closeButton.onMouseEnter += (resp) => {
            PlaySound("common/mouse_enter", false);
        };
        m_closeButton.onMouseDown += (resp) => {
            PlaySound("common/mouse_down", false);
        };
        // Parented to the border so the button follows the border's shift; the localPosition below
        // is relative to the border.
        m_closeButton.transform.parent = m_border.transform;
        m_closeButton.transform.localPosition = new Vector3(291.6f, 282.6f, -9f);

        // WindowCompAnimation
        m_windowAnimation = ZoomSceneTall.CreateCompositionzoom_horizontal();
        // The base class field and this subclass field hold the same composition instance.
        m_animationWindow = m_windowAnimation;
        if (this != null) m_windowAnimation.transform.parent = this.transform;
        m_windowAnimation.name = "_window_animation";
        // Hot spot is half the composition size; with the 1257 x 838 size set in the factory this
        // gives (628.5, 419).
        m_windowAnimation.hotSpot = new Vector2(m_windowAnimation.width / 2, m_windowAnimation.height / 2);
        m_windowAnimation.pos = new Vector2(780, 570);
        m_windowAnimation.CorrectChildPosForHotSpot();
        m_windowAnimation.z = -991;
        // With manualUpdate false the composition is left to advance itself rather than being
        // driven from DoUpdate.
        m_windowAnimation.manualUpdate = false;
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        // Runs on every update, so a pause set elsewhere on the window animation only holds until
        // the next DoUpdate.
        if (m_windowAnimation.paused) {
            m_windowAnimation.paused = false;
        }
    }

    /// <summary>
    /// Fixed 600 x 730 window size for this tall variant.
    /// </summary>
    protected override Point zoomSize {
        get {
            return new Point(600, 730);
        }
    }

    /// <summary>
    /// Create composition
    /// </summary>
    public static CompositionSequence CreateCompositionzoom_horizontal() {

        // create root composition _zoom_horizontal _zoom_horizontal
        CompositionSequence _zoom_horizontal = CompositionSequence.Create();
        // Used as the sequence duration; 4 matches the lifetime of 0 to 4 given to chain_4 below.
        float z_order = 4f;
        _zoom_horizontal.duration = z_order;
        _zoom_horizontal.width = 1257f;
        _zoom_horizontal.height = 838f;
        // Cyclic, so after 4 the sequence starts over; chain_4's rotation keys begin and end at 0,
        // so each loop joins without a jump.
        _zoom_horizontal.cyclic = true;
        CompositionElement _element = null;
        Animator _animator = null;
        float _depth = -1;
        // No pairs are added to this dictionary in this method, so ResolveParentInfo below
        // receives it empty.
        Dictionary<string, string> _parentElements = new Dictionary<string, string>();

        // create composition with chain _chain_4 by chain_4 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain", "chain_4", _parentElements);
        _element.name = "chain_4";
        _element.transform.parent = _zoom_horizontal.transform;
        _element.z = _depth;
        // Each element takes the current depth, then depth drops by the element's
        // CompositionElement count plus one; if that count is 0, chain_4 gets z -1 and the next
        // element gets -2.
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(109, 446);
        _element.hotSpot = new Vector2(59.5f, 414);
        _element.Resize();
        _element.pos = new Vector2(1120, 751);
        _element.scale = new Vector2(0.76f, 0.8f);
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        // The rotation keys trace one swing: 0 at time 0, up to 1.002 at 1, back to 0 at 1.967,
        // down to -0.825 at 2.967, and back to 0 at 4.
        _animator.SetLifeTime(0, 4);
        _animator.SetKey(Animator.Trace.Rotation, 0, 0);
        _animator.SetKey(Animator.Trace.Rotation, 0.267f, 0.456f);
        _animator.SetKey(Animator.Trace.Rotation, 0.533f, 0.767f);
        _animator.SetKey(Animator.Trace.Rotation, 1, 1.002f);
        _animator.SetKey(Animator.Trace.Rotation, 1.5f, 0.767f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, 0.456f);
        _animator.SetKey(Animator.Trace.Rotation, 1.967f, 0);
        _animator.SetKey(Animator.Trace.Rotation, 2.167f, -0.415f);
        _animator.SetKey(Animator.Trace.Rotation, 2.5f, -0.716f);
        _animator.SetKey(Animator.Trace.Rotation, 2.967f, -0.825f);
        _animator.SetKey(Animator.Trace.Rotation, 3.467f, -0.716f);
        _animator.SetKey(Animator.Trace.Rotation, 3.8f, -0.415f);
        _animator.SetKey(Animator.Trace.Rotation, 4, 0);
        // Starts invisible; the nested chain's onFinish handler below sets it back to 1.
        _element.opacity = 0;
        // Keeps a reference to chain_4, because _element is reassigned on the next line and the
        // finish handler must reach the first element.
        var chainCopy = _element;

        // create composition with chain _chain_3 by chain_3 id
        _element = CreateCompositionchain();
        // When the nested 2-long chain sequence ends, chain_4 is made visible, given Rewind(2) and
        // has its animator started, so the swing takes over once the drop has played.
        _element.GetComponent<CompositionSequence>().onFinish += (CompositionSequence a) =>
        {
            chainCopy.opacity = 1;
            chainCopy.Rewind(2);
            chainCopy.GetComponent<Animator>().Play();
        };
        // The nested sequence is flagged to destroy itself at its end, and its onFinish handler is
        // attached before that end can be reached.
        _element.GetComponent<CompositionSequence>().destroysOnEnd = true;
        _element.name = "chain_3";
        _element.transform.parent = _zoom_horizontal.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.hotSpot = new Vector2(139.5f, 223);
        _element.pos = new Vector2(1090.5f, 598);
        _element.scale = new Vector2(0.76f, 0.8f);
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        // Lifetime 0 to 2 matches the nested sequence duration; no keys are set on this animator,
        // only its lifetime.
        _animator.SetLifeTime(0, 2);
        _animator.Play();

        // Ties up parent links recorded during CreateCompositionItem calls for this root; the map
        // is empty here.
        ZoomScene.ResolveParentInfo(_parentElements, _zoom_horizontal);
        // The root is already playing when returned, so Awake only has to parent and place it.
        _zoom_horizontal.Play();
        return _zoom_horizontal;
    }

    /// <summary>
    /// Create composition
    /// </summary>
    public static CompositionSequence CreateCompositionchain() {

        // create root composition _chain _chain
        CompositionSequence _chain = CompositionSequence.Create();
        // Used as the sequence duration; 2 matches the lifetime given to each layer animator
        // below.
        float z_order = 2f;
        _chain.duration = z_order;
        _chain.width = 279f;
        _chain.height = 446f;
        CompositionElement _element = null;
        Animator _animator = null;
        float _depth = -1;
        Dictionary<string, string> _parentElements = new Dictionary<string, string>();

        // Five pairs chain the six layer ids in order, each key mapped to the next-numbered layer,
        // from Layer_1 through Layer_6; the frame-sheet element chain_00_14_7 is not in the map.
        _parentElements.Add("chain_0000_Layer_1_1", "chain_0001_Layer_2_2");
        _parentElements.Add("chain_0001_Layer_2_2", "chain_0002_Layer_3_3");
        _parentElements.Add("chain_0002_Layer_3_3", "chain_0003_Layer_4_4");
        _parentElements.Add("chain_0003_Layer_4_4", "chain_0004_Layer_5_5");
        _parentElements.Add("chain_0004_Layer_5_5", "chain_0005_Layer_6_6");

        // create composition with chain _chain_00-14-7 by chain_00_14_7 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_[00-14]", "chain_00_14_7", _parentElements);
        _element.name = "chain_00_14_7";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        // Frame-sheet element: 15 frames at 30 FPS play in 0.5, the same span as its lifetime set
        // below.
        _element.framesCount = 15;
        _element.autoPlayType = ChangeType.StartToEndCycled;
        _element.FPS = 30;
        // The sheet is 5 columns by 3 rows, so each frame is 1395 / 5 = 279 wide and 1338 / 3 =
        // 446 high, the same as the _chain composition size set above.
        _element.size = new Vector2(1395, 1338);
        _element.colsCount = 5;
        _element.rowsCount = 3;
        _element.FitToFrame();
        // Hot spot and pos are both (139.5, 223), half of one 279 x 446 frame.
        _element.hotSpot = new Vector2(139.5f, 223);
        _element.Resize();
        _element.pos = new Vector2(139.5f, 223);
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 0.5f);
        // Fully visible until 0.49, then off at 0.5; Layer_6 below uses the opposite opacity keys,
        // so it appears as the frame sheet disappears.
        _animator.SetKey(Animator.Trace.Opacity, 0, 1);
        _animator.SetKey(Animator.Trace.Opacity, 0.49f, 1);
        _animator.SetKey(Animator.Trace.Opacity, 0.5f, 0);
        _animator.Play();

        // create composition with chain _chain_0005_Layer-6 by chain_0005_Layer_6_6 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0005_Layer-6", "chain_0005_Layer_6_6", _parentElements);
        _element.name = "chain_0005_Layer_6_6";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(34, 82);
        _element.hotSpot = new Vector2(8.5f, 71);
        _element.Resize();
        _element.pos = new Vector2(179, 417);
        // The starting angle equals the first rotation key at 0.5, so no jump occurs when keyed
        // rotation begins; every layer below follows this same pattern.
        _element.angle = -3.408f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        // Rotation keys run from 0.5 to 2, ending at 0; before 0.5 only the starting angle
        // applies.
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, -3.408f);
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, -0.844f);
        _animator.SetKey(Animator.Trace.Rotation, 1, -2.421f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.904f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, -1.835f);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        // Hidden for the frame sheet's 0.5 span and shown from 0.5 onward.
        _animator.SetKey(Animator.Trace.Opacity, 0, 0);
        _animator.SetKey(Animator.Trace.Opacity, 0.49f, 0);
        _animator.SetKey(Animator.Trace.Opacity, 0.5f, 1);
        _animator.Play();

        // create composition with chain _chain_0004_Layer-5 by chain_0004_Layer_5_5 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0004_Layer-5", "chain_0004_Layer_5_5", _parentElements);
        _element.name = "chain_0004_Layer_5_5";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(19, 71);
        _element.hotSpot = new Vector2(8.5f, 64.5f);
        _element.Resize();
        _element.pos = new Vector2(27.5f, 370.5f);
        _element.angle = 3.311f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, 3.311f);
        // Rotation keys here range from 7.642 down to -2.842, each layer taking its own path
        // before ending at 0.
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, 7.642f);
        _animator.SetKey(Animator.Trace.Rotation, 0.833f, -2.842f);
        _animator.SetKey(Animator.Trace.Rotation, 1, 3.002f);
        _animator.SetKey(Animator.Trace.Rotation, 1.3f, 5.79f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, 2.283f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, 1.281f);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        _animator.Play();

        // create composition with chain _chain_0003_Layer-4 by chain_0003_Layer_4_4 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0003_Layer-4", "chain_0003_Layer_4_4", _parentElements);
        _element.name = "chain_0003_Layer_4_4";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(17, 247);
        _element.hotSpot = new Vector2(8, 240.5f);
        _element.Resize();
        _element.pos = new Vector2(10, 384.5f);
        _element.angle = -4.287f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, -4.287f);
        // Swings between 10.851 and -4.287 before settling to 0 at 2.
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, 10.851f);
        _animator.SetKey(Animator.Trace.Rotation, 0.833f, 7.039f);
        _animator.SetKey(Animator.Trace.Rotation, 1, -2.123f);
        _animator.SetKey(Animator.Trace.Rotation, 1.3f, 4.741f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, 1.661f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, 0.781f);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        _animator.Play();

        // create composition with chain _chain_0002_Layer-3 by chain_0002_Layer_3_3 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0002_Layer-3", "chain_0002_Layer_3_3", _parentElements);
        _element.name = "chain_0002_Layer_3_3";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(16, 87);
        _element.hotSpot = new Vector2(8.5f, 81);
        _element.Resize();
        _element.pos = new Vector2(9.5f, 370);
        _element.angle = -2.308f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, -2.308f);
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, 1.203f);
        // Peaks at 12.233 at 0.833, the largest swing of this layer, then settles to 0.
        _animator.SetKey(Animator.Trace.Rotation, 0.833f, 12.233f);
        _animator.SetKey(Animator.Trace.Rotation, 1, -3.378f);
        _animator.SetKey(Animator.Trace.Rotation, 1.3f, -0.813f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.63f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, -1.863f);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        _animator.Play();

        // create composition with chain _chain_0001_Layer-2 by chain_0001_Layer_2_2 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0001_Layer-2", "chain_0001_Layer_2_2", _parentElements);
        _element.name = "chain_0001_Layer_2_2";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(21, 160);
        _element.hotSpot = new Vector2(9f, 152.5f);
        _element.Resize();
        _element.pos = new Vector2(8, 370.5f);
        _element.angle = -5.588f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, -5.588f);
        // Uses extra keys at 0.767, 1.067 and 1.367 that the layers above do not have.
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, -14.723f);
        _animator.SetKey(Animator.Trace.Rotation, 0.767f, 1.156f);
        _animator.SetKey(Animator.Trace.Rotation, 1, -6.749f);
        _animator.SetKey(Animator.Trace.Rotation, 1.067f, -13.765f);
        _animator.SetKey(Animator.Trace.Rotation, 1.3f, -3.973f);
        _animator.SetKey(Animator.Trace.Rotation, 1.367f, -0.002f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, -1.43f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, -2.001f);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        _animator.Play();

        // create composition with chain _chain_0000_Layer-1 by chain_0000_Layer_1_1 id
        _element = ZoomScene.CreateCompositionItem("gui/zoom/zoom_wide/chain_0000_Layer-1", "chain_0000_Layer_1_1", _parentElements);
        _element.name = "chain_0000_Layer_1_1";
        _element.transform.parent = _chain.transform;
        _element.z = _depth;
        _depth -= _element.GetObjects<CompositionElement>(true).Count + 1;
        _element.size = new Vector2(36, 81);
        _element.hotSpot = new Vector2(17.5f, 72.5f);
        _element.Resize();
        _element.pos = new Vector2(10.5f, 357.5f);
        _element.angle = -10.474f;
        // create Animator
        _animator = _element.gameObject.GetComponent<Animator>();
        _animator.SetLifeTime(0, 2);
        _animator.SetKey(Animator.Trace.Rotation, 0.5f, -10.474f);
        _animator.SetKey(Animator.Trace.Rotation, 0.667f, -13.475f);
        _animator.SetKey(Animator.Trace.Rotation, 0.767f, 19.557f);
        _animator.SetKey(Animator.Trace.Rotation, 1, 5.718f);
        _animator.SetKey(Animator.Trace.Rotation, 1.067f, -19.959f);
        _animator.SetKey(Animator.Trace.Rotation, 1.3f, -1.558f);
        _animator.SetKey(Animator.Trace.Rotation, 1.367f, 7.307f);
        _animator.SetKey(Animator.Trace.Rotation, 1.6f, 2.088f);
        _animator.SetKey(Animator.Trace.Rotation, 1.733f, 0);
        // An extra key at 1.8 dips to -2 after the 0 at 1.733, then returns to 0 at 2.
        _animator.SetKey(Animator.Trace.Rotation, 1.8f, -2);
        _animator.SetKey(Animator.Trace.Rotation, 2, 0);
        _animator.Play();

        // Applies the five recorded pairs to the six layers under _chain.
        ZoomScene.ResolveParentInfo(_parentElements, _chain);
        // Returned already playing; the caller attaches its onFinish handler afterwards and sets
        // destroysOnEnd.
        _chain.Play();
        return _chain;
    }
}
