/*
 * Button with a child TextMesh label whose colour tracks the button state, while the sprite shows
 * frame 0 to 3 of a four-row sheet for normal, hover, pressed and disabled. The label can be
 * localized on Start and shrunk uniformly to fit a width and height box. The label's alpha follows
 * the sprite, and showing or hiding the button shows or hides the label too. Static Create methods
 * build a button and its label from scratch, and Clone copies both.
 */
using UnityEngine;

public class TextButton : Button
{
    public TextMesh m_text;
    public Color m_defaultColor = Color.white;
    public Color m_overColor = Color.white;
    public Color m_pressedColor = Color.white;
    public Color m_disableColor = Color.white;
    public string m_textID = string.Empty;

    #region Autoalign properties

    /// <summary>
    /// Max width of text object need to be more than 0
    /// </summary>
    [SerializeField]
    private float m_alignWidth = -1;

    /// <summary>
    /// A value of 0 or below turns width fitting off. The editor box is drawn only when both limits
    /// are above 0.
    /// </summary>
    public float alignWidth
    {
        get { return m_alignWidth; }
        set { m_alignWidth = value; }
    }

    [SerializeField]
    private float m_alignHeight = -1;

    public float alignHeight
    {
        get { return m_alignHeight; }
        set { m_alignHeight = value; }
    }

    #endregion

    /// <summary>
    /// The text is replaced and fitted only when a text id is set. Otherwise the label keeps its
    /// own text and scale.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (m_text != null && m_textID != null && m_textID.Length > 0)
        {
            m_text.text = Localization.GetString(m_textID);

            Autoalign();
        }
    }

    /// <summary>
    /// Rotation is set to identity while measuring so the renderer bounds are axis-aligned, and it
    /// is restored at the end. Each exceeded limit gives a ratio, and the smaller ratio scales x
    /// and y together so the text keeps its shape. For example, with scale 1, bounds 300 by 40 and
    /// limits 200 by 60, xScale is 0.667 and yScale stays 1, so the label becomes 0.667 in both
    /// axes. z scale is never changed.
    /// </summary>
    public void Autoalign()
    {
        if (m_text != null)
        {
            Vector3 scale = m_text.transform.localScale;
            m_text.transform.SetGlobalScale(scale);
            Quaternion rotation = m_text.transform.rotation;
            m_text.transform.rotation = Quaternion.identity;

            float yScale = scale.y;
            float xScale = scale.x;

            bool scaled = false;

            if (m_alignHeight > 0)
            {
                if ((m_text.renderer.bounds.size.y) > m_alignHeight)
                {
                    yScale = m_alignHeight / m_text.renderer.bounds.size.y;
                    scaled = true;
                }
            }
            if (m_alignWidth > 0)
            {
                if ((m_text.renderer.bounds.size.x) > m_alignWidth)
                {
                    xScale = m_alignWidth / m_text.renderer.bounds.size.x;
                    scaled = true;
                }
            }
            if (scaled)
            {
                float scaleMult = Mathf.Min(xScale, yScale);
                scale.x *= scaleMult;
                scale.y *= scaleMult;
            }

            m_text.transform.localScale = scale;

            m_text.transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Picks the frame and label colour by priority: disabled (3), then pressed (2), then hover
    /// (1), otherwise normal (0).
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if (!m_enabled)
        {
            frame = 3;
            ChangeTextColor(m_disableColor);
        }
        else
        {
            if (m_mouseDown)
            {
                frame = 2;
                ChangeTextColor(m_pressedColor);
            }
            else
            {
                if (m_mouseOver)
                {
                    frame = 1;
                    ChangeTextColor(m_overColor);
                }
                else
                {
                    if (m_mouseOver && Input.GetMouseButton(0))
                    {
                        // mouse down outside button
                        // mouse hold
                        frame = 2;
                        ChangeTextColor(m_overColor);
                    }
                    else
                    {
                        frame = 0;
                        ChangeTextColor(m_defaultColor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The alpha is replaced by the button's opacity so a colour change doesn't undo a fade.
    /// Writing sharedMaterial changes every renderer that shares that material.
    /// </summary>
    private void ChangeTextColor(Color clr)
    {
        if (m_text)
        {
            clr.a = opacity;
            m_text.renderer.sharedMaterial.color = clr;
        }
    }

    /// <summary>
    /// Runs each time the sprite renders and copies the sprite material's alpha onto the label, so
    /// m_text must be set on every button.
    /// </summary>
    public override void OnWillRenderObject()
    {
        base.OnWillRenderObject();

        // fix text opacity to sprite opacity
        Color c = m_text.renderer.material.color;
        c.a = renderer.sharedMaterial.color.a;
        m_text.renderer.sharedMaterial.color = c;
    }
    
    /// IMPORTANT: Text object need to be visible also!
    public override bool visible
    {
        // Reports only the sprite's renderer, and returns false when there is none.
        get
        {
            if (renderer != null)
            {
                return renderer.enabled;
            }
            else
            {
                return false;
            }
        }

        // Acts only on a change. The label's renderer is toggled only when the sprite has a
        // renderer, but ignoreMouse and onToggleVisible follow the value either way.
        set
        {
            if (visible != value)
            {
                if (renderer)
                {
                    renderer.enabled = value;
                    if (m_text)
                    {
                        m_text.renderer.enabled = value;
                    }
                }
                ignoreMouse = !value;
                if (onToggleVisible != null) onToggleVisible(this);
            }
        }
    }

    /// <summary>
    /// Draws the fitting box centred on the label in the label's local space, so the box follows
    /// the label's position, rotation and scale.
    /// </summary>
    void OnDrawGizmos()
    {
        if (m_alignWidth > 0 && m_alignHeight > 0 && m_text != null)
        {
            Vector3 leftTop = new Vector3(-m_alignWidth / 2f, m_alignHeight / 2f);
            Vector3 rightTop = new Vector3(m_alignWidth / 2f, m_alignHeight / 2f);
            Vector3 leftBottom = new Vector3(-m_alignWidth / 2f, -m_alignHeight / 2f);
            Vector3 rightBottom = new Vector3(m_alignWidth / 2f, -m_alignHeight / 2f);

            // чтобы линии были над объектом и их видно было
            float z = 10;
            leftTop.z -= z;
            rightTop.z -= z;
            leftBottom.z -= z;
            rightBottom.z -= z;

            // переводим точки из локальных координат текста в глобальные
            leftTop = m_text.transform.TransformPoint(leftTop);
            rightTop = m_text.transform.TransformPoint(rightTop);
            leftBottom = m_text.transform.TransformPoint(leftBottom);
            rightBottom = m_text.transform.TransformPoint(rightBottom);
            
            // рисуем линии
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
            Gizmos.DrawLine(leftBottom, leftTop);
        }
    }

    /// <summary>
    /// Creates the sprite with four frame rows and a centred hot spot. It then adds a child label 1
    /// unit nearer on z, centred, with size 15, a font loaded from Resources and that font's
    /// material in white. The label starts with the text "name" whatever name is passed.
    /// </summary>
    public static TextButton Create(string name, Shader shader, Texture texture, Transform parent = null)
    {
        GameObject goSprite = new GameObject(name);
        goSprite.transform.parent = parent;

        TextButton btnSprite = goSprite.AddComponent<TextButton>();
        btnSprite.Init(shader, texture);
        btnSprite.rowsCount = 4;

        btnSprite.HotSpotToCenter();
        btnSprite.Resize();

        // force colliders to rebuild
        MeshCollider col = goSprite.GetComponent<MeshCollider>();
        col.enabled = false;
        col.enabled = true;
        
        GameObject goText = new GameObject("name");
        goText.transform.parent = goSprite.transform;
        goText.transform.localPosition = new Vector3(0, 0, -1);
        TextMesh textMesh = goText.AddComponent<TextMesh>();
        textMesh.text = "name";
        textMesh.font = (Font)Resources.Load("gui/font/psicopatologia");
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.alignment = TextAlignment.Center;
        textMesh.characterSize = 15;
        btnSprite.m_text = textMesh;

        MeshRenderer meshRenderer = GameObjectExtensions.GetComponent<MeshRenderer>(goText);
        meshRenderer.castShadows = true;
        meshRenderer.receiveShadows = true;
        meshRenderer.material = textMesh.font.material;
        meshRenderer.material.color = new Color32(255, 255, 255, 255);

        return btnSprite;
    }

    /// <summary>
    /// Same as the first Create but with an explicit size and no parent. A size of 200 by 60 gives
    /// a hot spot of (100, 30).
    /// </summary>
    public static TextButton Create(string name, Shader shader, Texture texture, Vector2 iSize)
    {
        GameObject goSprite = new GameObject(name);

        TextButton btnSprite = goSprite.AddComponent<TextButton>();
        btnSprite.Init(shader, texture);
        btnSprite.rowsCount = 4;

        btnSprite.hotSpot = iSize / 2f;
        btnSprite.width = iSize.x;
        btnSprite.height = iSize.y;
        btnSprite.Resize();

        // force colliders to rebuild
        MeshCollider col = goSprite.GetComponent<MeshCollider>();
        col.enabled = false;
        col.enabled = true;

        GameObject goText = new GameObject("name");
        goText.transform.parent = goSprite.transform;
        goText.transform.localPosition = new Vector3(0, 0, -1);
        TextMesh textMesh = goText.AddComponent<TextMesh>();
        textMesh.text = "name";
        textMesh.font = (Font)Resources.Load("gui/font/psicopatologia");
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.alignment = TextAlignment.Center;
        textMesh.characterSize = 15;
        btnSprite.m_text = textMesh;

        MeshRenderer meshRenderer = GameObjectExtensions.GetComponent<MeshRenderer>(goText);
        meshRenderer.castShadows = true;
        meshRenderer.receiveShadows = true;
        meshRenderer.material = textMesh.font.material;
        meshRenderer.material.color = new Color32(255, 255, 255, 255);

        return btnSprite;
    }

    public override GameElement CloneElement()
    {
        return Clone();
    }

    /// <summary>
    /// Builds a new object under the same parent with the same transform, sprite settings, state
    /// and state colours. It then adds a new label copying text, font, sizes, anchor, alignment,
    /// shadows, colour and visibility. m_text must not be null.
    /// </summary>
    public TextButton Clone()
    {
        GameObject go = new GameObject(name + "(clone)");
        go.transform.parent = transform.parent;
        go.transform.localPosition = transform.localPosition;
        go.transform.localScale = transform.localScale;
        go.transform.localRotation = transform.localRotation;

        TextButton btn = go.AddComponent<TextButton>();
        btn.Init(material.shader, texture);
        btn.material.color = material.color;
        btn.width = width;
        btn.height = height;
        btn.hotSpot = hotSpot;
        btn.framesCount = framesCount;
        btn.frame = frame;
        btn.FPS = FPS;
        btn.gameObject.layer = gameObject.layer;
        btn.autoPlayType = autoPlayType;
        btn.enabled = enabled;
        btn.Resize();
        btn.visible = visible;

        btn.m_defaultColor = m_defaultColor;
        btn.m_overColor    = m_overColor   ;
        btn.m_pressedColor = m_pressedColor;
        btn.m_disableColor = m_disableColor;

        // *** text
		GameObject goText = new GameObject(m_text.name);

        goText.transform.parent = btn.transform;
        goText.transform.localPosition = m_text.transform.localPosition;
        goText.transform.localScale = m_text.transform.localScale;
        goText.transform.localRotation = m_text.transform.localRotation;

        btn.m_text = goText.AddComponent<TextMesh>();
        btn.m_text.text = m_text.text;
        btn.m_text.font = m_text.font;
        btn.m_text.fontSize = m_text.fontSize;
        btn.m_text.characterSize = m_text.characterSize;
        btn.m_text.anchor = m_text.anchor;
        btn.m_text.alignment = m_text.alignment;
        btn.m_text.characterSize = m_text.characterSize;

        MeshRenderer meshRenderer = GameObjectExtensions.GetComponent<MeshRenderer>(goText);
        meshRenderer.castShadows = m_text.renderer.castShadows;
        meshRenderer.receiveShadows = m_text.renderer.receiveShadows;
        // The font material is assigned as shared first. Reading material then gives this renderer
        // its own copy, so setting its colour leaves other labels unchanged.
        meshRenderer.sharedMaterial = m_text.font.material;
        meshRenderer.material.color = m_text.renderer.material.color;
        meshRenderer.enabled = m_text.renderer.enabled;
        // ****

        return btn;
    }
}
