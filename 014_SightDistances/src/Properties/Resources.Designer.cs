namespace SightDistances.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SightDistances.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ErrorAlignmentSelection {
            get {
                return ResourceManager.GetString("ErrorAlignmentSelection", resourceCulture);
            }
        }
        
        public static string ErrorBlockExists {
            get {
                return ResourceManager.GetString("ErrorBlockExists", resourceCulture);
            }
        }
        
        public static string ErrorCannotWriteFile {
            get {
                return ResourceManager.GetString("ErrorCannotWriteFile", resourceCulture);
            }
        }
        
        public static string ErrorDistaceToIntersectionTooMuch {
            get {
                return ResourceManager.GetString("ErrorDistaceToIntersectionTooMuch", resourceCulture);
            }
        }
        
        public static string ErrorIntersectionPoint {
            get {
                return ResourceManager.GetString("ErrorIntersectionPoint", resourceCulture);
            }
        }
        
        public static string ErrorInvalidCK {
            get {
                return ResourceManager.GetString("ErrorInvalidCK", resourceCulture);
            }
        }
        
        public static string ErrorInvalidIntersectionSD {
            get {
                return ResourceManager.GetString("ErrorInvalidIntersectionSD", resourceCulture);
            }
        }
        
        public static string ErrorInvalidSDFile {
            get {
                return ResourceManager.GetString("ErrorInvalidSDFile", resourceCulture);
            }
        }
        
        public static string ErrorISDFile {
            get {
                return ResourceManager.GetString("ErrorISDFile", resourceCulture);
            }
        }
        
        public static string ErrorOffsetIntersectionPoint {
            get {
                return ResourceManager.GetString("ErrorOffsetIntersectionPoint", resourceCulture);
            }
        }
        
        public static string ErrorSettingSightDistsances {
            get {
                return ResourceManager.GetString("ErrorSettingSightDistsances", resourceCulture);
            }
        }
        
        public static string ErrorStationSelection {
            get {
                return ResourceManager.GetString("ErrorStationSelection", resourceCulture);
            }
        }
        
        public static string ErrorStoppingDistanceFile {
            get {
                return ResourceManager.GetString("ErrorStoppingDistanceFile", resourceCulture);
            }
        }
        
        public static string ErrorStreetCategorySelection {
            get {
                return ResourceManager.GetString("ErrorStreetCategorySelection", resourceCulture);
            }
        }
        
        public static string ErrorTooCloseDriverPosition {
            get {
                return ResourceManager.GetString("ErrorTooCloseDriverPosition", resourceCulture);
            }
        }
        
        public static string ErrorTooSmallSD {
            get {
                return ResourceManager.GetString("ErrorTooSmallSD", resourceCulture);
            }
        }
        
        public static string LayerBlock {
            get {
                return ResourceManager.GetString("LayerBlock", resourceCulture);
            }
        }
        
        public static string LayerSDPrefix {
            get {
                return ResourceManager.GetString("LayerSDPrefix", resourceCulture);
            }
        }
        
        public static string LayerSightDistanceBackward {
            get {
                return ResourceManager.GetString("LayerSightDistanceBackward", resourceCulture);
            }
        }
        
        public static string LayerSightDistanceForward {
            get {
                return ResourceManager.GetString("LayerSightDistanceForward", resourceCulture);
            }
        }
        
        public static string LayerStoppingDistanceBackward {
            get {
                return ResourceManager.GetString("LayerStoppingDistanceBackward", resourceCulture);
            }
        }
        
        public static string LayerStoppingDistanceForward {
            get {
                return ResourceManager.GetString("LayerStoppingDistanceForward", resourceCulture);
            }
        }
        
        public static string MessageOverwriteFile {
            get {
                return ResourceManager.GetString("MessageOverwriteFile", resourceCulture);
            }
        }
        
        public static string MessageResetFiles {
            get {
                return ResourceManager.GetString("MessageResetFiles", resourceCulture);
            }
        }
        
        public static string MessageUpdateFile {
            get {
                return ResourceManager.GetString("MessageUpdateFile", resourceCulture);
            }
        }
        
        public static string NameSDBand {
            get {
                return ResourceManager.GetString("NameSDBand", resourceCulture);
            }
        }
        
        public static string NameSightDistanceBand {
            get {
                return ResourceManager.GetString("NameSightDistanceBand", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon Sichtfelder_erstellen_16 {
            get {
                object obj = ResourceManager.GetObject("Sichtfelder_erstellen_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon Sichtfelder_erstellen_32u16 {
            get {
                object obj = ResourceManager.GetObject("Sichtfelder_erstellen_32u16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon SWB_einstellungen_16 {
            get {
                object obj = ResourceManager.GetObject("SWB_einstellungen_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon SWB_einstellungen_32u16 {
            get {
                object obj = ResourceManager.GetObject("SWB_einstellungen_32u16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon SWB_erstellen_16 {
            get {
                object obj = ResourceManager.GetObject("SWB_erstellen_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon SWB_erstellen_32u16 {
            get {
                object obj = ResourceManager.GetObject("SWB_erstellen_32u16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string SymbolFeet {
            get {
                return ResourceManager.GetString("SymbolFeet", resourceCulture);
            }
        }
        
        public static string SymbolMeter {
            get {
                return ResourceManager.GetString("SymbolMeter", resourceCulture);
            }
        }
        
        public static string TitleSD {
            get {
                return ResourceManager.GetString("TitleSD", resourceCulture);
            }
        }
        
        public static string ToolTipCreateSDBand {
            get {
                return ResourceManager.GetString("ToolTipCreateSDBand", resourceCulture);
            }
        }
        
        public static string ToolTipCreateSDTriangle {
            get {
                return ResourceManager.GetString("ToolTipCreateSDTriangle", resourceCulture);
            }
        }
        
        public static string ToolTipSDSettings {
            get {
                return ResourceManager.GetString("ToolTipSDSettings", resourceCulture);
            }
        }
        
        public static string TxtAlignment {
            get {
                return ResourceManager.GetString("TxtAlignment", resourceCulture);
            }
        }
        
        public static string TxtAllStations {
            get {
                return ResourceManager.GetString("TxtAllStations", resourceCulture);
            }
        }
        
        public static string TxtAtStation {
            get {
                return ResourceManager.GetString("TxtAtStation", resourceCulture);
            }
        }
        
        public static string TxtBackward {
            get {
                return ResourceManager.GetString("TxtBackward", resourceCulture);
            }
        }
        
        public static string TxtBandName {
            get {
                return ResourceManager.GetString("TxtBandName", resourceCulture);
            }
        }
        
        public static string TxtBrowse {
            get {
                return ResourceManager.GetString("TxtBrowse", resourceCulture);
            }
        }
        
        public static string TxtCancel {
            get {
                return ResourceManager.GetString("TxtCancel", resourceCulture);
            }
        }
        
        public static string TxtCategory {
            get {
                return ResourceManager.GetString("TxtCategory", resourceCulture);
            }
        }
        
        public static string TxtCreate {
            get {
                return ResourceManager.GetString("TxtCreate", resourceCulture);
            }
        }
        
        public static string TxtDistanceStoppingLine {
            get {
                return ResourceManager.GetString("TxtDistanceStoppingLine", resourceCulture);
            }
        }
        
        public static string TxtDrawingSettings {
            get {
                return ResourceManager.GetString("TxtDrawingSettings", resourceCulture);
            }
        }
        
        public static string TxtFeet {
            get {
                return ResourceManager.GetString("TxtFeet", resourceCulture);
            }
        }
        
        public static string TxtFile {
            get {
                return ResourceManager.GetString("TxtFile", resourceCulture);
            }
        }
        
        public static string TxtFinish {
            get {
                return ResourceManager.GetString("TxtFinish", resourceCulture);
            }
        }
        
        public static string TxtFontHeight {
            get {
                return ResourceManager.GetString("TxtFontHeight", resourceCulture);
            }
        }
        
        public static string TxtForward {
            get {
                return ResourceManager.GetString("TxtForward", resourceCulture);
            }
        }
        
        public static string TxtGap {
            get {
                return ResourceManager.GetString("TxtGap", resourceCulture);
            }
        }
        
        public static string TxtGradient {
            get {
                return ResourceManager.GetString("TxtGradient", resourceCulture);
            }
        }
        
        public static string TxtHatchPattern {
            get {
                return ResourceManager.GetString("TxtHatchPattern", resourceCulture);
            }
        }
        
        public static string TxtHatchSpacing {
            get {
                return ResourceManager.GetString("TxtHatchSpacing", resourceCulture);
            }
        }
        
        public static string TxtImport {
            get {
                return ResourceManager.GetString("TxtImport", resourceCulture);
            }
        }
        
        public static string TxtISD {
            get {
                return ResourceManager.GetString("TxtISD", resourceCulture);
            }
        }
        
        public static string TxtLayer {
            get {
                return ResourceManager.GetString("TxtLayer", resourceCulture);
            }
        }
        
        public static string TxtLayerBoundary {
            get {
                return ResourceManager.GetString("TxtLayerBoundary", resourceCulture);
            }
        }
        
        public static string TxtLayerHatching {
            get {
                return ResourceManager.GetString("TxtLayerHatching", resourceCulture);
            }
        }
        
        public static string TxtMainAlignment {
            get {
                return ResourceManager.GetString("TxtMainAlignment", resourceCulture);
            }
        }
        
        public static string TxtManually {
            get {
                return ResourceManager.GetString("TxtManually", resourceCulture);
            }
        }
        
        public static string TxtNoFileSelected {
            get {
                return ResourceManager.GetString("TxtNoFileSelected", resourceCulture);
            }
        }
        
        public static string TxtOffset {
            get {
                return ResourceManager.GetString("TxtOffset", resourceCulture);
            }
        }
        
        public static string TxtParallelSide {
            get {
                return ResourceManager.GetString("TxtParallelSide", resourceCulture);
            }
        }
        
        public static string TxtProfile {
            get {
                return ResourceManager.GetString("TxtProfile", resourceCulture);
            }
        }
        
        public static string TxtReset {
            get {
                return ResourceManager.GetString("TxtReset", resourceCulture);
            }
        }
        
        public static string TxtResetAll {
            get {
                return ResourceManager.GetString("TxtResetAll", resourceCulture);
            }
        }
        
        public static string TxtSave {
            get {
                return ResourceManager.GetString("TxtSave", resourceCulture);
            }
        }
        
        public static string TxtSaveAs {
            get {
                return ResourceManager.GetString("TxtSaveAs", resourceCulture);
            }
        }
        
        public static string TxtSDBand {
            get {
                return ResourceManager.GetString("TxtSDBand", resourceCulture);
            }
        }
        
        public static string TxtSDTriangles {
            get {
                return ResourceManager.GetString("TxtSDTriangles", resourceCulture);
            }
        }
        
        public static string TxtSecondaryAlignment {
            get {
                return ResourceManager.GetString("TxtSecondaryAlignment", resourceCulture);
            }
        }
        
        public static string TxtSettings {
            get {
                return ResourceManager.GetString("TxtSettings", resourceCulture);
            }
        }
        
        public static string TxtSightDistance {
            get {
                return ResourceManager.GetString("TxtSightDistance", resourceCulture);
            }
        }
        
        public static string TxtSpeed {
            get {
                return ResourceManager.GetString("TxtSpeed", resourceCulture);
            }
        }
        
        public static string TxtStartEnd {
            get {
                return ResourceManager.GetString("TxtStartEnd", resourceCulture);
            }
        }
        
        public static string TxtStation {
            get {
                return ResourceManager.GetString("TxtStation", resourceCulture);
            }
        }
        
        public static string TxtStoppingDistance {
            get {
                return ResourceManager.GetString("TxtStoppingDistance", resourceCulture);
            }
        }
        
        public static string TxtStyle {
            get {
                return ResourceManager.GetString("TxtStyle", resourceCulture);
            }
        }
    }
}
