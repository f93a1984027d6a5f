using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TELNERIO.Wedge.Resources
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	[CompilerGenerated]
	internal class RibbonResources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal RibbonResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TELNERIO.Wedge.Resources.RibbonResources", typeof(RibbonResources).GetTypeInfo().Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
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

		internal static string CreateText => ResourceManager.GetString("CreateText", resourceCulture);

		internal static string CreateTooltip => ResourceManager.GetString("CreateTooltip", resourceCulture);

		internal static string DeleteText => ResourceManager.GetString("DeleteText", resourceCulture);

		internal static string DeleteTooltip => ResourceManager.GetString("DeleteTooltip", resourceCulture);

		internal static string InsertText => ResourceManager.GetString("InsertText", resourceCulture);

		internal static string InsertTooltip => ResourceManager.GetString("InsertTooltip", resourceCulture);

		internal static string PanelTitle => ResourceManager.GetString("PanelTitle", resourceCulture);

		internal static Icon Querneigungskeile_aktualisieren_16_dunkel => (Icon)ResourceManager.GetObject("Querneigungskeile_aktualisieren_16_dunkel", resourceCulture);

		internal static Icon Querneigungskeile_einfuegen_32_dunkel => (Icon)ResourceManager.GetObject("Querneigungskeile_einfuegen_32_dunkel", resourceCulture);

		internal static Icon Querneigungskeile_einstellungen_16_dunkel => (Icon)ResourceManager.GetObject("Querneigungskeile_einstellungen_16_dunkel", resourceCulture);

		internal static Icon Querneigungskeile_erstellen_32_dunkel => (Icon)ResourceManager.GetObject("Querneigungskeile_erstellen_32_dunkel", resourceCulture);

		internal static Icon Querneigungskeile_loeschen_16_dunkel => (Icon)ResourceManager.GetObject("Querneigungskeile_loeschen_16_dunkel", resourceCulture);

		internal static string RefreshText => ResourceManager.GetString("RefreshText", resourceCulture);

		internal static string RefreshTooltip => ResourceManager.GetString("RefreshTooltip", resourceCulture);

		internal static string SettingsText => ResourceManager.GetString("SettingsText", resourceCulture);
	}
}
