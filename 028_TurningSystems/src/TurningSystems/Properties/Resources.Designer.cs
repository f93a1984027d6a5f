//------------------------------------------------------------------------------
// Strongly typed access to Properties/Resources.resx (the strings and ribbon icons of the add-in).
//------------------------------------------------------------------------------

namespace TurningSystems.Properties {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TurningSystems.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        public static string TxtMeter {
            get {
                return ResourceManager.GetString("TxtMeter", resourceCulture);
            }
        }

        public static string TxtGon {
            get {
                return ResourceManager.GetString("TxtGon", resourceCulture);
            }
        }

        public static string TxtStandard {
            get {
                return ResourceManager.GetString("TxtStandard", resourceCulture);
            }
        }

        public static string TxtNoCorridor {
            get {
                return ResourceManager.GetString("TxtNoCorridor", resourceCulture);
            }
        }

        public static string TxtTSSystem1 {
            get {
                return ResourceManager.GetString("TxtTSSystem1", resourceCulture);
            }
        }

        public static string TxtTSSystem2 {
            get {
                return ResourceManager.GetString("TxtTSSystem2", resourceCulture);
            }
        }

        public static string TxtTSSystem3 {
            get {
                return ResourceManager.GetString("TxtTSSystem3", resourceCulture);
            }
        }

        public static string TxtTSSystem4 {
            get {
                return ResourceManager.GetString("TxtTSSystem4", resourceCulture);
            }
        }

        public static string TxtTSSystem5 {
            get {
                return ResourceManager.GetString("TxtTSSystem5", resourceCulture);
            }
        }

        public static string TxtTSSystem6 {
            get {
                return ResourceManager.GetString("TxtTSSystem6", resourceCulture);
            }
        }

        public static string TxtTSSystem7 {
            get {
                return ResourceManager.GetString("TxtTSSystem7", resourceCulture);
            }
        }

        public static string TxtTSSystem8 {
            get {
                return ResourceManager.GetString("TxtTSSystem8", resourceCulture);
            }
        }

        public static string MsgAssemblyExists {
            get {
                return ResourceManager.GetString("MsgAssemblyExists", resourceCulture);
            }
        }

        public static string MsgCannotCreateCorridor {
            get {
                return ResourceManager.GetString("MsgCannotCreateCorridor", resourceCulture);
            }
        }

        public static string MsgCannotFindRightSideAlignment {
            get {
                return ResourceManager.GetString("MsgCannotFindRightSideAlignment", resourceCulture);
            }
        }

        public static string MsgCannotFindSideAlignment {
            get {
                return ResourceManager.GetString("MsgCannotFindSideAlignment", resourceCulture);
            }
        }

        public static string MsgInvalidAssemblySetFile {
            get {
                return ResourceManager.GetString("MsgInvalidAssemblySetFile", resourceCulture);
            }
        }

        public static string MsgInvalidCK {
            get {
                return ResourceManager.GetString("MsgInvalidCK", resourceCulture);
            }
        }

        public static string MsgNoEditableLayerFound {
            get {
                return ResourceManager.GetString("MsgNoEditableLayerFound", resourceCulture);
            }
        }

        public static string MsgNotValidTSAlignment {
            get {
                return ResourceManager.GetString("MsgNotValidTSAlignment", resourceCulture);
            }
        }

        public static string MsgSelectAlignment {
            get {
                return ResourceManager.GetString("MsgSelectAlignment", resourceCulture);
            }
        }

        public static string ErrorNoAlignmentSelected {
            get {
                return ResourceManager.GetString("ErrorNoAlignmentSelected", resourceCulture);
            }
        }

        public static string TxtCreate {
            get {
                return ResourceManager.GetString("TxtCreate", resourceCulture);
            }
        }

        public static string TxtDelete {
            get {
                return ResourceManager.GetString("TxtDelete", resourceCulture);
            }
        }

        public static string TxtChange {
            get {
                return ResourceManager.GetString("TxtChange", resourceCulture);
            }
        }

        public static string TooltipCreate {
            get {
                return ResourceManager.GetString("TooltipCreate", resourceCulture);
            }
        }

        public static string TooltipDelete {
            get {
                return ResourceManager.GetString("TooltipDelete", resourceCulture);
            }
        }

        public static string TooltipChange {
            get {
                return ResourceManager.GetString("TooltipChange", resourceCulture);
            }
        }

        public static string TxtAlignment {
            get {
                return ResourceManager.GetString("TxtAlignment", resourceCulture);
            }
        }

        public static string TxtExisting {
            get {
                return ResourceManager.GetString("TxtExisting", resourceCulture);
            }
        }

        public static string TxtRestrictedArea {
            get {
                return ResourceManager.GetString("TxtRestrictedArea", resourceCulture);
            }
        }

        public static string TxtTurningSystem {
            get {
                return ResourceManager.GetString("TxtTurningSystem", resourceCulture);
            }
        }

        public static string TxtCentralIsland {
            get {
                return ResourceManager.GetString("TxtCentralIsland", resourceCulture);
            }
        }

        public static System.Drawing.Icon Wendeanlage_erzeugen_dunkel_32u16 {
            get {
                object obj = ResourceManager.GetObject("Wendeanlage_erzeugen_dunkel_32u16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon Wendeanlage_loeschen_dunkel_32u16 {
            get {
                object obj = ResourceManager.GetObject("Wendeanlage_loeschen_dunkel_32u16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static System.Drawing.Icon Wendeanlage_aktualisieren_dunkel_16u32 {
            get {
                object obj = ResourceManager.GetObject("Wendeanlage_aktualisieren_dunkel_16u32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
