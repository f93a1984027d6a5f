// Settings of the plug-in (user scope), kept by System.Configuration.
namespace CentralIsland.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Abrundungsradius { get => ((double)(this["Abrundungsradius"])); set => this["Abrundungsradius"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ActStationAsDouble { get => ((double)(this["ActStationAsDouble"])); set => this["ActStationAsDouble"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentLabelStyle { get => ((string)(this["AlignmentLabelStyle"])); set => this["AlignmentLabelStyle"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentLayer { get => ((string)(this["AlignmentLayer"])); set => this["AlignmentLayer"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentName { get => ((string)(this["AlignmentName"])); set => this["AlignmentName"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentStyle { get => ((string)(this["AlignmentStyle"])); set => this["AlignmentStyle"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssembliesPath { get => ((string)(this["AssembliesPath"])); set => this["AssembliesPath"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinInsel { get => ((string)(this["AssemblyBordsteinInsel"])); set => this["AssemblyBordsteinInsel"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinUebergang { get => ((string)(this["AssemblyBordsteinUebergang"])); set => this["AssemblyBordsteinUebergang"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinabgesenkt_Strasse_links { get => ((string)(this["AssemblyBordsteinabgesenkt_Strasse_links"])); set => this["AssemblyBordsteinabgesenkt_Strasse_links"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinabgesenkt_Strasse_rechts { get => ((string)(this["AssemblyBordsteinabgesenkt_Strasse_rechts"])); set => this["AssemblyBordsteinabgesenkt_Strasse_rechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinabgesenkt_links { get => ((string)(this["AssemblyBordsteinabgesenkt_links"])); set => this["AssemblyBordsteinabgesenkt_links"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyBordsteinabgesenkt_rechts { get => ((string)(this["AssemblyBordsteinabgesenkt_rechts"])); set => this["AssemblyBordsteinabgesenkt_rechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyDefinitionFile { get => ((string)(this["AssemblyDefinitionFile"])); set => this["AssemblyDefinitionFile"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyFahrbahnLinks { get => ((string)(this["AssemblyFahrbahnLinks"])); set => this["AssemblyFahrbahnLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyFahrbahnRechts { get => ((string)(this["AssemblyFahrbahnRechts"])); set => this["AssemblyFahrbahnRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyInselLinks { get => ((string)(this["AssemblyInselLinks"])); set => this["AssemblyInselLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyInselRechts { get => ((string)(this["AssemblyInselRechts"])); set => this["AssemblyInselRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyStraßeLinks { get => ((string)(this["AssemblyStraßeLinks"])); set => this["AssemblyStraßeLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyStraßeRechts { get => ((string)(this["AssemblyStraßeRechts"])); set => this["AssemblyStraßeRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyStraßenrandLinks { get => ((string)(this["AssemblyStraßenrandLinks"])); set => this["AssemblyStraßenrandLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyStraßenrandRechts { get => ((string)(this["AssemblyStraßenrandRechts"])); set => this["AssemblyStraßenrandRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyÜbergangLinks { get => ((string)(this["AssemblyÜbergangLinks"])); set => this["AssemblyÜbergangLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyÜbergangRechts { get => ((string)(this["AssemblyÜbergangRechts"])); set => this["AssemblyÜbergangRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AufweitungsTyp { get => ((int)(this["AufweitungsTyp"])); set => this["AufweitungsTyp"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Aufweitungsradius { get => ((double)(this["Aufweitungsradius"])); set => this["Aufweitungsradius"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BreiteBordsteinabgesenkt { get => ((double)(this["BreiteBordsteinabgesenkt"])); set => this["BreiteBordsteinabgesenkt"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BreiteRandElementInsel { get => ((double)(this["BreiteRandElementInsel"])); set => this["BreiteRandElementInsel"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BreiteUebergangsbegrenzung { get => ((double)(this["BreiteUebergangsbegrenzung"])); set => this["BreiteUebergangsbegrenzung"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CorridorName { get => ((string)(this["CorridorName"])); set => this["CorridorName"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double GesamtLaengeInsel { get => ((double)(this["GesamtLaengeInsel"])); set => this["GesamtLaengeInsel"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double HoehenversatzUeberweg { get => ((double)(this["HoehenversatzUeberweg"])); set => this["HoehenversatzUeberweg"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InselTyp { get => ((string)(this["InselTyp"])); set => this["InselTyp"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Inselbreite { get => ((double)(this["Inselbreite"])); set => this["Inselbreite"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int InselendeForm { get => ((int)(this["InselendeForm"])); set => this["InselendeForm"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Inselhoehe { get => ((double)(this["Inselhoehe"])); set => this["Inselhoehe"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Insellaenge { get => ((double)(this["Insellaenge"])); set => this["Insellaenge"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double InsellaengeGerade { get => ((double)(this["InsellaengeGerade"])); set => this["InsellaengeGerade"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Intervalle_Bogen { get => ((double)(this["Intervalle_Bogen"])); set => this["Intervalle_Bogen"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Intervalle_Tangente { get => ((double)(this["Intervalle_Tangente"])); set => this["Intervalle_Tangente"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBordsteinInsel { get => ((bool)(this["IsBordsteinInsel"])); set => this["IsBordsteinInsel"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBordsteinUebergang { get => ((bool)(this["IsBordsteinUebergang"])); set => this["IsBordsteinUebergang"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBordsteinabgesenkt { get => ((bool)(this["IsBordsteinabgesenkt"])); set => this["IsBordsteinabgesenkt"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBordsteinabgesenkt_Strasse { get => ((bool)(this["IsBordsteinabgesenkt_Strasse"])); set => this["IsBordsteinabgesenkt_Strasse"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBreakBoundLeft { get => ((bool)(this["IsBreakBoundLeft"])); set => this["IsBreakBoundLeft"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBreakBoundRight { get => ((bool)(this["IsBreakBoundRight"])); set => this["IsBreakBoundRight"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsCentrally { get => ((bool)(this["IsCentrally"])); set => this["IsCentrally"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSlopeFromStreet { get => ((bool)(this["IsSlopeFromStreet"])); set => this["IsSlopeFromStreet"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsStreetBoundLeft { get => ((bool)(this["IsStreetBoundLeft"])); set => this["IsStreetBoundLeft"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsStreetBoundRight { get => ((bool)(this["IsStreetBoundRight"])); set => this["IsStreetBoundRight"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsStreetWidening { get => ((bool)(this["IsStreetWidening"])); set => this["IsStreetWidening"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTelnerioProfil { get => ((bool)(this["IsTelnerioProfil"])); set => this["IsTelnerioProfil"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUeberweg { get => ((bool)(this["IsUeberweg"])); set => this["IsUeberweg"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsWidthFromStreet { get => ((bool)(this["IsWidthFromStreet"])); set => this["IsWidthFromStreet"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double LaengeGeradestrasse { get => ((double)(this["LaengeGeradestrasse"])); set => this["LaengeGeradestrasse"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerKenner { get => ((string)(this["LayerKenner"])); set => this["LayerKenner"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PickedOffset { get => ((double)(this["PickedOffset"])); set => this["PickedOffset"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileLabelStyles { get => ((string)(this["ProfileLabelStyles"])); set => this["ProfileLabelStyles"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileLayer { get => ((string)(this["ProfileLayer"])); set => this["ProfileLayer"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileName { get => ((string)(this["ProfileName"])); set => this["ProfileName"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileStyles { get => ((string)(this["ProfileStyles"])); set => this["ProfileStyles"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double Querungsbreite { get => ((double)(this["Querungsbreite"])); set => this["Querungsbreite"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double SlopeLeft { get => ((double)(this["SlopeLeft"])); set => this["SlopeLeft"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double SlopeRight { get => ((double)(this["SlopeRight"])); set => this["SlopeRight"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double StrassenbreiteLinks { get => ((double)(this["StrassenbreiteLinks"])); set => this["StrassenbreiteLinks"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double StrassenbreiteRechts { get => ((double)(this["StrassenbreiteRechts"])); set => this["StrassenbreiteRechts"] = value; }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double UebergangPickStation { get => ((double)(this["UebergangPickStation"])); set => this["UebergangPickStation"] = value; }
    }
}
