/*
 * A sprite that shows a journal page texture and re-runs Init each time a texture is assigned.
 */
using UnityEngine;
using System;

public class JournalPicture : Sprite
{
    [HideInInspector]
    public Texture m_Texture;

    public override void Awake()
    {
        base.Awake();
        Init(null, Texture);

        if (webpTexturePath != String.Empty)
        {
            loadWebPTexture();
            Resize();
        }
    }
    
    public Texture Texture
    {
        get { return m_Texture; }
        // Write through this setter, not the field, so Init refreshes what is shown.
        set
        {
            m_Texture = value;
            // resetdefault
            Init(null, m_Texture);
        }
    }

    public void changePageTexture(Texture texture)
    {
        Texture = texture;
    }

    public void resetPageTexture()
    {
        // Объект текстура страницы обнуляется, загружается фоллбек
        m_Texture = null;
        // Clearing the field directly skips Init, so resetTexture does the reset instead.
        resetTexture();
    }
}
