// Strongly typed access to RibbonResources.resx (the designer file the project lacked).
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TELNERIO.StructureSketch
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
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
					resourceMan = new ResourceManager("TELNERIO.StructureSketch.RibbonResources", typeof(RibbonResources).Assembly);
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

		internal static string CreateText => ResourceManager.GetString("CreateText", resourceCulture);

		internal static string CreateTooltip => ResourceManager.GetString("CreateTooltip", resourceCulture);

		internal static string MoveText => ResourceManager.GetString("MoveText", resourceCulture);

		internal static string MoveTooltip => ResourceManager.GetString("MoveTooltip", resourceCulture);

		internal static System.Drawing.Icon Schachtskizzen_erstellen_32_HuD => (System.Drawing.Icon)ResourceManager.GetObject("Schachtskizzen_erstellen_32_HuD", resourceCulture);

		internal static System.Drawing.Icon Beschriftung_verschieben_32_HuD => (System.Drawing.Icon)ResourceManager.GetObject("Beschriftung_verschieben_32_HuD", resourceCulture);
	}
}
