// Settings of the structure sketches (the designer file the project lacked), kept per user.
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TELNERIO.StructureSketch.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
	[CompilerGenerated]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("acadiso.lin")]
		public string AcadLineTable
		{
			get { return (string)this["AcadLineTable"]; }
			set { this["AcadLineTable"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Arrow")]
		public string ArrowName
		{
			get { return (string)this["ArrowName"]; }
			set { this["ArrowName"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("DASHED")]
		public string BoundLineType
		{
			get { return (string)this["BoundLineType"]; }
			set { this["BoundLineType"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("CENTER")]
		public string CenterLineType
		{
			get { return (string)this["CenterLineType"]; }
			set { this["CenterLineType"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Standard")]
		public string DimensionStyle
		{
			get { return (string)this["DimensionStyle"]; }
			set { this["DimensionStyle"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("keins")]
		public string DruckleitungConnection
		{
			get { return (string)this["DruckleitungConnection"]; }
			set { this["DruckleitungConnection"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("C-Beschriftung Haltung")]
		public string Layer
		{
			get { return (string)this["Layer"]; }
			set { this["Layer"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string NetWorkConnection
		{
			get { return (string)this["NetWorkConnection"]; }
			set { this["NetWorkConnection"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string NetWorkHead
		{
			get { return (string)this["NetWorkHead"]; }
			set { this["NetWorkHead"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Nordpfeil")]
		public string NorthArrow
		{
			get { return (string)this["NorthArrow"]; }
			set { this["NorthArrow"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Structure_")]
		public string PreTextStructure
		{
			get { return (string)this["PreTextStructure"]; }
			set { this["PreTextStructure"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string RessourcenDirectory
		{
			get { return (string)this["RessourcenDirectory"]; }
			set { this["RessourcenDirectory"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("A4 hoch")]
		public string SheetFormat
		{
			get { return (string)this["SheetFormat"]; }
			set { this["SheetFormat"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Standard")]
		public string TextStyle
		{
			get { return (string)this["TextStyle"]; }
			set { this["TextStyle"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Schriftfeld")]
		public string TitleBlockName
		{
			get { return (string)this["TitleBlockName"]; }
			set { this["TitleBlockName"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeName
		{
			get { return (string)this["PipeName"]; }
			set { this["PipeName"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeNameDraw
		{
			get { return (bool)this["PipeNameDraw"]; }
			set { this["PipeNameDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int PipeNameCount
		{
			get { return (int)this["PipeNameCount"]; }
			set { this["PipeNameCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeTarget
		{
			get { return (string)this["PipeTarget"]; }
			set { this["PipeTarget"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeTargetDraw
		{
			get { return (bool)this["PipeTargetDraw"]; }
			set { this["PipeTargetDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int PipeTargetCount
		{
			get { return (int)this["PipeTargetCount"]; }
			set { this["PipeTargetCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeMaterial
		{
			get { return (string)this["PipeMaterial"]; }
			set { this["PipeMaterial"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeMaterialDraw
		{
			get { return (bool)this["PipeMaterialDraw"]; }
			set { this["PipeMaterialDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int PipeMaterialCount
		{
			get { return (int)this["PipeMaterialCount"]; }
			set { this["PipeMaterialCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeProfil
		{
			get { return (string)this["PipeProfil"]; }
			set { this["PipeProfil"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeProfilDraw
		{
			get { return (bool)this["PipeProfilDraw"]; }
			set { this["PipeProfilDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int PipeProfilCount
		{
			get { return (int)this["PipeProfilCount"]; }
			set { this["PipeProfilCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeInnerDM
		{
			get { return (string)this["PipeInnerDM"]; }
			set { this["PipeInnerDM"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeInnerDMDraw
		{
			get { return (bool)this["PipeInnerDMDraw"]; }
			set { this["PipeInnerDMDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int PipeInnerDMCount
		{
			get { return (int)this["PipeInnerDMCount"]; }
			set { this["PipeInnerDMCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeInnerHeight
		{
			get { return (string)this["PipeInnerHeight"]; }
			set { this["PipeInnerHeight"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeInnerHeightDraw
		{
			get { return (bool)this["PipeInnerHeightDraw"]; }
			set { this["PipeInnerHeightDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int PipeInnerHeightCount
		{
			get { return (int)this["PipeInnerHeightCount"]; }
			set { this["PipeInnerHeightCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeInnerWidth
		{
			get { return (string)this["PipeInnerWidth"]; }
			set { this["PipeInnerWidth"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeInnerWidthDraw
		{
			get { return (bool)this["PipeInnerWidthDraw"]; }
			set { this["PipeInnerWidthDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int PipeInnerWidthCount
		{
			get { return (int)this["PipeInnerWidthCount"]; }
			set { this["PipeInnerWidthCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeGefaelle
		{
			get { return (string)this["PipeGefaelle"]; }
			set { this["PipeGefaelle"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeGefaelleDraw
		{
			get { return (bool)this["PipeGefaelleDraw"]; }
			set { this["PipeGefaelleDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int PipeGefaelleCount
		{
			get { return (int)this["PipeGefaelleCount"]; }
			set { this["PipeGefaelleCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeHoehe
		{
			get { return (string)this["PipeHoehe"]; }
			set { this["PipeHoehe"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeHoeheDraw
		{
			get { return (bool)this["PipeHoeheDraw"]; }
			set { this["PipeHoeheDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int PipeHoeheCount
		{
			get { return (int)this["PipeHoeheCount"]; }
			set { this["PipeHoeheCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string PipeWandung
		{
			get { return (string)this["PipeWandung"]; }
			set { this["PipeWandung"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool PipeWandungDraw
		{
			get { return (bool)this["PipeWandungDraw"]; }
			set { this["PipeWandungDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int PipeWandungCount
		{
			get { return (int)this["PipeWandungCount"]; }
			set { this["PipeWandungCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Strukturbezeichnung
		{
			get { return (string)this["Strukturbezeichnung"]; }
			set { this["Strukturbezeichnung"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturbezeichnungDraw
		{
			get { return (bool)this["StrukturbezeichnungDraw"]; }
			set { this["StrukturbezeichnungDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int StrukturbezeichnungCount
		{
			get { return (int)this["StrukturbezeichnungCount"]; }
			set { this["StrukturbezeichnungCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Strukturtyp
		{
			get { return (string)this["Strukturtyp"]; }
			set { this["Strukturtyp"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturtypDraw
		{
			get { return (bool)this["StrukturtypDraw"]; }
			set { this["StrukturtypDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int StrukturtypCount
		{
			get { return (int)this["StrukturtypCount"]; }
			set { this["StrukturtypCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturRechtswert
		{
			get { return (string)this["StrukturRechtswert"]; }
			set { this["StrukturRechtswert"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturRechtswertDraw
		{
			get { return (bool)this["StrukturRechtswertDraw"]; }
			set { this["StrukturRechtswertDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int StrukturRechtswertCount
		{
			get { return (int)this["StrukturRechtswertCount"]; }
			set { this["StrukturRechtswertCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturHochwert
		{
			get { return (string)this["StrukturHochwert"]; }
			set { this["StrukturHochwert"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturHochwertDraw
		{
			get { return (bool)this["StrukturHochwertDraw"]; }
			set { this["StrukturHochwertDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int StrukturHochwertCount
		{
			get { return (int)this["StrukturHochwertCount"]; }
			set { this["StrukturHochwertCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Strukturhoehe
		{
			get { return (string)this["Strukturhoehe"]; }
			set { this["Strukturhoehe"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturhoeheDraw
		{
			get { return (bool)this["StrukturhoeheDraw"]; }
			set { this["StrukturhoeheDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int StrukturhoeheCount
		{
			get { return (int)this["StrukturhoeheCount"]; }
			set { this["StrukturhoeheCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Struktursohle
		{
			get { return (string)this["Struktursohle"]; }
			set { this["Struktursohle"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StruktursohleDraw
		{
			get { return (bool)this["StruktursohleDraw"]; }
			set { this["StruktursohleDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int StruktursohleCount
		{
			get { return (int)this["StruktursohleCount"]; }
			set { this["StruktursohleCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturDiameterOrWidth
		{
			get { return (string)this["StrukturDiameterOrWidth"]; }
			set { this["StrukturDiameterOrWidth"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturDiameterOrWidthDraw
		{
			get { return (bool)this["StrukturDiameterOrWidthDraw"]; }
			set { this["StrukturDiameterOrWidthDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int StrukturDiameterOrWidthCount
		{
			get { return (int)this["StrukturDiameterOrWidthCount"]; }
			set { this["StrukturDiameterOrWidthCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturHeight
		{
			get { return (string)this["StrukturHeight"]; }
			set { this["StrukturHeight"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturHeightDraw
		{
			get { return (bool)this["StrukturHeightDraw"]; }
			set { this["StrukturHeightDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int StrukturHeightCount
		{
			get { return (int)this["StrukturHeightCount"]; }
			set { this["StrukturHeightCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturInnerLength
		{
			get { return (string)this["StrukturInnerLength"]; }
			set { this["StrukturInnerLength"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturInnerLengthDraw
		{
			get { return (bool)this["StrukturInnerLengthDraw"]; }
			set { this["StrukturInnerLengthDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int StrukturInnerLengthCount
		{
			get { return (int)this["StrukturInnerLengthCount"]; }
			set { this["StrukturInnerLengthCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturInnerWidth
		{
			get { return (string)this["StrukturInnerWidth"]; }
			set { this["StrukturInnerWidth"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturInnerWidthDraw
		{
			get { return (bool)this["StrukturInnerWidthDraw"]; }
			set { this["StrukturInnerWidthDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int StrukturInnerWidthCount
		{
			get { return (int)this["StrukturInnerWidthCount"]; }
			set { this["StrukturInnerWidthCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string StrukturFrameDiameter
		{
			get { return (string)this["StrukturFrameDiameter"]; }
			set { this["StrukturFrameDiameter"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool StrukturFrameDiameterDraw
		{
			get { return (bool)this["StrukturFrameDiameterDraw"]; }
			set { this["StrukturFrameDiameterDraw"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int StrukturFrameDiameterCount
		{
			get { return (int)this["StrukturFrameDiameterCount"]; }
			set { this["StrukturFrameDiameterCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool IsNorthArrow
		{
			get { return (bool)this["IsNorthArrow"]; }
			set { this["IsNorthArrow"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public int ColumnsPerSheet
		{
			get { return (int)this["ColumnsPerSheet"]; }
			set { this["ColumnsPerSheet"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public int RowsPerSheet
		{
			get { return (int)this["RowsPerSheet"]; }
			set { this["RowsPerSheet"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3")]
		public int LinesCount
		{
			get { return (int)this["LinesCount"]; }
			set { this["LinesCount"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("90")]
		public double AngleArrow
		{
			get { return (double)this["AngleArrow"]; }
			set { this["AngleArrow"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("100")]
		public double DrawingScale
		{
			get { return (double)this["DrawingScale"]; }
			set { this["DrawingScale"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("35")]
		public double LenghtArrow
		{
			get { return (double)this["LenghtArrow"]; }
			set { this["LenghtArrow"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("180")]
		public double RasterHorizontal
		{
			get { return (double)this["RasterHorizontal"]; }
			set { this["RasterHorizontal"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("180")]
		public double RasterVertical
		{
			get { return (double)this["RasterVertical"]; }
			set { this["RasterVertical"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("3.5")]
		public double RowDistance
		{
			get { return (double)this["RowDistance"]; }
			set { this["RowDistance"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("5")]
		public double SheetBoundBottom
		{
			get { return (double)this["SheetBoundBottom"]; }
			set { this["SheetBoundBottom"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("20")]
		public double SheetBoundLeft
		{
			get { return (double)this["SheetBoundLeft"]; }
			set { this["SheetBoundLeft"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("5")]
		public double SheetBoundRight
		{
			get { return (double)this["SheetBoundRight"]; }
			set { this["SheetBoundRight"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("5")]
		public double SheetBoundTop
		{
			get { return (double)this["SheetBoundTop"]; }
			set { this["SheetBoundTop"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("25")]
		public double SheetGap
		{
			get { return (double)this["SheetGap"]; }
			set { this["SheetGap"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("5")]
		public double StructureGap
		{
			get { return (double)this["StructureGap"]; }
			set { this["StructureGap"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public double StructureScale
		{
			get { return (double)this["StructureScale"]; }
			set { this["StructureScale"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2.5")]
		public double TextHeight
		{
			get { return (double)this["TextHeight"]; }
			set { this["TextHeight"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("185")]
		public double TitleBlockHorizontal
		{
			get { return (double)this["TitleBlockHorizontal"]; }
			set { this["TitleBlockHorizontal"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("48")]
		public double TitleBlockVertical
		{
			get { return (double)this["TitleBlockVertical"]; }
			set { this["TitleBlockVertical"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Grad")]
		public AngleType AngleTyp
		{
			get { return (AngleType)this["AngleTyp"]; }
			set { this["AngleTyp"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("AreaLeft")]
		public AreaWithout FlaecheohneZeichnen
		{
			get { return (AreaWithout)this["FlaecheohneZeichnen"]; }
			set { this["FlaecheohneZeichnen"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("TiefsterAuslauf")]
		public ReferenceAngle ReferenceAngle
		{
			get { return (ReferenceAngle)this["ReferenceAngle"]; }
			set { this["ReferenceAngle"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("NachZeilen")]
		public SketchPosition SketchPositions
		{
			get { return (SketchPosition)this["SketchPositions"]; }
			set { this["SketchPositions"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Prozent")]
		public SlopeType SlopeType
		{
			get { return (SlopeType)this["SlopeType"]; }
			set { this["SlopeType"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("ObenLinks")]
		public StartCorner StartCorner
		{
			get { return (StartCorner)this["StartCorner"]; }
			set { this["StartCorner"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("ObenLinks")]
		public StructureDataPosition StructureDataPosition
		{
			get { return (StructureDataPosition)this["StructureDataPosition"]; }
			set { this["StructureDataPosition"] = value; }
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("RechtsUnten")]
		public TitleBlockPosition TitleBlockPosition
		{
			get { return (TitleBlockPosition)this["TitleBlockPosition"]; }
			set { this["TitleBlockPosition"] = value; }
		}
	}
}
