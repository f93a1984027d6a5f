// Strongly typed resources of SurfaceAnalysis.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace SurfaceAnalysis.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("SurfaceAnalysis.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        internal static string Swap => ResourceManager.GetString("Swap", resourceCulture);
        internal static string SwapSurfaceAnalaysisElevationColor => ResourceManager.GetString("SwapSurfaceAnalaysisElevationColor", resourceCulture);
        internal static System.Drawing.Bitmap ChangeL => (System.Drawing.Bitmap)ResourceManager.GetObject("ChangeL", resourceCulture);
        internal static System.Drawing.Bitmap ChangeL_dark => (System.Drawing.Bitmap)ResourceManager.GetObject("ChangeL_dark", resourceCulture);
    }
}
