namespace GaebImport.UI.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("GaebImport.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AddinName
        {
            get { return ResourceManager.GetString("AddinName", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DeletePosition
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DeletePosition", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DeleteSelected
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DeleteSelected", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap gaeb3_32
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("gaeb3_32", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap gaeb3_32_dark
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("gaeb3_32_dark", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap LabelGroup
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("LabelGroup", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap question
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("question", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap refresh_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("refresh_16", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Reports
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Reports", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Switch_Left
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Switch_Left", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap Switch_Right
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Switch_Right", resourceCulture); }
        }
    }
}
