using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ZENRETIA.ForAutoCAD.UI.Resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class BrowseDialogResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal BrowseDialogResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZENRETIA.ForAutoCAD.UI.Resources.BrowseDialogResources", typeof(BrowseDialogResources).Assembly);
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

        public static string IeControlWarning
        {
            get
            {
                return ResourceManager.GetString("IeControlWarning", resourceCulture);
            }
        }

        public static string SelectedObjects
        {
            get
            {
                return ResourceManager.GetString("SelectedObjects", resourceCulture);
            }
        }

        public static string SuccessfullySavedBimKey
        {
            get
            {
                return ResourceManager.GetString("SuccessfullySavedBimKey", resourceCulture);
            }
        }
    }
}
