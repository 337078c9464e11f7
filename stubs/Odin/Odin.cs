// Stand-in for Odin Inspector (Sirenix): its inspector attributes, which carry no behaviour here, and GlobalConfig<T>.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Sirenix.OdinInspector
{
    public class ReadOnlyAttribute : Attribute { }
    public class ButtonAttribute : Attribute { }
    public class NotNullAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class EnumToggleButtonsAttribute : Attribute { }
    public class HideMonoScriptAttribute : Attribute { }
    public class HideReferenceObjectPickerAttribute : Attribute { }
    public class InlineEditorAttribute : Attribute { }

    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float i_Order) { }
    }

    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string i_Group) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string i_Member, object i_Value) { }
    }
}

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    public class GlobalConfigAttribute : Attribute
    {
        internal readonly string m_Path;
        public bool UseAsset;

        public GlobalConfigAttribute(string i_Path)
        {
            m_Path = i_Path;
        }
    }

    // A config asset loaded once: from <its GlobalConfig path>/<TypeName>.json under the working folder when that
    // file exists (public fields), else a new T with the class's own defaults.
    public class GlobalConfig<T> : UnityEngine.ScriptableObject where T : GlobalConfig<T>, new()
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    string path = Path.Combine(Directory.GetCurrentDirectory(),
                        typeof(T).GetCustomAttribute<GlobalConfigAttribute>()?.m_Path ?? "", typeof(T).Name + ".json");
                    s_Instance = File.Exists(path)
                        ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true })
                        : new T();
                }
                return s_Instance;
            }
        }
    }
}
