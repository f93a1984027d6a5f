namespace RoadMarkings.Properties {

    // Settings of the plug-in (user scope); types and defaults follow the uses in the code.
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Abstand { get => ((double)(this["Abstand"])); set => this["Abstand"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AbstandNebenachse_CROSS { get => ((double)(this["AbstandNebenachse_CROSS"])); set => this["AbstandNebenachse_CROSS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AbstandNebenachse_LAENGS { get => ((double)(this["AbstandNebenachse_LAENGS"])); set => this["AbstandNebenachse_LAENGS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AbstandNebenachse_PICTO { get => ((double)(this["AbstandNebenachse_PICTO"])); set => this["AbstandNebenachse_PICTO"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AbstandStart { get => ((double)(this["AbstandStart"])); set => this["AbstandStart"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActMotiv { get => ((string)(this["ActMotiv"])); set => this["ActMotiv"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Alignment_CROSS { get => ((string)(this["Alignment_CROSS"])); set => this["Alignment_CROSS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Alignment_LAENGS { get => ((string)(this["Alignment_LAENGS"])); set => this["Alignment_LAENGS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Alignment_PICTO { get => ((string)(this["Alignment_PICTO"])); set => this["Alignment_PICTO"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Anzahl { get => ((int)(this["Anzahl"])); set => this["Anzahl"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Anzahl { get => ((string)(this["Attribut_Anzahl"])); set => this["Attribut_Anzahl"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Anzahl_Count { get => ((int)(this["Attribut_Anzahl_Count"])); set => this["Attribut_Anzahl_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Anzahl_Draw { get => ((bool)(this["Attribut_Anzahl_Draw"])); set => this["Attribut_Anzahl_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Art_Markierungszeichen { get => ((string)(this["Attribut_Art_Markierungszeichen"])); set => this["Attribut_Art_Markierungszeichen"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Art_Markierungszeichen_Count { get => ((int)(this["Attribut_Art_Markierungszeichen_Count"])); set => this["Attribut_Art_Markierungszeichen_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Art_Markierungszeichen_Draw { get => ((bool)(this["Attribut_Art_Markierungszeichen_Draw"])); set => this["Attribut_Art_Markierungszeichen_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Benennung { get => ((string)(this["Attribut_Benennung"])); set => this["Attribut_Benennung"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Benennung_Count { get => ((int)(this["Attribut_Benennung_Count"])); set => this["Attribut_Benennung_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Benennung_Draw { get => ((bool)(this["Attribut_Benennung_Draw"])); set => this["Attribut_Benennung_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Flaeche { get => ((string)(this["Attribut_Flaeche"])); set => this["Attribut_Flaeche"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Flaeche_Count { get => ((int)(this["Attribut_Flaeche_Count"])); set => this["Attribut_Flaeche_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Flaeche_Draw { get => ((bool)(this["Attribut_Flaeche_Draw"])); set => this["Attribut_Flaeche_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Gesamtlänge { get => ((string)(this["Attribut_Gesamtlänge"])); set => this["Attribut_Gesamtlänge"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Gesamtlänge_Count { get => ((int)(this["Attribut_Gesamtlänge_Count"])); set => this["Attribut_Gesamtlänge_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Gesamtlänge_Draw { get => ((bool)(this["Attribut_Gesamtlänge_Draw"])); set => this["Attribut_Gesamtlänge_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Material { get => ((string)(this["Attribut_Material"])); set => this["Attribut_Material"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Material_Count { get => ((int)(this["Attribut_Material_Count"])); set => this["Attribut_Material_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Material_Draw { get => ((bool)(this["Attribut_Material_Draw"])); set => this["Attribut_Material_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Materialdicke { get => ((string)(this["Attribut_Materialdicke"])); set => this["Attribut_Materialdicke"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Materialdicke_Count { get => ((int)(this["Attribut_Materialdicke_Count"])); set => this["Attribut_Materialdicke_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Materialdicke_Draw { get => ((bool)(this["Attribut_Materialdicke_Draw"])); set => this["Attribut_Materialdicke_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Menge { get => ((string)(this["Attribut_Menge"])); set => this["Attribut_Menge"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Menge_Count { get => ((int)(this["Attribut_Menge_Count"])); set => this["Attribut_Menge_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Menge_Draw { get => ((bool)(this["Attribut_Menge_Draw"])); set => this["Attribut_Menge_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Name { get => ((string)(this["Attribut_Name"])); set => this["Attribut_Name"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Name_Count { get => ((int)(this["Attribut_Name_Count"])); set => this["Attribut_Name_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Name_Draw { get => ((bool)(this["Attribut_Name_Draw"])); set => this["Attribut_Name_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Oberflaeche { get => ((string)(this["Attribut_Oberflaeche"])); set => this["Attribut_Oberflaeche"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Oberflaeche_Count { get => ((int)(this["Attribut_Oberflaeche_Count"])); set => this["Attribut_Oberflaeche_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Oberflaeche_Draw { get => ((bool)(this["Attribut_Oberflaeche_Draw"])); set => this["Attribut_Oberflaeche_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Schichtdicke { get => ((string)(this["Attribut_Schichtdicke"])); set => this["Attribut_Schichtdicke"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Schichtdicke_Count { get => ((int)(this["Attribut_Schichtdicke_Count"])); set => this["Attribut_Schichtdicke_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Schichtdicke_Draw { get => ((bool)(this["Attribut_Schichtdicke_Draw"])); set => this["Attribut_Schichtdicke_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_Strichbreite { get => ((string)(this["Attribut_Strichbreite"])); set => this["Attribut_Strichbreite"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_Strichbreite_Count { get => ((int)(this["Attribut_Strichbreite_Count"])); set => this["Attribut_Strichbreite_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_Strichbreite_Draw { get => ((bool)(this["Attribut_Strichbreite_Draw"])); set => this["Attribut_Strichbreite_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Attribut_VerhaeltnisStrichLuecke { get => ((string)(this["Attribut_VerhaeltnisStrichLuecke"])); set => this["Attribut_VerhaeltnisStrichLuecke"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Attribut_VerhaeltnisStrichLuecke_Count { get => ((int)(this["Attribut_VerhaeltnisStrichLuecke_Count"])); set => this["Attribut_VerhaeltnisStrichLuecke_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Attribut_VerhaeltnisStrichLuecke_Draw { get => ((bool)(this["Attribut_VerhaeltnisStrichLuecke_Draw"])); set => this["Attribut_VerhaeltnisStrichLuecke_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Country { get => ((string)(this["Country"])); set => this["Country"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CountryPart { get => ((string)(this["CountryPart"])); set => this["CountryPart"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Endstation { get => ((double)(this["Endstation"])); set => this["Endstation"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Extended_Flaeche { get => ((string)(this["Extended_Flaeche"])); set => this["Extended_Flaeche"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Extended_Flaeche_Count { get => ((int)(this["Extended_Flaeche_Count"])); set => this["Extended_Flaeche_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Extended_Flaeche_Draw { get => ((bool)(this["Extended_Flaeche_Draw"])); set => this["Extended_Flaeche_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Extended_Menge { get => ((string)(this["Extended_Menge"])); set => this["Extended_Menge"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Extended_Menge_Count { get => ((int)(this["Extended_Menge_Count"])); set => this["Extended_Menge_Count"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Extended_Menge_Draw { get => ((bool)(this["Extended_Menge_Draw"])); set => this["Extended_Menge_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Haltestation_CROSS { get => ((double)(this["Haltestation_CROSS"])); set => this["Haltestation_CROSS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Haltestation_LAENGS { get => ((double)(this["Haltestation_LAENGS"])); set => this["Haltestation_LAENGS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Haltestation_PICTO { get => ((double)(this["Haltestation_PICTO"])); set => this["Haltestation_PICTO"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HoeheAuswahl { get => ((string)(this["HoeheAuswahl"])); set => this["HoeheAuswahl"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double HoeheGelaende { get => ((double)(this["HoeheGelaende"])); set => this["HoeheGelaende"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Layer { get => ((string)(this["Layer"])); set => this["Layer"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Layer3D { get => ((string)(this["Layer3D"])); set => this["Layer3D"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerAttribute { get => ((string)(this["LayerAttribute"])); set => this["LayerAttribute"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0.003")]
        public double Materialdicke { get => ((double)(this["Materialdicke"])); set => this["Materialdicke"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Motivgroesse { get => ((string)(this["Motivgroesse"])); set => this["Motivgroesse"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Oberflaeche { get => ((string)(this["Oberflaeche"])); set => this["Oberflaeche"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft1 { get => ((string)(this["OptionaleEigenschaft1"])); set => this["OptionaleEigenschaft1"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft1_Draw { get => ((bool)(this["OptionaleEigenschaft1_Draw"])); set => this["OptionaleEigenschaft1_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft2 { get => ((string)(this["OptionaleEigenschaft2"])); set => this["OptionaleEigenschaft2"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft2_Draw { get => ((bool)(this["OptionaleEigenschaft2_Draw"])); set => this["OptionaleEigenschaft2_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft3 { get => ((string)(this["OptionaleEigenschaft3"])); set => this["OptionaleEigenschaft3"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft3_Draw { get => ((bool)(this["OptionaleEigenschaft3_Draw"])); set => this["OptionaleEigenschaft3_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft4 { get => ((string)(this["OptionaleEigenschaft4"])); set => this["OptionaleEigenschaft4"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft4_Draw { get => ((bool)(this["OptionaleEigenschaft4_Draw"])); set => this["OptionaleEigenschaft4_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft5 { get => ((string)(this["OptionaleEigenschaft5"])); set => this["OptionaleEigenschaft5"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft5_Draw { get => ((bool)(this["OptionaleEigenschaft5_Draw"])); set => this["OptionaleEigenschaft5_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptionaleEigenschaft6 { get => ((string)(this["OptionaleEigenschaft6"])); set => this["OptionaleEigenschaft6"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OptionaleEigenschaft6_Draw { get => ((bool)(this["OptionaleEigenschaft6_Draw"])); set => this["OptionaleEigenschaft6_Draw"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Positionierung_CROSS { get => ((string)(this["Positionierung_CROSS"])); set => this["Positionierung_CROSS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Positionierung_LAENGS { get => ((string)(this["Positionierung_LAENGS"])); set => this["Positionierung_LAENGS"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Positionierung_PICTO { get => ((string)(this["Positionierung_PICTO"])); set => this["Positionierung_PICTO"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Positionierungswinkel { get => ((double)(this["Positionierungswinkel"])); set => this["Positionierungswinkel"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Properties_Markierung { get => ((string)(this["Properties_Markierung"])); set => this["Properties_Markierung"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Quermarkierung { get => ((string)(this["Quermarkierung"])); set => this["Quermarkierung"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Regelwerk { get => ((string)(this["Regelwerk"])); set => this["Regelwerk"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Resourcenverzeichnis { get => ((string)(this["Resourcenverzeichnis"])); set => this["Resourcenverzeichnis"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RoadMarkingsDirectory { get => ((string)(this["RoadMarkingsDirectory"])); set => this["RoadMarkingsDirectory"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Save { get => ((string)(this["Save"])); set => this["Save"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SchraffurLayer { get => ((string)(this["SchraffurLayer"])); set => this["SchraffurLayer"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Strassentyp { get => ((string)(this["Strassentyp"])); set => this["Strassentyp"] = value; }
        [global::System.Configuration.UserScopedSettingAttribute()][global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Winkel { get => ((string)(this["Winkel"])); set => this["Winkel"] = value; }
    }
}
