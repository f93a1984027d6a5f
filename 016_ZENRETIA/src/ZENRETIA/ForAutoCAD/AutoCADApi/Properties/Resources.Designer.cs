// Strongly typed resources of ZENRETIA.ForAutoCAD.AutoCADApi.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace ZENRETIA.ForAutoCAD.AutoCADApi.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("ZENRETIA.ForAutoCAD.AutoCADApi.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string GetCostsFromZENRETIA => ResourceManager.GetString("GetCostsFromZENRETIA", resourceCulture);
        public static string SelectSourceObject => ResourceManager.GetString("SelectSourceObject", resourceCulture);
        public static string SelectDestinationObjects => ResourceManager.GetString("SelectDestinationObjects", resourceCulture);
        public static string SelectEntityOfType => ResourceManager.GetString("SelectEntityOfType", resourceCulture);
        public static string PromptOverwriteMessage => ResourceManager.GetString("PromptOverwriteMessage", resourceCulture);
        public static string Yes => ResourceManager.GetString("Yes", resourceCulture);
        public static string No => ResourceManager.GetString("No", resourceCulture);
    }
}
