// Stand-in for Unity's rendering and audio: Renderer, MeshRenderer, Material, ParticleSystem, Light, Sprite, AudioClip, AudioSource, CanvasGroup. They keep state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        [NonSerialized] private bool m_Instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                m_Instanced = false;
            }
        }

        /// <summary>As Unity: the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    m_Instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_Instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Named colours (unset: white) and floats (unset: 0).</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors;
        private readonly Dictionary<string, float> m_Floats;

        public Material(string i_Name)
        {
            name = i_Name;
            m_Colors = new Dictionary<string, Color>();
            m_Floats = new Dictionary<string, float>();
        }

        public Material(Material i_Source)
        {
            name = i_Source.name + " (Instance)";
            m_Colors = new Dictionary<string, Color>(i_Source.m_Colors);
            m_Floats = new Dictionary<string, float>(i_Source.m_Floats);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string i_Name) => m_Colors.TryGetValue(i_Name, out Color c) ? c : Color.white;
        public void SetColor(string i_Name, Color i_Value) => m_Colors[i_Name] = i_Value;
        public float GetFloat(string i_Name) => m_Floats.TryGetValue(i_Name, out float f) ? f : 0;
        public void SetFloat(string i_Name, float i_Value) => m_Floats[i_Name] = i_Value;
    }

    /// <summary>Play and Stop also reach the systems under it, as Unity's withChildren default.</summary>
    public class ParticleSystem : Component
    {
        private bool m_IsPlaying;

        public bool isPlaying => m_IsPlaying;

        public void Play() => SetPlaying(true);
        public void Stop() => SetPlaying(false);

        private void SetPlaying(bool i_Value)
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.m_IsPlaying = i_Value;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Prints `sfx <clip>`; a disabled or inactive source plays nothing.</summary>
        public void PlayOneShot(AudioClip i_Clip)
        {
            if (i_Clip != null && isActiveAndEnabled)
            {
                Console.WriteLine("sfx " + i_Clip.name);
            }
        }
    }

    /// <summary>Interactable gates the Selectables under it; blocksRaycasts false lets no pointer reach them.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        internal override bool IsUI => true;
    }
}
