// Stand-in for Unity: Camera, the view settings of a camera (kept; nothing is rendered).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float m_aspect = -1f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        // Not Unity API: the game's scripts name the clip planes `far` and `near`.
        public float far { get { return farClipPlane; } set { farClipPlane = value; } }
        public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }

        /// <summary>
        /// Unity's pixelWidth is an int; here it is the unrounded float product, so a 1365-pixel
        /// screen with a rect width of 0.5 gives 682.5.
        /// </summary>
        public float pixelWidth
        {
            get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; }
        }
        public float pixelHeight
        {
            get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; }
        }

        // Width over height of what the camera sees, unless set.
        public float aspect
        {
            get
            {
                if (m_aspect > 0f) return m_aspect;
                float h = pixelHeight;
                return h > 0f ? pixelWidth / h : 1f;
            }
            set { m_aspect = value; }
        }
        public void ResetAspect() { m_aspect = -1f; }

        /// <summary>
        /// Unlike Unity's CopyFrom, which also gives this object the other camera's layer, this
        /// leaves the layer as it is.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            rect = other.rect;
            targetTexture = other.targetTexture;
            m_aspect = other.m_aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // Renders into targetTexture in Unity; nothing is drawn here.
        public void Render() { }
    }
}
