/*
 * Shows a sequence of images one at a time with left and right arrows, loading each image only
 * when it is reached. Initialize sizes the slot array and loads the first image. Each arrow click
 * loads the neighbour, cross-fades through the virtual SwitchSprites and refreshes arrows and
 * fades via CastVisibleCondition. The outgoing sprite is destroyed 0.26 s later. Subclasses change
 * switching, activation and deactivation through the three virtual hooks.
 */
using System;
using UnityEngine;
using System.IO;

public class ImageViewer : MonoBehaviourEx
{
    [SerializeField] private Button m_btnLeft;
    [SerializeField] private Button m_btnRight;

    /// <summary>
    /// Image n loads from this path, "/", the prefix and n, with n starting at 1.
    /// </summary>
    [SerializeField] private string m_resourcesPath = String.Empty;
    /// <summary>
    /// Must be at least 1, since Initialize fills slot 0 at once.
    /// </summary>
    [SerializeField] private int m_imageCount;
    [SerializeField] private Vector2 m_imageSize = Vector2.zero;
    [SerializeField] private Vector3 m_imagePos = Vector3.zero;
    [SerializeField] private string m_texturesNamePrefix = String.Empty;

    private bool m_resourcesInitialized;
    /// <summary>
    /// One slot per image; usually only the shown image and one still fading out are loaded, and
    /// other slots stay null.
    /// </summary>
    private Sprite[] m_images;
    private int m_index;

    /// <summary>
    /// Null when the array is not built or the index is past its end; it can also return an empty
    /// slot.
    /// </summary>
    public Sprite CurrentImage
    {
        get
        {
            return (m_images != null && m_index < m_images.Length) ? m_images[m_index] : null;
        }
    }

    protected virtual void Start()
    {
        Initialize();
        CastVisibleCondition();

        // At index 0 the click only hides the arrow. Otherwise it steps back, reloads that image
        // into its slot, cross-fades, and schedules removal of the old sprite. The hidden sprite
        // and its index are copied so the timer acts on this click's pair.
        m_btnLeft.onMouseClick += delegate(MouseResponder a) 
        {
            if (m_index == 0)
            {
                m_btnLeft.Hide();
            }
            if (m_index > 0)
            {
                m_btnRight.Show();

                m_index--;
                String imagePath = m_resourcesPath + "/" + m_texturesNamePrefix + (m_index + 1);

                m_images[m_index] = LoadSprite(imagePath);

                SwitchSprites(m_images[m_index], m_images[m_index + 1]);
                CastVisibleCondition();
                Sprite hidden = m_images[m_index + 1];
                int hiddenIndex = m_index + 1;
                AddTimer(.26f, delegate(Timer t)
                {
                    DestroyHiddenSprite(hidden, hiddenIndex);
                });
                
            }
        };

        m_btnRight.onMouseClick += delegate(MouseResponder a)
        {
            // Mirrors the left arrow at the last index.
            if (m_index == m_images.Length - 1)
            {
                m_btnRight.Hide();
            }
            if (m_index < m_images.Length - 1)
            {
                m_btnLeft.Show();
                m_index++;
                String imagePath = m_resourcesPath + "/" + m_texturesNamePrefix + (m_index + 1);
                      
                m_images[m_index] = LoadSprite(imagePath);                

                SwitchSprites(m_images[m_index], m_images[m_index - 1]);
                CastVisibleCondition();
                Sprite hidden = m_images[m_index - 1];
                int hiddenIndex = m_index - 1;
                AddTimer(.26f, delegate(Timer t)
                {
                    DestroyHiddenSprite(hidden, hiddenIndex);
                });
            }
        };
    }

    /// <summary>
    /// Tries the WebP texture cache first and falls back to Resources.Load.
    /// </summary>
    private Sprite LoadSprite(string spritePath)
    {
        Texture tex = null;
        tex = (WebPTexturesCache.GetTextureEx(spritePath) as Texture);
        if(tex == null) 
        {
            tex = Resources.Load(spritePath) as Texture;
        }

        return CreateImage(tex);
    }

    private void DestroySprite(Sprite sp, int index)
    {
        if (m_images[index] != null && m_images[index].gameObject != null)
        {
            GameObject.Destroy(m_images[index].gameObject);

            m_images[index] = null;
        }
    }

    /// <summary>
    /// Runs after the fade. If the slot still holds the faded sprite and the viewer has not
    /// returned to it, the sprite is destroyed and the slot cleared. If quick clicks reloaded the
    /// slot with a new sprite, the old one is destroyed directly. For example, going 1 → 2 → 1
    /// within 0.26 s reloads slot 1, so the first timer finds a different sprite there.
    /// </summary>
    private void DestroyHiddenSprite(Sprite hidden, int hiddenIndex)
    {
        if (m_images[hiddenIndex] == hidden)
        {
            if (hiddenIndex != m_index)
                DestroySprite(hidden, hiddenIndex);
        }
        else if (hidden != null && hidden.gameObject != null)
        {
            GameObject.Destroy(hidden.gameObject);
        }
    }

    protected virtual void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        forShow.ShowAndFadeIn();
        forHide.FadeOutAndHide();
    }

    protected virtual void ActivateImage(Sprite image)
    {
        image.FadeIn();
    }

    protected virtual void DeactivateImage(Sprite image)
    {
        image.FadeOut();
    }

    /// <summary>
    /// Sets the arrows from the index bounds, fades out every loaded image, then fades in the
    /// current one if it is loaded.
    /// </summary>
    private void CastVisibleCondition()
    {
        if (m_images == null || !m_resourcesInitialized) return;

        m_btnLeft.Show();
        m_btnRight.Show();

        if (m_index >= m_images.Length - 1)
        {
            m_btnRight.Hide();
        }

        if (m_index <= 0)
        {
            m_btnLeft.Hide();
        }

        if (m_images.Length > 0)
        {
            for (int i = 0; i < m_images.Length; i++)
            {
                if (m_images[i] != null)
                {
                    DeactivateImage(m_images[i]);
                }
            }
            if(m_images[m_index])
                ActivateImage(m_images[m_index]);
        }
    }    

    private void Initialize()
    {
        if (!m_resourcesInitialized)
        {
            m_images = new Sprite[m_imageCount];
            m_images[0] = LoadSprite(m_resourcesPath + "/" + m_texturesNamePrefix +"1");

            m_resourcesInitialized = true;
        }
    }

    /// <summary>
    /// New sprites start transparent and click-through, centred at m_imagePos under this viewer,
    /// with any mesh collider removed; fading in makes them visible.
    /// </summary>
    private Sprite CreateImage(Texture texture)
    {
        Sprite image = Sprite.Create(texture.name, Shader.Find("vexillum/Sprites/Normal"), texture, m_imageSize);
        image.transform.parent = transform;
        image.transform.localScale = Vector3.one;
        image.HotSpotToCenter();
        image.transform.localPosition = m_imagePos;
        image.Resize();
        image.ignoreMouse = true;
        image.omitColliderAutoCreation = true;
        image.opacity = 0;
        MeshCollider meshCollider = image.GetComponent<MeshCollider>();
        if (meshCollider)
            GameObject.Destroy(meshCollider);
        return image;
    }

    public void Hide()
    {
        m_btnLeft.Hide();
        m_btnRight.Hide();
        if (CurrentImage != null)
            CurrentImage.Hide();
    }

    /// <summary>
    /// Shows both arrows, then CastVisibleCondition hides whichever one the index rules out.
    /// </summary>
    public void Show()
    {
        m_btnLeft.Show();
        m_btnRight.Show();
        CastVisibleCondition();
        if (CurrentImage != null)
            CurrentImage.Show();
    }
}
