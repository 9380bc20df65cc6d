/*
 * Keeps a lazily built registry of tool templates and wraps the current profile's inventory.
 * Templates live in s_tools and are used only when Add clones them. Every lookup, state check and
 * removal goes to Profiles.current, so the registry is not consulted for a tool once it is owned.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Tools {
	/// <summary>
	/// Created on the first call to Registered and seeded with a placeholder tool of two pieces.
	/// </summary>
	static Dictionary<string, Tool> s_tools = null;

	// ids of registered tools (App._RegisterTools)
	public const string CLEAN_ROPE = "01_clean_rope";
	public const string DIRTY_ROPE = "02_dirty_rope";
	public const string GLUE = "21_glue";
	public const string ASTRO_VALVE = "22_astro_valve";
	public const string ASTRO_PART = "23_astropart";
	public const string KETTLE = "24_kettle";
	public const string LENS = "25_lens";
	public const string OCULAR = "25_ocular";

	public static class Item {
		public const string Decipher = "09_decipher";
	}

	static void Create() {
		s_tools = new Dictionary<string, Tool>();
        RegisterTool(new Tool("dummy", "zaldano_shared_res/tools/dummy_item_icon", "zaldano_shared_res/tools/dummy_item") { pieces = 2 });
    }

    public static void RegisterTool(Tool tool) {
        // Dictionary.Add throws ArgumentException if a tool with the same name is already
        // registered.
        Registered().Add(tool.name, tool);
    }

	public static Dictionary<string, Tool> Registered() {
		if (s_tools == null) {
			Create();
		}
		return s_tools;
	}

    public static string[] GetAll() {
        return Profiles.current.GetTools();
    }

    /// <summary>
    /// A tool counts as alive only with state 1; used tools stay owned with another state.
    /// </summary>
    public static List<Tool> GetAllAlive() {
        List<Tool> liveTools = new List<Tool>();
        string[] names = Profiles.current.GetTools();
        foreach (string name in names) {
            Tool t = Get(name);
            if (t.state == 1) {
                liveTools.Add(t);
            }
        }
        return liveTools;
    }

    public static List<string> GetAllAliveNames() {
        List<string> liveTools = new List<string>();
        string[] names = Profiles.current.GetTools();
        foreach (string name in names) {
            Tool t = Get(name);
            if (t.state == 1) {
                liveTools.Add(t.name);
            }
        }
        return liveTools;
    }

    public static Tool Get(string name) {
        return Profiles.current.GetTool(name);
    }

    public static bool Have(string name) {
        return Profiles.current.GetTool(name) != null;
    }

    public static bool HaveAlive(string name) {
        Tool t = Profiles.current.GetTool(name);
        return t != null && t.state == 1;
    }

    public static Tool Add(string name) {
		// Throws KeyNotFoundException for an unregistered name, and the clone starts Fresh
		// whatever the template's state.
		Tool toolToAdd = Registered()[name].Clone();
        Profiles.current.AddTool(toolToAdd);
		return toolToAdd;
    }

    public static void Set(string name, int state) {
        Get(name).state = state;
    }

    public static void Remove(string name) {
        Profiles.current.RemoveTool(name);
    }

    /// <summary>
    /// True for tools that are owned but not alive, such as single-use tools already applied.
    /// </summary>
    public static bool AlreadyBeenUsed(string name) {
        return Have(name) && !HaveAlive(name);
    }

    /// <summary>
    /// Example: a tool of 2 pieces with 1 found is not ready. With 2 found, or as a 1-piece tool,
    /// it is ready if it is alive.
    /// </summary>
    public static bool ReadyToUse(string name) {
        return HaveAlive(name)
               && ((Tools.Get(name).pieces == 1) || (Tools.Get(name).pieces == Tools.Get(name).piecesFound));
    }
}
