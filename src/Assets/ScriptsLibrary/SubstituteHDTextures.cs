/*
 * Swaps the textures of sprites in a container for high-resolution versions, and loads single
 * textures, trying an HD copy first on HD devices. Textures come from WebPTexturesCache. Unused
 * assets are unloaded after loading and after swapping so replaced textures can be freed.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SubstituteHDTextures {
    private static Dictionary<Texture, List<Sprite>> GetHDTexturesForSubstitute(MonoBehaviourEx container)
    {
        Dictionary<Texture, List<Sprite>> textures = new Dictionary<Texture, List<Sprite>>();
        List<Sprite> sprites = container.GetObjects<Sprite>(true);
        // Groups sprites by loaded texture, so each texture is one key. Sprites are left alone if
        // they lack a texture, have an empty texture name, have no HD path, or their HD load
        // fails.
        foreach (Sprite s in sprites)
        {
            if (s.texture != null && s.texture.name != string.Empty && s.hdTexturePath != null)
            {
                Texture tex = LoadTexture(s.hdTexturePath);
                if (tex != null)
                {
                    if (textures.ContainsKey(tex))
                    {
                        textures[tex].Add(s);
                    }
                    else
                    {
                        textures.Add(tex, new List<Sprite>() { s });
                    }
                }
            }
        }
        Resources.UnloadUnusedAssets();
        return textures;
    }

    public static void Substitute(MonoBehaviourEx container)
    {
        Dictionary<Texture, List<Sprite>> sprites = GetHDTexturesForSubstitute(container);
        foreach (KeyValuePair<Texture, List<Sprite>> sp in sprites)
        {
            foreach (Sprite s in sp.Value)
            {
                s.texture = sp.Key;
            }
        }
        Resources.UnloadUnusedAssets();
    }

    public static void SubstituteIfHDDevice(MonoBehaviourEx container)
    {
        if (App.isHD)
        {
            Substitute(container);
        }
    }

    public static Texture ResourcesLoad(string pathToOriginalTexture)
    {
        Texture img = null;
        if (App.isHD)
        {
            // On HD devices "menu/bg" is tried as "HD/Resources/menu/bg" first, and a failed load
            // falls back to the original path.
            string pathHD = "HD/Resources/" + pathToOriginalTexture;
            img = LoadTexture(pathHD);
        }
        if (img == null)
        {
            img = WebPTexturesCache.GetTextureEx(pathToOriginalTexture);
        }
        return img;
    }

    private static Texture LoadTexture(string path)
    {
        if (path == null)
        {
            Debug.LogWarning("trying to load texture with path == null");
            return null;
        }

        Texture tex = null;
        tex = WebPTexturesCache.GetTextureEx(path);

        return tex;
    }
}
