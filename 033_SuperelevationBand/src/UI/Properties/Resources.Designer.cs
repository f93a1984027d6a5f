using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace SuperelevationBand.UI.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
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
                    resourceMan = new ResourceManager("SuperelevationBand.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string AlignmentLeft => ResourceManager.GetString("AlignmentLeft", resourceCulture);

        public static string AlignmentRight => ResourceManager.GetString("AlignmentRight", resourceCulture);

        public static Bitmap ds1_32 => (Bitmap)ResourceManager.GetObject("ds1_32", resourceCulture);

        public static string IconName => ResourceManager.GetString("IconName", resourceCulture);

        public static string IconName1 => ResourceManager.GetString("IconName1", resourceCulture);

        public static string IconName2 => ResourceManager.GetString("IconName2", resourceCulture);

        public static string MainAlignment => ResourceManager.GetString("MainAlignment", resourceCulture);

        public static string OkContent => ResourceManager.GetString("OkContent", resourceCulture);

        public static string Profile => ResourceManager.GetString("Profile", resourceCulture);

        public static string ProfileLeft => ResourceManager.GetString("ProfileLeft", resourceCulture);

        public static string ProfileRight => ResourceManager.GetString("ProfileRight", resourceCulture);

        public static string SampleLineGroup => ResourceManager.GetString("SampleLineGroup", resourceCulture);

        public static string Title => ResourceManager.GetString("Title", resourceCulture);
    }
}
