using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ZENRETIA.ForAutoCAD.UI.Resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class CostDialogResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal CostDialogResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZENRETIA.ForAutoCAD.UI.Resources.CostDialogResources", typeof(CostDialogResources).Assembly);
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

        public static string ComponentGroups
        {
            get
            {
                return ResourceManager.GetString("ComponentGroups", resourceCulture);
            }
        }

        public static string DIN276
        {
            get
            {
                return ResourceManager.GetString("DIN276", resourceCulture);
            }
        }

        public static string ElementPrice
        {
            get
            {
                return ResourceManager.GetString("ElementPrice", resourceCulture);
            }
        }

        public static string Equipments
        {
            get
            {
                return ResourceManager.GetString("Equipments", resourceCulture);
            }
        }

        public static string Materials
        {
            get
            {
                return ResourceManager.GetString("Materials", resourceCulture);
            }
        }

        public static string NoDetails
        {
            get
            {
                return ResourceManager.GetString("NoDetails", resourceCulture);
            }
        }

        public static string Object
        {
            get
            {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }

        public static string Objects
        {
            get
            {
                return ResourceManager.GetString("Objects", resourceCulture);
            }
        }

        public static string OmniClass
        {
            get
            {
                return ResourceManager.GetString("OmniClass", resourceCulture);
            }
        }

        public static string Others
        {
            get
            {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }

        public static string Quantity
        {
            get
            {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }

        public static string ShowDetails
        {
            get
            {
                return ResourceManager.GetString("ShowDetails", resourceCulture);
            }
        }

        public static string Time
        {
            get
            {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }

        public static string Total
        {
            get
            {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }

        public static string UniClass
        {
            get
            {
                return ResourceManager.GetString("UniClass", resourceCulture);
            }
        }

        public static string UnitPrice
        {
            get
            {
                return ResourceManager.GetString("UnitPrice", resourceCulture);
            }
        }

        public static string Wages
        {
            get
            {
                return ResourceManager.GetString("Wages", resourceCulture);
            }
        }
    }
}
