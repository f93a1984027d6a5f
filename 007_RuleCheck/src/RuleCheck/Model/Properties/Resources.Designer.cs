// Strongly typed resources of RuleCheck.Model.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace RuleCheck.Model.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("RuleCheck.Model.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string TestParameter => ResourceManager.GetString("TestParameter", resourceCulture);
        public static string DetectedDeviation => ResourceManager.GetString("DetectedDeviation", resourceCulture);
        public static string Deviation => ResourceManager.GetString("Deviation", resourceCulture);
        public static string NoDeviation => ResourceManager.GetString("NoDeviation", resourceCulture);
    }
}
