// Stands in for the missing Settings.Designer.cs of the add-in: the user settings the code reads and writes.
namespace TELNERIO.ModifyPipeNetwork.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AllStructure
        {
            get { return (bool)this["AllStructure"]; }
            set { this["AllStructure"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedNetwork
        {
            get { return (string)this["SelectedNetwork"]; }
            set { this["SelectedNetwork"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StructureStart
        {
            get { return (string)this["StructureStart"]; }
            set { this["StructureStart"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StructureEnd
        {
            get { return (string)this["StructureEnd"]; }
            set { this["StructureEnd"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AbsturzimSchacht
        {
            get { return (bool)this["AbsturzimSchacht"]; }
            set { this["AbsturzimSchacht"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Abzweigeeinbeziehen
        {
            get { return (bool)this["Abzweigeeinbeziehen"]; }
            set { this["Abzweigeeinbeziehen"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Anschlussnetz
        {
            get { return (string)this["Anschlussnetz"]; }
            set { this["Anschlussnetz"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Anschlussnetzeinbeziehen
        {
            get { return (bool)this["Anschlussnetzeinbeziehen"]; }
            set { this["Anschlussnetzeinbeziehen"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentStyle
        {
            get { return (string)this["AlignmentStyle"]; }
            set { this["AlignmentStyle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentLabelStyle
        {
            get { return (string)this["AlignmentLabelStyle"]; }
            set { this["AlignmentLabelStyle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileStyle
        {
            get { return (string)this["ProfileStyle"]; }
            set { this["ProfileStyle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileLabelStyle
        {
            get { return (string)this["ProfileLabelStyle"]; }
            set { this["ProfileLabelStyle"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Codestil
        {
            get { return (string)this["Codestil"]; }
            set { this["Codestil"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Rohrgraben")]
        public string Layer
        {
            get { return (string)this["Layer"]; }
            set { this["Layer"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Rohrgraben_Volumen")]
        public string SolidLayer
        {
            get { return (string)this["SolidLayer"]; }
            set { this["SolidLayer"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double Arbeitsraumbreite
        {
            get { return (double)this["Arbeitsraumbreite"]; }
            set { this["Arbeitsraumbreite"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.3")]
        public double Arbeitsraumhoehe
        {
            get { return (double)this["Arbeitsraumhoehe"]; }
            set { this["Arbeitsraumhoehe"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssembliesPath
        {
            get { return (string)this["AssembliesPath"]; }
            set { this["AssembliesPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyDefinitionFile
        {
            get { return (string)this["AssemblyDefinitionFile"]; }
            set { this["AssemblyDefinitionFile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Name_Querschnitt
        {
            get { return (string)this["Name_Querschnitt"]; }
            set { this["Name_Querschnitt"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double Tangente
        {
            get { return (double)this["Tangente"]; }
            set { this["Tangente"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Bogen
        {
            get { return (double)this["Bogen"]; }
            set { this["Bogen"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Promille")]
        public SlopeType SlopeType
        {
            get { return (SlopeType)this["SlopeType"]; }
            set { this["SlopeType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DGM_Bestand
        {
            get { return (string)this["DGM_Bestand"]; }
            set { this["DGM_Bestand"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DGM_Planung
        {
            get { return (string)this["DGM_Planung"]; }
            set { this["DGM_Planung"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VerlaengernStart
        {
            get { return (bool)this["VerlaengernStart"]; }
            set { this["VerlaengernStart"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VerlaengernEnd
        {
            get { return (bool)this["VerlaengernEnd"]; }
            set { this["VerlaengernEnd"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool VolumenStart
        {
            get { return (bool)this["VolumenStart"]; }
            set { this["VolumenStart"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool VolumenEnd
        {
            get { return (bool)this["VolumenEnd"]; }
            set { this["VolumenEnd"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool VolumenCreate
        {
            get { return (bool)this["VolumenCreate"]; }
            set { this["VolumenCreate"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CreateReport
        {
            get { return (bool)this["CreateReport"]; }
            set { this["CreateReport"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CreateVolume
        {
            get { return (bool)this["CreateVolume"]; }
            set { this["CreateVolume"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Reportdatei
        {
            get { return (string)this["Reportdatei"]; }
            set { this["Reportdatei"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bestandsgelände")]
        public string Bestandsgelaende_DE
        {
            get { return (string)this["Bestandsgelaende_DE"]; }
            set { this["Bestandsgelaende_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bestandsgelaende")]
        public string Bestandsgelaende_DE_1
        {
            get { return (string)this["Bestandsgelaende_DE_1"]; }
            set { this["Bestandsgelaende_DE_1"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Existing Ground")]
        public string Bestandsgelaende_EN
        {
            get { return (string)this["Bestandsgelaende_EN"]; }
            set { this["Bestandsgelaende_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Planungsgelände")]
        public string Planungsgelaende_DE
        {
            get { return (string)this["Planungsgelaende_DE"]; }
            set { this["Planungsgelaende_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Planungsgelaende")]
        public string Planungsgelaende_DE_1
        {
            get { return (string)this["Planungsgelaende_DE_1"]; }
            set { this["Planungsgelaende_DE_1"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Finished Grade")]
        public string Planungsgelaende_EN
        {
            get { return (string)this["Planungsgelaende_EN"]; }
            set { this["Planungsgelaende_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Modellinformationen")]
        public string PropSet_ModelInformation_DE
        {
            get { return (string)this["PropSet_ModelInformation_DE"]; }
            set { this["PropSet_ModelInformation_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ModelInformation")]
        public string PropSet_ModelInformation_EN
        {
            get { return (string)this["PropSet_ModelInformation_EN"]; }
            set { this["PropSet_ModelInformation_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Profildaten")]
        public string PropSet_ProfilData_DE
        {
            get { return (string)this["PropSet_ProfilData_DE"]; }
            set { this["PropSet_ProfilData_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProfileData")]
        public string PropSet_ProfilData_EN
        {
            get { return (string)this["PropSet_ProfilData_EN"]; }
            set { this["PropSet_ProfilData_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Profilkörpername")]
        public string Prop_CorridorName_DE
        {
            get { return (string)this["Prop_CorridorName_DE"]; }
            set { this["Prop_CorridorName_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CorridorName")]
        public string Prop_CorridorName_EN
        {
            get { return (string)this["Prop_CorridorName_EN"]; }
            set { this["Prop_CorridorName_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bereichsname")]
        public string Prop_RegionName_DE
        {
            get { return (string)this["Prop_RegionName_DE"]; }
            set { this["Prop_RegionName_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RegionName")]
        public string Prop_RegionName_EN
        {
            get { return (string)this["Prop_RegionName_EN"]; }
            set { this["Prop_RegionName_EN"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Codename")]
        public string Prop_CodeName_DE
        {
            get { return (string)this["Prop_CodeName_DE"]; }
            set { this["Prop_CodeName_DE"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CodeName")]
        public string Prop_CodeName_EN
        {
            get { return (string)this["Prop_CodeName_EN"]; }
            set { this["Prop_CodeName_EN"] = value; }
        }
    }
}
