// Stand-in for Unity's Material (UnityEngine): named colour and float properties, kept to be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        /// <summary>The colour last set under this name; clear black if none was.</summary>
        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out Color value) ? value : new Color();
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        /// <summary>The float last set under this name; 0 if none was.</summary>
        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }
}
