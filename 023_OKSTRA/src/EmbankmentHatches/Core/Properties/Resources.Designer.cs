// Strongly typed resources of EmbankmentHatches.Core.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace EmbankmentHatches.Core.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("EmbankmentHatches.Core.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        internal static string StartAndEndFailure => ResourceManager.GetString("StartAndEndFailure", resourceCulture);

        internal static string DamLayer => ResourceManager.GetString("DamLayer", resourceCulture);

        internal static string EinschnittLayer => ResourceManager.GetString("EinschnittLayer", resourceCulture);
    }
}
