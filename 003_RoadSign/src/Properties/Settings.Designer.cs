namespace RoadSign.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.3.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double AbstandNebenachse {
            get {
                return ((double)(this["AbstandNebenachse"]));
            }
            set {
                this["AbstandNebenachse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Alignment {
            get {
                return ((string)(this["Alignment"]));
            }
            set {
                this["Alignment"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_AligmentName {
            get {
                return ((string)(this["Attribut_AligmentName"]));
            }
            set {
                this["Attribut_AligmentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_AligmentName_Count {
            get {
                return ((int)(this["Attribut_AligmentName_Count"]));
            }
            set {
                this["Attribut_AligmentName_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_AligmentName_Draw {
            get {
                return ((bool)(this["Attribut_AligmentName_Draw"]));
            }
            set {
                this["Attribut_AligmentName_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Bauform {
            get {
                return ((string)(this["Attribut_Bauform"]));
            }
            set {
                this["Attribut_Bauform"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Bauform_Count {
            get {
                return ((int)(this["Attribut_Bauform_Count"]));
            }
            set {
                this["Attribut_Bauform_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Bauform_Draw {
            get {
                return ((bool)(this["Attribut_Bauform_Draw"]));
            }
            set {
                this["Attribut_Bauform_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Befestigungshoehe {
            get {
                return ((string)(this["Attribut_Befestigungshoehe"]));
            }
            set {
                this["Attribut_Befestigungshoehe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Befestigungshoehe_Count {
            get {
                return ((int)(this["Attribut_Befestigungshoehe_Count"]));
            }
            set {
                this["Attribut_Befestigungshoehe_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Befestigungshoehe_Draw {
            get {
                return ((bool)(this["Attribut_Befestigungshoehe_Draw"]));
            }
            set {
                this["Attribut_Befestigungshoehe_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Hochwert {
            get {
                return ((string)(this["Attribut_Hochwert"]));
            }
            set {
                this["Attribut_Hochwert"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Hochwert_Count {
            get {
                return ((int)(this["Attribut_Hochwert_Count"]));
            }
            set {
                this["Attribut_Hochwert_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Hochwert_Draw {
            get {
                return ((bool)(this["Attribut_Hochwert_Draw"]));
            }
            set {
                this["Attribut_Hochwert_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_HoeheGelaende {
            get {
                return ((string)(this["Attribut_HoeheGelaende"]));
            }
            set {
                this["Attribut_HoeheGelaende"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_HoeheGelaende_Count {
            get {
                return ((int)(this["Attribut_HoeheGelaende_Count"]));
            }
            set {
                this["Attribut_HoeheGelaende_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_HoeheGelaende_Draw {
            get {
                return ((bool)(this["Attribut_HoeheGelaende_Draw"]));
            }
            set {
                this["Attribut_HoeheGelaende_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Laenge {
            get {
                return ((string)(this["Attribut_Laenge"]));
            }
            set {
                this["Attribut_Laenge"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Laenge_Count {
            get {
                return ((int)(this["Attribut_Laenge_Count"]));
            }
            set {
                this["Attribut_Laenge_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Laenge_Draw {
            get {
                return ((bool)(this["Attribut_Laenge_Draw"]));
            }
            set {
                this["Attribut_Laenge_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Material {
            get {
                return ((string)(this["Attribut_Material"]));
            }
            set {
                this["Attribut_Material"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Material_Count {
            get {
                return ((int)(this["Attribut_Material_Count"]));
            }
            set {
                this["Attribut_Material_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Material_Draw {
            get {
                return ((bool)(this["Attribut_Material_Draw"]));
            }
            set {
                this["Attribut_Material_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Name {
            get {
                return ((string)(this["Attribut_Name"]));
            }
            set {
                this["Attribut_Name"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Name_Count {
            get {
                return ((int)(this["Attribut_Name_Count"]));
            }
            set {
                this["Attribut_Name_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Name_Draw {
            get {
                return ((bool)(this["Attribut_Name_Draw"]));
            }
            set {
                this["Attribut_Name_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Oberflaeche {
            get {
                return ((string)(this["Attribut_Oberflaeche"]));
            }
            set {
                this["Attribut_Oberflaeche"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Oberflaeche_Count {
            get {
                return ((int)(this["Attribut_Oberflaeche_Count"]));
            }
            set {
                this["Attribut_Oberflaeche_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Oberflaeche_Draw {
            get {
                return ((bool)(this["Attribut_Oberflaeche_Draw"]));
            }
            set {
                this["Attribut_Oberflaeche_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Pfostenanzahl {
            get {
                return ((string)(this["Attribut_Pfostenanzahl"]));
            }
            set {
                this["Attribut_Pfostenanzahl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Pfostenanzahl_Count {
            get {
                return ((int)(this["Attribut_Pfostenanzahl_Count"]));
            }
            set {
                this["Attribut_Pfostenanzahl_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Pfostenanzahl_Draw {
            get {
                return ((bool)(this["Attribut_Pfostenanzahl_Draw"]));
            }
            set {
                this["Attribut_Pfostenanzahl_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Position {
            get {
                return ((string)(this["Attribut_Position"]));
            }
            set {
                this["Attribut_Position"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Position_Count {
            get {
                return ((int)(this["Attribut_Position_Count"]));
            }
            set {
                this["Attribut_Position_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Position_Draw {
            get {
                return ((bool)(this["Attribut_Position_Draw"]));
            }
            set {
                this["Attribut_Position_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Querschnitt {
            get {
                return ((string)(this["Attribut_Querschnitt"]));
            }
            set {
                this["Attribut_Querschnitt"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Querschnitt_Count {
            get {
                return ((int)(this["Attribut_Querschnitt_Count"]));
            }
            set {
                this["Attribut_Querschnitt_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Querschnitt_Draw {
            get {
                return ((bool)(this["Attribut_Querschnitt_Draw"]));
            }
            set {
                this["Attribut_Querschnitt_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Rechtswert {
            get {
                return ((string)(this["Attribut_Rechtswert"]));
            }
            set {
                this["Attribut_Rechtswert"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Rechtswert_Count {
            get {
                return ((int)(this["Attribut_Rechtswert_Count"]));
            }
            set {
                this["Attribut_Rechtswert_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Rechtswert_Draw {
            get {
                return ((bool)(this["Attribut_Rechtswert_Draw"]));
            }
            set {
                this["Attribut_Rechtswert_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Verkehrszeichen {
            get {
                return ((string)(this["Attribut_Verkehrszeichen"]));
            }
            set {
                this["Attribut_Verkehrszeichen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Verkehrszeichen_Count {
            get {
                return ((int)(this["Attribut_Verkehrszeichen_Count"]));
            }
            set {
                this["Attribut_Verkehrszeichen_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Verkehrszeichen_Draw {
            get {
                return ((bool)(this["Attribut_Verkehrszeichen_Draw"]));
            }
            set {
                this["Attribut_Verkehrszeichen_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_ZeichenGroesse {
            get {
                return ((string)(this["Attribut_ZeichenGroesse"]));
            }
            set {
                this["Attribut_ZeichenGroesse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_ZeichenGroesse_Count {
            get {
                return ((int)(this["Attribut_ZeichenGroesse_Count"]));
            }
            set {
                this["Attribut_ZeichenGroesse_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_ZeichenGroesse_Draw {
            get {
                return ((bool)(this["Attribut_ZeichenGroesse_Draw"]));
            }
            set {
                this["Attribut_ZeichenGroesse_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Zubehoer {
            get {
                return ((string)(this["Attribut_Zubehoer"]));
            }
            set {
                this["Attribut_Zubehoer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Zubehoer_Count {
            get {
                return ((int)(this["Attribut_Zubehoer_Count"]));
            }
            set {
                this["Attribut_Zubehoer_Count"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Zubehoer_Draw {
            get {
                return ((bool)(this["Attribut_Zubehoer_Draw"]));
            }
            set {
                this["Attribut_Zubehoer_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Befestigung {
            get {
                return ((string)(this["Befestigung"]));
            }
            set {
                this["Befestigung"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double Befestigunghoehe {
            get {
                return ((double)(this["Befestigunghoehe"]));
            }
            set {
                this["Befestigunghoehe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Beschriftung {
            get {
                return ((bool)(this["Beschriftung"]));
            }
            set {
                this["Beschriftung"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.25")]
        public double BeschriftungshoeheStatus {
            get {
                return ((double)(this["BeschriftungshoeheStatus"]));
            }
            set {
                this["BeschriftungshoeheStatus"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.25")]
        public double BeschriftungshoeheVKZ {
            get {
                return ((double)(this["BeschriftungshoeheVKZ"]));
            }
            set {
                this["BeschriftungshoeheVKZ"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Country {
            get {
                return ((string)(this["Country"]));
            }
            set {
                this["Country"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CountryPart {
            get {
                return ((string)(this["CountryPart"]));
            }
            set {
                this["CountryPart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CreateWBlock3D {
            get {
                return ((bool)(this["CreateWBlock3D"]));
            }
            set {
                this["CreateWBlock3D"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Haltestation {
            get {
                return ((double)(this["Haltestation"]));
            }
            set {
                this["Haltestation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HoeheAuswahl {
            get {
                return ((string)(this["HoeheAuswahl"]));
            }
            set {
                this["HoeheAuswahl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double HoeheGelaende {
            get {
                return ((double)(this["HoeheGelaende"]));
            }
            set {
                this["HoeheGelaende"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Layer {
            get {
                return ((string)(this["Layer"]));
            }
            set {
                this["Layer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Layer3D {
            get {
                return ((string)(this["Layer3D"]));
            }
            set {
                this["Layer3D"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerAttribute {
            get {
                return ((string)(this["LayerAttribute"]));
            }
            set {
                this["LayerAttribute"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerBeschriftung {
            get {
                return ((string)(this["LayerBeschriftung"]));
            }
            set {
                this["LayerBeschriftung"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerBlech {
            get {
                return ((string)(this["LayerBlech"]));
            }
            set {
                this["LayerBlech"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerGehaeuse {
            get {
                return ((string)(this["LayerGehaeuse"]));
            }
            set {
                this["LayerGehaeuse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft1 {
            get {
                return ((string)(this["OptionaleEigenschaft1"]));
            }
            set {
                this["OptionaleEigenschaft1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft1_Value {
            get {
                return ((string)(this["OptionaleEigenschaft1_Value"]));
            }
            set {
                this["OptionaleEigenschaft1_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft2 {
            get {
                return ((string)(this["OptionaleEigenschaft2"]));
            }
            set {
                this["OptionaleEigenschaft2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft2_Value {
            get {
                return ((string)(this["OptionaleEigenschaft2_Value"]));
            }
            set {
                this["OptionaleEigenschaft2_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft3 {
            get {
                return ((string)(this["OptionaleEigenschaft3"]));
            }
            set {
                this["OptionaleEigenschaft3"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft3_Value {
            get {
                return ((string)(this["OptionaleEigenschaft3_Value"]));
            }
            set {
                this["OptionaleEigenschaft3_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft4 {
            get {
                return ((string)(this["OptionaleEigenschaft4"]));
            }
            set {
                this["OptionaleEigenschaft4"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft4_Value {
            get {
                return ((string)(this["OptionaleEigenschaft4_Value"]));
            }
            set {
                this["OptionaleEigenschaft4_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft5 {
            get {
                return ((string)(this["OptionaleEigenschaft5"]));
            }
            set {
                this["OptionaleEigenschaft5"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft5_Value {
            get {
                return ((string)(this["OptionaleEigenschaft5_Value"]));
            }
            set {
                this["OptionaleEigenschaft5_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft6 {
            get {
                return ((string)(this["OptionaleEigenschaft6"]));
            }
            set {
                this["OptionaleEigenschaft6"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft6_Value {
            get {
                return ((string)(this["OptionaleEigenschaft6_Value"]));
            }
            set {
                this["OptionaleEigenschaft6_Value"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Positionierung {
            get {
                return ((string)(this["Positionierung"]));
            }
            set {
                this["Positionierung"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Positionierungswinkel {
            get {
                return ((double)(this["Positionierungswinkel"]));
            }
            set {
                this["Positionierungswinkel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Regelwerk {
            get {
                return ((string)(this["Regelwerk"]));
            }
            set {
                this["Regelwerk"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Resourcenverzeichnis {
            get {
                return ((string)(this["Resourcenverzeichnis"]));
            }
            set {
                this["Resourcenverzeichnis"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RoadSignDirectory {
            get {
                return ((string)(this["RoadSignDirectory"]));
            }
            set {
                this["RoadSignDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Skalierung {
            get {
                return ((double)(this["Skalierung"]));
            }
            set {
                this["Skalierung"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Blockname_Draw {
            get {
                return ((bool)(this["Text_Blockname_Draw"]));
            }
            set {
                this["Text_Blockname_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Bodenfreiheit_Draw {
            get {
                return ((bool)(this["Text_Bodenfreiheit_Draw"]));
            }
            set {
                this["Text_Bodenfreiheit_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Fundamenttyp_Draw {
            get {
                return ((bool)(this["Text_Fundamenttyp_Draw"]));
            }
            set {
                this["Text_Fundamenttyp_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Groesse_Draw {
            get {
                return ((bool)(this["Text_Groesse_Draw"]));
            }
            set {
                this["Text_Groesse_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional1_Draw {
            get {
                return ((bool)(this["Text_Optional1_Draw"]));
            }
            set {
                this["Text_Optional1_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional2_Draw {
            get {
                return ((bool)(this["Text_Optional2_Draw"]));
            }
            set {
                this["Text_Optional2_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional3_Draw {
            get {
                return ((bool)(this["Text_Optional3_Draw"]));
            }
            set {
                this["Text_Optional3_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional4_Draw {
            get {
                return ((bool)(this["Text_Optional4_Draw"]));
            }
            set {
                this["Text_Optional4_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional5_Draw {
            get {
                return ((bool)(this["Text_Optional5_Draw"]));
            }
            set {
                this["Text_Optional5_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Optional6_Draw {
            get {
                return ((bool)(this["Text_Optional6_Draw"]));
            }
            set {
                this["Text_Optional6_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Rohrdurchmesser_Draw {
            get {
                return ((bool)(this["Text_Rohrdurchmesser_Draw"]));
            }
            set {
                this["Text_Rohrdurchmesser_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Rohrlänge_Draw {
            get {
                return ((bool)(this["Text_Rohrlänge_Draw"]));
            }
            set {
                this["Text_Rohrlänge_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Rohrtyp_Draw {
            get {
                return ((bool)(this["Text_Rohrtyp_Draw"]));
            }
            set {
                this["Text_Rohrtyp_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Station_Draw {
            get {
                return ((bool)(this["Text_Station_Draw"]));
            }
            set {
                this["Text_Station_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Text_Status_Draw {
            get {
                return ((bool)(this["Text_Status_Draw"]));
            }
            set {
                this["Text_Status_Draw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TextStyle {
            get {
                return ((string)(this["TextStyle"]));
            }
            set {
                this["TextStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Winkel {
            get {
                return ((string)(this["Winkel"]));
            }
            set {
                this["Winkel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int ZeichenGroesse {
            get {
                return ((int)(this["ZeichenGroesse"]));
            }
            set {
                this["ZeichenGroesse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Zeichenskalierung {
            get {
                return ((double)(this["Zeichenskalierung"]));
            }
            set {
                this["Zeichenskalierung"] = value;
            }
        }
    }
}
