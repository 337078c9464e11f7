// The maker's thin wrapper over Odin: the inspector attributes its files use (no behaviour) and GlobalConfig<T>.
using System;

namespace Sirenix_Wrapper
{
    public class ReadOnlyAttribute : Attribute { }
    public class ButtonAttribute : Attribute { }
    public class NotNullAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class InlineEditorAttribute : Attribute { }
    public class OdinSerializeAttribute : Attribute { }

    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string i_Group) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string i_Member, object i_Value) { }
    }

    // Derives from Odin's, so GlobalConfig<T>.Instance is one object whichever namespace names it.
    public class GlobalConfig<T> : Sirenix.Utilities.GlobalConfig<T> where T : GlobalConfig<T>, new() { }
}
