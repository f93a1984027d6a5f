/*
 * Registers two AutoCAD commands, each with a ribbon button built from the resources. The main
 * command creates a new SBModel, shows the dialog modally on it and, only if the user confirms and
 * the selections pass ValidateData, runs BandEditor on the model. That work is passed as a
 * delegate to the document's HandleException. The constructor stores the add-in in Instance, which
 * the dialog hands to its base class. The help command runs ShowHelp and ignores any exception.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using System.Threading;
using System.Windows;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;

using SuperelevationBand.Helpers;
using SuperelevationBand.Model;
using SuperelevationBand.Properties;
using System.Windows.Controls;
using SuperelevationBand.UI;
using Autodesk.Windows;
using System.IO;


namespace SuperelevationBand
{
    /// <summary>
    /// Main Class containing the plug-in logic.
    /// </summary>
    public partial class SuperelevationBand : AutoCADAddin
    {

        #region Public Culture Info

        /// <summary> 
        /// Language and Audience of the Application 
        /// </summary>
        public static string sLanguage_Application = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        /// <summary>
        /// Both culture values are read once from the current thread's UI culture when the type is
        /// initialised.
        /// </summary>
        public static string sCultureName_Application = Thread.CurrentThread.CurrentUICulture.Name;

        /// <summary>
        /// Set by the constructor and read by the dialog constructor, so the add-in must be created
        /// before any dialog is opened.
        /// </summary>
        public static SuperelevationBand Instance;

        #endregion

        #region Constructor

        public SuperelevationBand() : base(typeof(SuperelevationBand))
        {
            Instance = this;
        }

        #endregion

        [RibbonButtonFromResource(typeof(Resources), LargeImageKey = "ds2_32u16",
                                  TextKey = "CreateText", ToolTipKey = "CreateTooltip")]
        [CommandMethod("SuperelevationBandRE2012")]
        public void SuperelevationBandRE2012()
        {

            Document doc = Application.DocumentManager.CurrentDocument;

            //Wrap all user method into an exceptionhandling wrapper
            Action sb = delegate
            {
            
                // A fresh model per command run means earlier selections are not carried over
                // between runs.
                SBModel model = new SBModel();
                SuperelevationBand2012UI ui = new SuperelevationBand2012UI(model);
                bool isok = Application.ShowModalWindow(ui).Value;

                // Both checks are needed: the dialog result reports confirmation only, while
                // ValidateData reports whether every alignment required for the road type was
                // picked.
                if(isok && model.ValidateData())
                {
                    BandEditor be = new BandEditor(model);
                }
            }; // End exceptionhandling Wrapper

            //Call the Wrapper to void unhandled exceptions inside output
            doc.HandleException(sb);
        }

        [RibbonButtonFromResource(typeof(Resources),
           SmallImageKey = "question",
           ToolTipKey = "Help File", TextKey = "Help",
           Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
           InSlideOut = true)]
        [CommandMethod("SuperelevationBandRE2012Help")]
        public void OpenHelp()
        {
            // Any failure while opening help is swallowed, so the command ends silently.
            try { ShowHelp(); } catch { }
        }
     
    }
}
