// Stand-in for Unity: Shader, a named placeholder (Shader.Find gives one instance per name; nothing is compiled).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader(string shaderName)
        {
            name = shaderName;
        }

        public static Shader Find(string name)
        {
            string key = name ?? "";
            Shader shader;
            if (!s_shaders.TryGetValue(key, out shader) || shader == null)
            {
                shader = new Shader(key);
                s_shaders[key] = shader;
            }
            return shader;
        }

        public bool isSupported { get { return true; } }
    }
}
