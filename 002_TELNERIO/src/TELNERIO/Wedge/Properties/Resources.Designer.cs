using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TELNERIO.Wedge.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[DebuggerNonUserCode]
	[CompilerGenerated]
	public class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TELNERIO.Wedge.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static string AchseAauswaehlen => ResourceManager.GetString("AchseAauswaehlen", resourceCulture);

		public static string Aktualisieren => ResourceManager.GetString("Aktualisieren", resourceCulture);

		public static string aktuelleStation => ResourceManager.GetString("aktuelleStation", resourceCulture);

		public static Bitmap alignment => (Bitmap)ResourceManager.GetObject("alignment", resourceCulture);

		public static string AnfangsStation => ResourceManager.GetString("AnfangsStation", resourceCulture);

		public static string AusgewaehlteAchse => ResourceManager.GetString("AusgewaehlteAchse", resourceCulture);

		public static string Auswaehlen => ResourceManager.GetString("Auswaehlen", resourceCulture);

		public static string BeschriftungAchsen => ResourceManager.GetString("BeschriftungAchsen", resourceCulture);

		public static string Beschriftungsbereich => ResourceManager.GetString("Beschriftungsbereich", resourceCulture);

		public static string Beschriftungsintervall => ResourceManager.GetString("Beschriftungsintervall", resourceCulture);

		public static string Breite => ResourceManager.GetString("Breite", resourceCulture);

		public static string BreitemasseAnzeigen => ResourceManager.GetString("BreitemasseAnzeigen", resourceCulture);

		public static string Comma => ResourceManager.GetString("Comma", resourceCulture);

		public static string Delimiter => ResourceManager.GetString("Delimiter", resourceCulture);

		public static string Dialogeinstellungen => ResourceManager.GetString("Dialogeinstellungen", resourceCulture);

		public static string Dot => ResourceManager.GetString("Dot", resourceCulture);

		public static string Einfuegen => ResourceManager.GetString("Einfuegen", resourceCulture);

		public static string Eingabewertfalsch => ResourceManager.GetString("Eingabewertfalsch", resourceCulture);

		public static string Einstellungen => ResourceManager.GetString("Einstellungen", resourceCulture);

		public static string EndStation => ResourceManager.GetString("EndStation", resourceCulture);

		public static string Erzeugen => ResourceManager.GetString("Erzeugen", resourceCulture);

		public static string Intervall => ResourceManager.GetString("Intervall", resourceCulture);

		public static string Intervallrelativ => ResourceManager.GetString("Intervallrelativ", resourceCulture);

		public static string keineAchse => ResourceManager.GetString("keineAchse", resourceCulture);

		public static string Layer => ResourceManager.GetString("Layer", resourceCulture);

		public static string Loeschen => ResourceManager.GetString("Loeschen", resourceCulture);

		public static string Nachkommastellen => ResourceManager.GetString("Nachkommastellen", resourceCulture);

		public static string Name => ResourceManager.GetString("Name", resourceCulture);

		public static string Neigung => ResourceManager.GetString("Neigung", resourceCulture);

		public static string neuenReferenzpunktPicken => ResourceManager.GetString("neuenReferenzpunktPicken", resourceCulture);

		public static string OkContent => ResourceManager.GetString("OkContent", resourceCulture);

		public static string ParalleleAchsenText => ResourceManager.GetString("ParalleleAchsenText", resourceCulture);

		public static string Progress => ResourceManager.GetString("Progress", resourceCulture);

		public static Icon Querneigungsdreiecke_ohneLogo_32 => (Icon)ResourceManager.GetObject("Querneigungsdreiecke_ohneLogo_32", resourceCulture);

		public static string Querneigungskeile => ResourceManager.GetString("Querneigungskeile", resourceCulture);

		public static string QuerneigungskeileAktualisieren => ResourceManager.GetString("QuerneigungskeileAktualisieren", resourceCulture);

		public static string QuerneigungskeileBereich => ResourceManager.GetString("QuerneigungskeileBereich", resourceCulture);

		public static string QuerneigungskeileEinfuegen => ResourceManager.GetString("QuerneigungskeileEinfuegen", resourceCulture);

		public static string QuerneigungskeileLoeschen => ResourceManager.GetString("QuerneigungskeileLoeschen", resourceCulture);

		public static string Speichern => ResourceManager.GetString("Speichern", resourceCulture);

		public static string Standard => ResourceManager.GetString("Standard", resourceCulture);

		public static string Stationangeben => ResourceManager.GetString("Stationangeben", resourceCulture);

		public static string Stationauswaehlen => ResourceManager.GetString("Stationauswaehlen", resourceCulture);

		public static string StationGeometryPoint => ResourceManager.GetString("StationGeometryPoint", resourceCulture);

		public static string StationRangeEnd => ResourceManager.GetString("StationRangeEnd", resourceCulture);

		public static string StationRangeStart => ResourceManager.GetString("StationRangeStart", resourceCulture);

		public static string StationSuperTransPoint => ResourceManager.GetString("StationSuperTransPoint", resourceCulture);

		public static string Texthoehe => ResourceManager.GetString("Texthoehe", resourceCulture);

		public static string Textstil => ResourceManager.GetString("Textstil", resourceCulture);

		public static string Ueberhoehung => ResourceManager.GetString("Ueberhoehung", resourceCulture);

		public static string Zeichnen => ResourceManager.GetString("Zeichnen", resourceCulture);
	}
}
