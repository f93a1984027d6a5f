// Strongly typed resources of ViewPortLabeling.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace ViewPortLabeling.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("ViewPortLabeling.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string Create => ResourceManager.GetString("Create", resourceCulture);
        public static string Edit => ResourceManager.GetString("Edit", resourceCulture);
        public static string PickViewPort => ResourceManager.GetString("PickViewPort", resourceCulture);
    }
}
