/*
 * Holds ten user-scoped settings and shares them through the single Default instance. Each
 * property reads and writes the base-class indexer under a key equal to its own name, then casts
 * the stored object to the declared type. Until a user value exists, the value in the property's
 * DefaultSettingValue attribute applies, parsed from its string into the property type. Setters
 * change only the in-memory value, which lasts past the session only after Save is called on
 * Default.
 */
namespace EmbankmentHatches.Core.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Synchronized turns on locking for this instance's property access, so threads can share
        /// it. Every caller reaches this one object through Default, so a change made anywhere is
        /// seen by all readers.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Default 5. The getter casts straight to double, and the indexer key must match a
        /// declared settings property, otherwise the base class throws.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double HatchDensity {
            get {
                return ((double)(this["HatchDensity"]));
            }
            set {
                this["HatchDensity"] = value;
            }
        }

        /// <summary>
        /// Default 100, stored as double like the other length below.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double LengthLong {
            get {
                return ((double)(this["LengthLong"]));
            }
            set {
                this["LengthLong"] = value;
            }
        }

        /// <summary>
        /// Default 50.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double LengthShort {
            get {
                return ((double)(this["LengthShort"]));
            }
            set {
                this["LengthShort"] = value;
            }
        }

        /// <summary>
        /// Orthogonal, Variable and IsCut start as false, while LinesOn and HatchOn start as true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Orthogonal {
            get {
                return ((bool)(this["Orthogonal"]));
            }
            set {
                this["Orthogonal"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Variable {
            get {
                return ((bool)(this["Variable"]));
            }
            set {
                this["Variable"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LinesOn {
            get {
                return ((bool)(this["LinesOn"]));
            }
            set {
                this["LinesOn"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HatchOn {
            get {
                return ((bool)(this["HatchOn"]));
            }
            set {
                this["HatchOn"] = value;
            }
        }

        /// <summary>
        /// Default 3. The getter unboxes to int directly, so a value of another numeric type stored
        /// under this key would throw InvalidCastException.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int HatchColorIndex {
            get {
                return ((int)(this["HatchColorIndex"]));
            }
            set {
                this["HatchColorIndex"] = value;
            }
        }

        /// <summary>
        /// This is the only string setting, and its default is C-Damm.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C-Damm")]
        public string HatchLayer {
            get {
                return ((string)(this["HatchLayer"]));
            }
            set {
                this["HatchLayer"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsCut {
            get {
                return ((bool)(this["IsCut"]));
            }
            set {
                this["IsCut"] = value;
            }
        }
    }
}
