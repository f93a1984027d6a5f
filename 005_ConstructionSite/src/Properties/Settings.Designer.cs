// User settings of ConstructionSite (the designer file was missing; written from the keys the model reads and saves).
using System.Configuration;
using System.Diagnostics;

namespace ConstructionSite.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("")]
        public string TrafficSign { get => (string)this["TrafficSign"]; set => this["TrafficSign"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("BottomMiddle")]
        public string ReferencePoint { get => (string)this["ReferencePoint"]; set => this["ReferencePoint"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("10")]
        public double Interval { get => (double)this["Interval"]; set => this["Interval"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public double Xoffset { get => (double)this["Xoffset"]; set => this["Xoffset"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public double Yoffset { get => (double)this["Yoffset"]; set => this["Yoffset"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("False")]
        public bool Invert { get => (bool)this["Invert"]; set => this["Invert"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("True")]
        public bool DirectionAngle { get => (bool)this["DirectionAngle"]; set => this["DirectionAngle"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public double Angle { get => (double)this["Angle"]; set => this["Angle"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public int SkipInterval { get => (int)this["SkipInterval"]; set => this["SkipInterval"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public int AddInterval { get => (int)this["AddInterval"]; set => this["AddInterval"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public int SkipInStart { get => (int)this["SkipInStart"]; set => this["SkipInStart"] = value; }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("0")]
        public int SkipInEnd { get => (int)this["SkipInEnd"]; set => this["SkipInEnd"] = value; }
    }
}
