/*
 * Per-user defaults for a new viewport grid, stored through ApplicationSettingsBase. Each property
 * reads and writes the settings store under its own property name. It falls back to the
 * DefaultSettingValue text when the user has saved nothing. Choices such as the grid symbol, scale
 * locations and corner flags are held as strings; sizes and distances as doubles.
 */
using System.Configuration;

namespace ViewPortLabeling.Properties
{
    /// <summary>User defaults for a new grid; Settings.SaveSettings writes them back.</summary>
    public sealed class AppSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so calls from several threads are serialized; every
        /// caller shares this one instance, created when the type initializes.
        /// </summary>
        public static AppSettings Default { get; } = (AppSettings)Synchronized(new AppSettings());

        /// <summary>
        /// The default text matches the member name GridType.Square.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Square")]
        public string GridSymbol { get => (string)this[nameof(GridSymbol)]; set => this[nameof(GridSymbol)] = value; }
        /// <summary>
        /// The layer named "0" is the text "0", not a number; every AutoCAD drawing has this layer.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string LayerName { get => (string)this[nameof(LayerName)]; set => this[nameof(LayerName)] = value; }
        [UserScopedSetting, DefaultSettingValue("Standard")]
        public string TextStyle { get => (string)this[nameof(TextStyle)]; set => this[nameof(TextStyle)] = value; }
        [UserScopedSetting, DefaultSettingValue("2")]
        public double GridLength { get => (double)this[nameof(GridLength)]; set => this[nameof(GridLength)] = value; }
        /// <summary>
        /// The grid spacing in X and Y each defaults to 100.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("100")]
        public double DistanceX { get => (double)this[nameof(DistanceX)]; set => this[nameof(DistanceX)] = value; }
        [UserScopedSetting, DefaultSettingValue("100")]
        public double DistanceY { get => (double)this[nameof(DistanceY)]; set => this[nameof(DistanceY)] = value; }
        [UserScopedSetting, DefaultSettingValue("3")]
        public double ScaleLength { get => (double)this[nameof(ScaleLength)]; set => this[nameof(ScaleLength)] = value; }
        /// <summary>
        /// The default text "2.5" becomes the double 2.5 when first read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2.5")]
        public double TextHeight { get => (double)this[nameof(TextHeight)]; set => this[nameof(TextHeight)] = value; }
        /// <summary>
        /// One location per edge, each defaulting to text matching ScaleLocation.Outside.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Outside")]
        public string ScaleLocationTop { get => (string)this[nameof(ScaleLocationTop)]; set => this[nameof(ScaleLocationTop)] = value; }
        [UserScopedSetting, DefaultSettingValue("Outside")]
        public string ScaleLocationButtom { get => (string)this[nameof(ScaleLocationButtom)]; set => this[nameof(ScaleLocationButtom)] = value; }
        [UserScopedSetting, DefaultSettingValue("Outside")]
        public string ScaleLocationLeft { get => (string)this[nameof(ScaleLocationLeft)]; set => this[nameof(ScaleLocationLeft)] = value; }
        [UserScopedSetting, DefaultSettingValue("Outside")]
        public string ScaleLocationRight { get => (string)this[nameof(ScaleLocationRight)]; set => this[nameof(ScaleLocationRight)] = value; }
        /// <summary>
        /// One flag per corner, each defaulting to text matching YesNo.Yes.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Yes")]
        public string YesNoTopLeft { get => (string)this[nameof(YesNoTopLeft)]; set => this[nameof(YesNoTopLeft)] = value; }
        [UserScopedSetting, DefaultSettingValue("Yes")]
        public string YesNoTopRight { get => (string)this[nameof(YesNoTopRight)]; set => this[nameof(YesNoTopRight)] = value; }
        [UserScopedSetting, DefaultSettingValue("Yes")]
        public string YesNoButtomLeft { get => (string)this[nameof(YesNoButtomLeft)]; set => this[nameof(YesNoButtomLeft)] = value; }
        [UserScopedSetting, DefaultSettingValue("Yes")]
        public string YesNoButtomRight { get => (string)this[nameof(YesNoButtomRight)]; set => this[nameof(YesNoButtomRight)] = value; }
    }
}
