// Strongly typed access to Resources.resx (the designer file the project lacked).
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TELNERIO.StructureSketch.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[DebuggerNonUserCode]
	[CompilerGenerated]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TELNERIO.StructureSketch.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string A0 => ResourceManager.GetString("A0", resourceCulture);

		internal static string A1 => ResourceManager.GetString("A1", resourceCulture);

		internal static string A2 => ResourceManager.GetString("A2", resourceCulture);

		internal static string A3 => ResourceManager.GetString("A3", resourceCulture);

		internal static string A4hoch => ResourceManager.GetString("A4hoch", resourceCulture);

		internal static string AnschlussnetzWahl => ResourceManager.GetString("AnschlussnetzWahl", resourceCulture);

		internal static string HauptnetzWahl => ResourceManager.GetString("HauptnetzWahl", resourceCulture);

		internal static string DruckleitungsnetzWahl => ResourceManager.GetString("DruckleitungsnetzWahl", resourceCulture);

		internal static string Deckeldurchmesser_Text => ResourceManager.GetString("Deckeldurchmesser_Text", resourceCulture);

		internal static string Deckelhoehe_Text => ResourceManager.GetString("Deckelhoehe_Text", resourceCulture);

		internal static string Druckleitungsnetz => ResourceManager.GetString("Druckleitungsnetz", resourceCulture);

		internal static string Eiförmig => ResourceManager.GetString("Eiförmig", resourceCulture);

		internal static string Ellipsenförmig => ResourceManager.GetString("Ellipsenförmig", resourceCulture);

		internal static string Kreisförmig => ResourceManager.GetString("Kreisförmig", resourceCulture);

		internal static string Rechteckig => ResourceManager.GetString("Rechteckig", resourceCulture);

		internal static string Gekrümmt => ResourceManager.GetString("Gekrümmt", resourceCulture);

		internal static string undefiniert => ResourceManager.GetString("undefiniert", resourceCulture);

		internal static string FreieEinstellung => ResourceManager.GetString("FreieEinstellung", resourceCulture);

		internal static string Gefaelle => ResourceManager.GetString("Gefaelle", resourceCulture);

		internal static string Gefaelle_Text => ResourceManager.GetString("Gefaelle_Text", resourceCulture);

		internal static string Gon => ResourceManager.GetString("Gon", resourceCulture);

		internal static string Grad => ResourceManager.GetString("Grad", resourceCulture);

		internal static string HaltungsangabenPicken => ResourceManager.GetString("HaltungsangabenPicken", resourceCulture);

		internal static string Hochwert_Mitte_Text => ResourceManager.GetString("Hochwert_Mitte_Text", resourceCulture);

		internal static string HoechsterAuslauf => ResourceManager.GetString("HoechsterAuslauf", resourceCulture);

		internal static string TiefsterAuslauf => ResourceManager.GetString("TiefsterAuslauf", resourceCulture);

		internal static string HoeheLaenge => ResourceManager.GetString("HoeheLaenge", resourceCulture);

		internal static string Innendurchmesser => ResourceManager.GetString("Innendurchmesser", resourceCulture);

		internal static string Innendurchmesser_Text => ResourceManager.GetString("Innendurchmesser_Text", resourceCulture);

		internal static string LinksOben => ResourceManager.GetString("LinksOben", resourceCulture);

		internal static string LinksUnten => ResourceManager.GetString("LinksUnten", resourceCulture);

		internal static string RechtsOben => ResourceManager.GetString("RechtsOben", resourceCulture);

		internal static string RechtsUnten => ResourceManager.GetString("RechtsUnten", resourceCulture);

		internal static string ObenLinks => ResourceManager.GetString("ObenLinks", resourceCulture);

		internal static string ObenMittig => ResourceManager.GetString("ObenMittig", resourceCulture);

		internal static string ObenRechts => ResourceManager.GetString("ObenRechts", resourceCulture);

		internal static string UntenLinks => ResourceManager.GetString("UntenLinks", resourceCulture);

		internal static string UntenRechts => ResourceManager.GetString("UntenRechts", resourceCulture);

		internal static string Material => ResourceManager.GetString("Material", resourceCulture);

		internal static string Material_Text => ResourceManager.GetString("Material_Text", resourceCulture);

		internal static string NachSpalten => ResourceManager.GetString("NachSpalten", resourceCulture);

		internal static string NachZeilen => ResourceManager.GetString("NachZeilen", resourceCulture);

		internal static string Name => ResourceManager.GetString("Name", resourceCulture);

		internal static string Name_Text => ResourceManager.GetString("Name_Text", resourceCulture);

		internal static string NoReference => ResourceManager.GetString("NoReference", resourceCulture);

		internal static string Position1 => ResourceManager.GetString("Position1", resourceCulture);

		internal static string Profilart => ResourceManager.GetString("Profilart", resourceCulture);

		internal static string Profilart_Text => ResourceManager.GetString("Profilart_Text", resourceCulture);

		internal static string Profilbreite => ResourceManager.GetString("Profilbreite", resourceCulture);

		internal static string Profilbreite_Text => ResourceManager.GetString("Profilbreite_Text", resourceCulture);

		internal static string Profilhoehe => ResourceManager.GetString("Profilhoehe", resourceCulture);

		internal static string Profilhoehe_Text => ResourceManager.GetString("Profilhoehe_Text", resourceCulture);

		internal static string Promille => ResourceManager.GetString("Promille", resourceCulture);

		internal static string Prozent => ResourceManager.GetString("Prozent", resourceCulture);

		internal static string Rechtswert_Mitte_Text => ResourceManager.GetString("Rechtswert_Mitte_Text", resourceCulture);

		internal static string Rohrsohle_Innen => ResourceManager.GetString("Rohrsohle_Innen", resourceCulture);

		internal static string Rohrsohle_Innen_Text => ResourceManager.GetString("Rohrsohle_Innen_Text", resourceCulture);

		internal static string Rohrsohle_Mitte => ResourceManager.GetString("Rohrsohle_Mitte", resourceCulture);

		internal static string Rohrsohle_Mitte_Text => ResourceManager.GetString("Rohrsohle_Mitte_Text", resourceCulture);

		internal static string Schachtbezeichnung_Text => ResourceManager.GetString("Schachtbezeichnung_Text", resourceCulture);

		internal static string Schachtbreite_Text => ResourceManager.GetString("Schachtbreite_Text", resourceCulture);

		internal static string Schachtdurchmesser_Text => ResourceManager.GetString("Schachtdurchmesser_Text", resourceCulture);

		internal static string Schachthoehe_Text => ResourceManager.GetString("Schachthoehe_Text", resourceCulture);

		internal static string Schachtlaenge_Text => ResourceManager.GetString("Schachtlaenge_Text", resourceCulture);

		internal static string Schachtsohle_Text => ResourceManager.GetString("Schachtsohle_Text", resourceCulture);

		internal static string Schachttyp_Text => ResourceManager.GetString("Schachttyp_Text", resourceCulture);

		internal static string Standard => ResourceManager.GetString("Standard", resourceCulture);

		internal static string Zielpunkt => ResourceManager.GetString("Zielpunkt", resourceCulture);

		internal static string alleFlaechen => ResourceManager.GetString("alleFlaechen", resourceCulture);

		internal static string keins => ResourceManager.GetString("keins", resourceCulture);

		internal static string linksvomSchriftfeld => ResourceManager.GetString("linksvomSchriftfeld", resourceCulture);

		internal static string oberhalbundlinksvomSchriftfeld => ResourceManager.GetString("oberhalbundlinksvomSchriftfeld", resourceCulture);

		internal static string oberhalbvomSchriftfeld => ResourceManager.GetString("oberhalbvomSchriftfeld", resourceCulture);

		internal static string von_nach => ResourceManager.GetString("von_nach", resourceCulture);

		internal static string von_nach_Text => ResourceManager.GetString("von_nach_Text", resourceCulture);
	}
}
