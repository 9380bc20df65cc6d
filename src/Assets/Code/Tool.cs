/*
 * Describes one inventory item: its name, display name, icon and image texture paths, usage state,
 * and piece counts for tools built from parts. Textures are looked up on each access through
 * WebPTexturesCache, with a placeholder fallback. Tools.Add clones a registered template into the
 * current profile, so each profile holds its own instance.
 */
using UnityEngine;

public class Tool  {

	private string m_imagePath;
	private string m_iconPath;
	private string m_name;
	private string m_localizedName;
	private int m_piecesFound;
	private bool m_flying;
	/// <summary>
	/// Defaults to Tool.State.Fresh. ApplyToolTask sets it to 0 after a single use, and Tools
	/// treats only 1 as alive.
	/// </summary>
	private int m_state = 1;
	/// <summary>
	/// Number of parts needed; 1 means the tool is whole.
	/// </summary>
	private int m_pieces = 1;

	// values of state: a fresh tool is alive in the inventory, a spent one is gone from it
	public static class State {
		public const int NotFound = 0;
		public const int Fresh = 1;
	}

	public Tool(string name, string iconTextureName, string imageTextureName) {
		m_name = name;
        m_localizedName = name;
		m_iconPath = iconTextureName;
		m_imagePath = imageTextureName;
	}

    private Tool() {
    }

    /// <summary>
    /// The copy starts Fresh with the template's name, paths and piece count, while piecesFound and
    /// flying take their defaults of 0 and false.
    /// </summary>
    public Tool Clone() {
        return new Tool {
            m_name = m_name,
            m_localizedName = m_localizedName,
            m_state = 1,
            m_imagePath = m_imagePath,
            m_iconPath = m_iconPath,
            pieces = this.pieces
        };
    }

	public string name {
		get {
			return m_name;
		}
		set {
			m_name = value;
		}
	}

    public string localizedName {
        get {
            return m_localizedName;
        }
        set {
            m_localizedName = value;
        }
    }

    public int state {
		get {
			return m_state;
		}
		set {
			m_state = value;
		}
	}

	public Texture icon {
		get {
            // A missing texture falls back to a shared placeholder path.
            Texture _icon = WebPTexturesCache.GetTextureEx(m_iconPath);
                if (_icon == null) {
                    _icon = WebPTexturesCache.GetTextureEx("zaldano_shared_res/tools/dummy_item_icon");
                }
			return _icon;
		}
	}

	public Texture image {
		get {
            Texture _image = WebPTexturesCache.GetTextureEx(m_imagePath);
                if (_image == null) {
                    _image = WebPTexturesCache.GetTextureEx("zaldano_shared_res/tools/dummy_item");
                }
			return _image;
		}
	}

    public int pieces {
        get {
            return m_pieces;
        }
        set {
            m_pieces = value;
        }
    }

    public int piecesFound {
        get {
            return m_piecesFound;
        }
        set {
            m_piecesFound = value;
        }
    }

    public bool flying {
        get {
            return m_flying;
        }
        set {
            m_flying = value;
        }
    }
}
