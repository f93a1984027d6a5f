// Strongly typed resources of StyleModification.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace StyleModification.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("StyleModification.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        internal static string Separator => ResourceManager.GetString("Separator", resourceCulture);
        internal static string DecimalSeperator => ResourceManager.GetString("DecimalSeperator", resourceCulture);
        internal static System.Drawing.Bitmap CK_Mod_Icon_32 => (System.Drawing.Bitmap)ResourceManager.GetObject("CK_Mod_Icon_32", resourceCulture);
    }
}
