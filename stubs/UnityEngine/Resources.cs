// Stand-in for Unity: Resources.Load from every folder named Resources under src/; TextAsset. A missing
// texture, font, shader, material, sound or prefab loads as a blank placeholder of that type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        string m_text;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes ?? new byte[0];
        }

        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get {
                if (m_text == null) {
                    using (StreamReader r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true)) {
                        m_text = r.ReadToEnd();
                    }
                }
                return m_text;
            }
        }

        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml", ".srt", ".ini", ".fnt" };

        static List<string> s_folders;
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.Ordinal);

        internal static void ClearFolders() { s_folders = null; }

        internal static void Reset()
        {
            s_cache.Clear();
            s_folders = null;
        }

        static List<string> Folders
        {
            get {
                if (s_folders == null) {
                    s_folders = new List<string>();
                    string root = Engine.SourceRoot;
                    if (Directory.Exists(root)) {
                        if (Path.GetFileName(root) == "Resources") {
                            s_folders.Add(root);
                        }
                        foreach (string d in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories)) {
                            s_folders.Add(d);
                        }
                        s_folders.Sort(StringComparer.Ordinal);
                    }
                }
                return s_folders;
            }
        }

        // The file for a Resources path (no extension), or null.
        static string FindFile(string path)
        {
            string rel = path.Replace('\\', '/').TrimStart('/');
            foreach (string folder in Folders) {
                string full = Path.Combine(folder, rel.Replace('/', Path.DirectorySeparatorChar));
                string dir = Path.GetDirectoryName(full);
                if (!Directory.Exists(dir)) {
                    continue;
                }
                string stem = Path.GetFileName(full);
                foreach (string f in Directory.EnumerateFiles(dir, stem + ".*")) {
                    if (Path.GetFileNameWithoutExtension(f) == stem && IsAsset(f)) {
                        return f;
                    }
                }
            }
            return null;
        }

        static bool IsAsset(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext != ".cs" && ext != ".meta";
        }

        static bool IsText(string file)
        {
            return Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
        }

        static string LastPart(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int slash = p.LastIndexOf('/');
            return slash < 0 ? p : p.Substring(slash + 1);
        }

        static Object LoadFile(string file, string path)
        {
            if (IsText(file)) {
                return new TextAsset(LastPart(path), File.ReadAllBytes(file));
            }
            // an image, sound, font ... that is there: a placeholder of the matching kind
            string ext = Path.GetExtension(file).ToLowerInvariant();
            switch (ext) {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".tif": case ".dds":
                    // An existing image gives a blank texture and its pixels are never read from
                    // the file, unlike Unity, which loads the image itself.
                    return Placeholder(typeof(Texture2D), LastPart(path));
                case ".ttf": case ".otf":
                    return Placeholder(typeof(Font), LastPart(path));
                case ".wav": case ".ogg": case ".mp3": case ".aif": case ".aiff":
                    return Placeholder(typeof(AudioClip), LastPart(path));
                case ".shader":
                    return Placeholder(typeof(Shader), LastPart(path));
                case ".mat":
                    return Placeholder(typeof(Material), LastPart(path));
                case ".prefab":
                    return Placeholder(typeof(GameObject), LastPart(path));
            }
            return new TextAsset(LastPart(path), File.ReadAllBytes(file));
        }

        // The placeholder type for an untyped Load of a missing asset, from how the game's callers use it.
        static Type GuessType(string path)
        {
            string p = path.Replace('\\', '/').ToLowerInvariant();
            if (p.Contains("font/") || p.Contains("fonts/")) {
                return typeof(Font);
            }
            if (p.Contains("shader")) {
                return typeof(Shader);
            }
            if (p.StartsWith("particles/") || p.StartsWith("knowledge_pieces/") || p.Contains("prefab")) {
                return typeof(GameObject);
            }
            if (p.StartsWith("text/") || p.StartsWith("misc/") || p.Contains("/scenario/") || p.Contains("localization")) {
                return null;    // text: a missing text is null
            }
            return typeof(Texture2D);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            LevelTable.Entry prefab;
            if (type == typeof(GameObject) && LevelTable.Prefabs.TryGetValue(path, out prefab)) {
                return Cached("prefab|" + path, () => LevelLoader.MakePrefab(LastPart(path), prefab));
            }
            string file = FindFile(path);
            if (file != null) {
                Object loaded = Cached("file|" + path, () => LoadFile(file, path));
                return loaded != null && type.IsInstanceOfType(loaded) ? loaded : null;
            }
            // For a missing asset Unity gives null whatever the type asked for. This stub gives a
            // placeholder instead. An untyped load takes its type from the path, and only text
            // paths give null.
            Type placeholderType = type == typeof(Object) ? GuessType(path) : type;
            if (placeholderType == null) {
                return null;
            }
            Object ret = Cached(placeholderType.FullName + "|" + path, () => Placeholder(placeholderType, LastPart(path)));
            return ret != null && type.IsInstanceOfType(ret) ? ret : null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (s_cache.TryGetValue(key, out o) && Object.IsAlive(o)) {
                return o;
            }
            o = make();
            if (o != null) {
                s_cache[key] = o;
            }
            return o;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] ret = new T[all.Length];
            for (int i = 0; i < all.Length; ++i) {
                ret[i] = (T)all[i];
            }
            return ret;
        }

        // Every asset that is there in that folder (and below it), in every Resources folder.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            List<Object> ret = new List<Object>();
            string rel = (path ?? "").Replace('\\', '/').Trim('/');
            foreach (string folder in Folders) {
                string dir = rel.Length == 0 ? folder : Path.Combine(folder, rel.Replace('/', Path.DirectorySeparatorChar));
                if (!Directory.Exists(dir)) {
                    continue;
                }
                List<string> files = new List<string>(Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files) {
                    if (!IsAsset(f)) {
                        continue;
                    }
                    string relFile = Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/');
                    string assetPath = relFile.Substring(0, relFile.Length - Path.GetExtension(relFile).Length);
                    Object o = Load(assetPath, type);
                    if (o != null && !ret.Contains(o)) {
                        ret.Add(o);
                    }
                }
            }
            return ret.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing in this stub and just returns a new operation; Unity frees the
            // assets that nothing references any more.
            return new AsyncOperation();
        }

        /// <summary>
        /// Does nothing in this stub; Unity frees the asset's loaded data and reads it in again
        /// when the asset is next accessed.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        // A blank asset of the given type, named `name` (also used for a level's placeholder fields).
        // A GameObject placeholder is a prefab: a template outside the scene, for Instantiate.
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) {
                return GameObject.CreateAsset(name);
            }
            if (type == typeof(Texture) || type == typeof(Object)) {
                type = typeof(Texture2D);
            }
            if (type == typeof(Shader)) {
                return Shader.Find(name);
            }
            if (type == typeof(Material)) {
                Material m = new Material(Shader.Find("Diffuse"));
                m.name = name;
                return m;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) {
                return null;
            }
            Object o = Construct(type);
            if (o != null) {
                o.name = name;
            }
            return o;
        }

        const int PlaceholderTextureSize = 100;

        // The parameterless constructor (any access level), else the shortest one with plain arguments.
        static Object Construct(Type type)
        {
            try {
                ConstructorInfo best = null;
                foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (best == null || c.GetParameters().Length < best.GetParameters().Length) {
                        best = c;
                    }
                }
                if (best == null) {
                    return null;
                }
                ParameterInfo[] ps = best.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; ++i) {
                    Type pt = ps[i].ParameterType;
                    if (pt == typeof(int)) {
                        args[i] = PlaceholderTextureSize;
                    } else if (pt == typeof(string)) {
                        args[i] = "";
                    } else if (pt.IsValueType) {
                        args[i] = Activator.CreateInstance(pt);
                    } else {
                        args[i] = null;
                    }
                }
                return (Object)best.Invoke(args);
            } catch (Exception e) {
                Debug.LogWarning("cannot make a placeholder " + type.Name + ": " + (e.InnerException ?? e).Message);
                return null;
            }
        }
    }
}
