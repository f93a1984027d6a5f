// Strongly typed resources of GuideLineCheck.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace GuideLineCheck.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("GuideLineCheck.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string Roads => ResourceManager.GetString("Roads", resourceCulture);
        public static string GuideLineCheckStreet => ResourceManager.GetString("GuideLineCheckStreet", resourceCulture);
        public static string DeleteLabels => ResourceManager.GetString("DeleteLabels", resourceCulture);
        public static string Help => ResourceManager.GetString("Help", resourceCulture);
        public static string GuideLineChecking => ResourceManager.GetString("GuideLineChecking", resourceCulture);
        public static System.Drawing.Bitmap richtlinienueberpruefung_32 => (System.Drawing.Bitmap)ResourceManager.GetObject("richtlinienueberpruefung_32", resourceCulture);
        public static System.Drawing.Bitmap Label_delete_16 => (System.Drawing.Bitmap)ResourceManager.GetObject("Label_delete_16", resourceCulture);
        public static System.Drawing.Bitmap question => (System.Drawing.Bitmap)ResourceManager.GetObject("question", resourceCulture);
    }
}
