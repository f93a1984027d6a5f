// User settings of the Intersections dialog (the designer file was missing; written from the 21 keys the dialog's OnOk stores).
namespace Intersections.Model.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));

        public static Settings1 Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3.25")]
        public double LaneWidth {
            get { return ((double)(this["LaneWidth"])); }
            set { this["LaneWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAddWidening {
            get { return ((bool)(this["IsAddWidening"])); }
            set { this["IsAddWidening"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAddSmallDrop {
            get { return ((bool)(this["IsAddSmallDrop"])); }
            set { this["IsAddSmallDrop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAddBigDrop {
            get { return ((bool)(this["IsAddBigDrop"])); }
            set { this["IsAddBigDrop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAddTriangle {
            get { return ((bool)(this["IsAddTriangle"])); }
            set { this["IsAddTriangle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDynamicLink {
            get { return ((bool)(this["IsDynamicLink"])); }
            set { this["IsDynamicLink"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double IA {
            get { return ((double)(this["IA"])); }
            set { this["IA"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public double IV {
            get { return ((double)(this["IV"])); }
            set { this["IV"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public double IZ {
            get { return ((double)(this["IZ"])); }
            set { this["IZ"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double IL {
            get { return ((double)(this["IL"])); }
            set { this["IL"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double IR {
            get { return ((double)(this["IR"])); }
            set { this["IR"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public double TransitionRadius {
            get { return ((double)(this["TransitionRadius"])); }
            set { this["TransitionRadius"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double R1small {
            get { return ((double)(this["R1small"])); }
            set { this["R1small"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double R2small {
            get { return ((double)(this["R2small"])); }
            set { this["R2small"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.5")]
        public double DropWidthSmall {
            get { return ((double)(this["DropWidthSmall"])); }
            set { this["DropWidthSmall"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double R1Big {
            get { return ((double)(this["R1Big"])); }
            set { this["R1Big"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public double R2Big {
            get { return ((double)(this["R2Big"])); }
            set { this["R2Big"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double RightOffset {
            get { return ((double)(this["RightOffset"])); }
            set { this["RightOffset"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsRightOffset {
            get { return ((bool)(this["IsRightOffset"])); }
            set { this["IsRightOffset"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double TriangleEdgeLength {
            get { return ((double)(this["TriangleEdgeLength"])); }
            set { this["TriangleEdgeLength"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsWithoutEdge {
            get { return ((bool)(this["IsWithoutEdge"])); }
            set { this["IsWithoutEdge"] = value; }
        }
    }
}
