/*
 * Registers the road segmentation commands and their ribbon buttons with AutoCAD. Each command
 * wraps its work in a try block that logs any exception at Fatal level. CorridorSegmentation asks
 * the user for settings in a modal dialog before slicing, while the update and delete commands
 * build a Setting directly and hand it to UpdateSolids. Every command constructs a new Setting,
 * whose constructor throws when the drawing has no extracted corridor solids, so that case ends up
 * in the log.
 */
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.NLog;
using AutoCAD.Extensions.UI.Runtime;
using NLog;
using RoadSegmentation.Properties;
using RoadSegmentation.UI;
using System;
using System.Windows.Controls;
using System.Windows.Input;

using ACApp = Autodesk.AutoCAD.ApplicationServices.Application;
using WPFWindow = System.Windows.Window;

namespace RoadSegmentation
{
    public class RoadSegmentationAddin : AutoCADAddin
    {
        #region Private
        /// <summary>
        /// Created once by the static constructor and used by every catch block below.
        /// </summary>
        private readonly static ILogger _logger;
        #endregion

        #region Property
        /// <summary>
        /// Points to the most recently constructed add-in, because the instance constructor assigns
        /// it.
        /// </summary>
        public static RoadSegmentationAddin Instance { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        ///     Make sure the RibbonButtonFromResource and CommandMethod attribute name are distinct.
        /// </summary>
        static RoadSegmentationAddin()
        {
            var loggerFactory = ConfigureExtensions.CreateLogFactory(typeof(RoadSegmentationAddin));
            _logger = loggerFactory.GetLogger("RoadSegmentation");
        }

        public RoadSegmentationAddin() : base(typeof(RoadSegmentationAddin)) { 
            Instance = this;
        }
        #endregion


        [RibbonButtonFromResource(typeof(Resources), TextKey ="Corridor", ToolTipKey ="ExecuteRoadSegmentation", LargeImageKey = "roadsegmentation_32x32")]
        [CommandMethod("CorridorSegmentation")]
        public void CorridorSegmentation()
        {
            {

                try
                {
                    var setting = new Setting();
                    var window = new RoadSegmentationDialog(setting);
                    // Slicing runs only when the dialog returns true. False or null ends the
                    // command without slicing.
                    var result = ACApp.ShowModalWindow(window);
                    if (result == true)
                    {
                        // The wait cursor stays set for the whole slicing run and is reset to the
                        // arrow once PerformSlicing returns.
                        Mouse.OverrideCursor = Cursors.Wait;
                        var roadSegmentation = new Slicer(Logger, setting);                     
                        roadSegmentation.PerformSlicing();
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }

                }
                catch (System.Exception ex)
                {
                    _logger.Log(LogLevel.Fatal, ex.ToString());
                }
            }

        }

        [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
                                    TextKey = "TextUpdate", ToolTipKey = "ToolTipUpdateRoadSegmentation", SmallImageKey = "refresh_16", InSlideOut = true)]
        [CommandMethod("UpdateCorridorSegmentation")]
        public void UpdateCorridorSegmentation()
        {
            {

                try
                {
                    var setting = new Setting();
                    Mouse.OverrideCursor = Cursors.Wait;
                    // UpdateSolids receives the fresh Setting without any dialog, so it works only
                    // from what that Setting holds after construction.
                    var segmentationUpdate = new UpdateSolids(_logger, setting);
                    segmentationUpdate.PerformUpdate();
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
                catch (System.Exception ex)
                {
                    _logger.Log(LogLevel.Fatal, ex.ToString());
                }
            }

        }

        [RibbonButtonFromResource(typeof(Resources), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Orientation.Horizontal,
                                    TextKey = "TextDelete", ToolTipKey = "ToolTipDeleteRoadSegmentation", SmallImageKey = "delete_12x12", InSlideOut = true)]
        [CommandMethod("DeleteSegmentedSolids")]
        public void DeleteSegmentedSolids()
        {
            {

                try
                {
                    // The wait cursor is set here before the Setting is built. An exception from
                    // the Setting constructor therefore reaches the catch below, and that catch
                    // also restores the arrow cursor.
                    Mouse.OverrideCursor = Cursors.Wait;
                    var setting = new Setting();
                    var segmentationUpdate = new UpdateSolids(_logger, setting);
                    segmentationUpdate.DeleteSegmentedSolids();     
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
                catch (System.Exception ex)
                {
                    _logger.Log(LogLevel.Fatal, ex.ToString());
                    Mouse.OverrideCursor = Cursors.Arrow;
                }
            }

        }

    }
}
