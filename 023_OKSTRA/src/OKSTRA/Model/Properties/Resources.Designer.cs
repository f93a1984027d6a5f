// Strongly typed access to the resources in Resources.resx (string texts, placeholder images).
namespace OKSTRA.Model.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() { }
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OKSTRA.Model.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        internal static global::System.Drawing.Bitmap LineImg => (global::System.Drawing.Bitmap)ResourceManager.GetObject("LineImg", resourceCulture);
        internal static global::System.Drawing.Bitmap hatchicon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("hatchicon", resourceCulture);
        internal static global::System.Drawing.Bitmap point => (global::System.Drawing.Bitmap)ResourceManager.GetObject("point", resourceCulture);
    }
}
