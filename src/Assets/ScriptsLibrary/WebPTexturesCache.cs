/*
 * Loads textures from packed .shp files through MediaPackLoader when App.is_textures_compressed is
 * set, and from Resources otherwise. Packed loads are cached by the given filename with weak
 * references, so the cache never keeps a texture alive. CleanupCache drops entries whose target is
 * gone, and both loaders share this one cache.
 */
using System.Collections.Generic;
using UnityEngine;

public static class WebPTexturesCache {
	private static Dictionary<string, System.WeakReference> s_texturesCache = new Dictionary<string, System.WeakReference>();

	public static void CleanupCache() {
		List<string> removeKeys = new List<string>();
		foreach (KeyValuePair<string, System.WeakReference> pair in s_texturesCache) {
			if (!pair.Value.IsAlive) {
				removeKeys.Add(pair.Key);
			}
		}
		foreach (string key in removeKeys) {
			s_texturesCache.Remove(key);
		}
	}

	private static Texture2D GetCachedTexture(string filename) {
		if (s_texturesCache.ContainsKey(filename)) {
			// May return a destroyed texture still held weakly; callers compare with Unity's ==,
			// which treats it as null and reloads.
			return s_texturesCache[filename].Target as Texture2D;
		}
		return null;
	}

	public static Texture2D GetTextureEx(string filename) {
			if (App.is_textures_compressed) {

				Texture2D texture = GetCachedTexture(filename);
				if (texture == null) {
				    string path="out/textures/Assets/ResourcesEx/" + filename + ".shp";

				    if (App.isHD)
				    {
				        path = "out/textures/Assets/ResourcesEx/" + filename + ".shp";
				    }
				    else
				    {
                        path = "out/textures/additional_assets/textures/ssd/ResourcesEx/" + filename + ".shp";
				    }
                    Debug.Log(path);
                    texture = MediaPackLoader.GetTexture(path);
                    
                    
                    if (texture)
                    {
						// Named after the last path segment: "ui/menu/bg" becomes "bg", and a name
						// with no '/' is kept whole.
						texture.name = filename.Substring(filename.LastIndexOf("/") + 1);
						texture.wrapMode=TextureWrapMode.Clamp;
						s_texturesCache[filename] = new System.WeakReference(texture);
 				    }

				}

				return texture;

			} else {

				// Resources loads are not put in the weak cache.
				return Resources.Load(filename) as Texture2D;
			}

	}

    public static Texture2D GetTexture(string filename)
    {
        Texture2D texture = GetCachedTexture(filename);
        if (App.is_textures_compressed)
        {
            
            if (texture == null)
            {
                // Unlike GetTextureEx, the filename is the full path with no prefix or suffix, yet
                // it uses the same cache key.
                string path = filename;
                texture = MediaPackLoader.GetTexture(path);
                    
                    
                if (texture)
                {
                    texture.name = filename.Substring(filename.LastIndexOf("/") + 1);
                    texture.wrapMode=TextureWrapMode.Clamp;
                    s_texturesCache[filename] = new System.WeakReference(texture);
                }
            }
              
        }
        else
        {
            
            return Resources.Load(filename) as Texture2D;
        }

      
        return texture;
    }

}
