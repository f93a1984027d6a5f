using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TELNERIO.Wedge.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
	[CompilerGenerated]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		[DefaultSettingValue("1")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public double CannoScale
		{
			get
			{
				return (double)this["CannoScale"];
			}
			set
			{
				this["CannoScale"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Belag,Gehweg,Busbucht,Radweg")]
		public string CodesList
		{
			get
			{
				return (string)this["CodesList"];
			}
			set
			{
				this["CodesList"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public int DecimalPlacesSlope
		{
			get
			{
				return (int)this["DecimalPlacesSlope"];
			}
			set
			{
				this["DecimalPlacesSlope"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("2")]
		[DebuggerNonUserCode]
		public int DecimalPlacesWidht
		{
			get
			{
				return (int)this["DecimalPlacesWidht"];
			}
			set
			{
				this["DecimalPlacesWidht"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("Standard")]
		public string DimStyle
		{
			get
			{
				return (string)this["DimStyle"];
			}
			set
			{
				this["DimStyle"] = value;
			}
		}

		[DefaultSettingValue("True")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public bool DrawWidth
		{
			get
			{
				return (bool)this["DrawWidth"];
			}
			set
			{
				this["DrawWidth"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public string EndStation
		{
			get
			{
				return (string)this["EndStation"];
			}
			set
			{
				this["EndStation"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		[DebuggerNonUserCode]
		public bool Intervall
		{
			get
			{
				return (bool)this["Intervall"];
			}
			set
			{
				this["Intervall"] = value;
			}
		}

		[DefaultSettingValue("True")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public bool Intervallrelativ
		{
			get
			{
				return (bool)this["Intervallrelativ"];
			}
			set
			{
				this["Intervallrelativ"] = value;
			}
		}

		[DefaultSettingValue("C-Beschriftung Achse")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public string Layer
		{
			get
			{
				return (string)this["Layer"];
			}
			set
			{
				this["Layer"] = value;
			}
		}

		[DefaultSettingValue("False")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public bool ParalleleAchsen
		{
			get
			{
				return (bool)this["ParalleleAchsen"];
			}
			set
			{
				this["ParalleleAchsen"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public string StartStation
		{
			get
			{
				return (string)this["StartStation"];
			}
			set
			{
				this["StartStation"] = value;
			}
		}

		[DefaultSettingValue("False")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public bool StationGeometryPoint
		{
			get
			{
				return (bool)this["StationGeometryPoint"];
			}
			set
			{
				this["StationGeometryPoint"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		[DebuggerNonUserCode]
		public bool StationRangeEnd
		{
			get
			{
				return (bool)this["StationRangeEnd"];
			}
			set
			{
				this["StationRangeEnd"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool StationRangeStart
		{
			get
			{
				return (bool)this["StationRangeStart"];
			}
			set
			{
				this["StationRangeStart"] = value;
			}
		}

		[DefaultSettingValue("True")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public bool StationSuperTransPoint
		{
			get
			{
				return (bool)this["StationSuperTransPoint"];
			}
			set
			{
				this["StationSuperTransPoint"] = value;
			}
		}

		[DefaultSettingValue("1.5")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public double TextHeight
		{
			get
			{
				return (double)this["TextHeight"];
			}
			set
			{
				this["TextHeight"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("Standard")]
		[DebuggerNonUserCode]
		public string TextStyle
		{
			get
			{
				return (string)this["TextStyle"];
			}
			set
			{
				this["TextStyle"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("2")]
		public double Ueberhoehung
		{
			get
			{
				return (double)this["Ueberhoehung"];
			}
			set
			{
				this["Ueberhoehung"] = value;
			}
		}

		[DebuggerNonUserCode]
		[DefaultSettingValue("50")]
		[UserScopedSetting]
		public double UserDistance
		{
			get
			{
				return (double)this["UserDistance"];
			}
			set
			{
				this["UserDistance"] = value;
			}
		}

		[DefaultSettingValue("Wedge_")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public string Wedge
		{
			get
			{
				return (string)this["Wedge"];
			}
			set
			{
				this["Wedge"] = value;
			}
		}

		[DefaultSettingValue("WedgeL_")]
		[UserScopedSetting]
		[DebuggerNonUserCode]
		public string WedgeL
		{
			get
			{
				return (string)this["WedgeL"];
			}
			set
			{
				this["WedgeL"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("WedgeR_")]
		[DebuggerNonUserCode]
		public string WedgeR
		{
			get
			{
				return (string)this["WedgeR"];
			}
			set
			{
				this["WedgeR"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("Point")]
		[DebuggerNonUserCode]
		public string Delimiter
		{
			get
			{
				return (string)this["Delimiter"];
			}
			set
			{
				this["Delimiter"] = value;
			}
		}
	}
}
