/*
 * Hides a fixed set of drawing objects with a drawable overrule that draws nothing. The
 * constructor takes for the given phase either the objects without GAEB items or the objects with
 * them, and makes that set the id filter, so only those objects reach WorldDraw. A single static
 * Instance is shared by the add and remove calls.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using NLog;
using System;
using System.Linq;
using Exception = System.Exception;

namespace GaebImport.Model.Helpers
{
    public class HasGaebProperties : DrawableOverrule
    {
        public static HasGaebProperties Instance;

        /// <summary>
        /// The filter is built once, so objects added to the drawing afterwards are drawn normally.
        /// </summary>
        public HasGaebProperties(bool IsShowGaebItems,string Phase)
        {
            if (IsShowGaebItems) //True => Will show only non GaebObjects
            {
                SetIdFilter(GaebExtendedDataProperties.GetAllEntitiesWithOutGaebItems(Phase).ToArray());
            }
            else if (!IsShowGaebItems) //False => Will show only GaebObjects
            {
                SetIdFilter(GaebExtendedDataProperties.GetAllEntitiesWithGaebItems(Phase).ToArray());
            }
        }

        //Remove the Overrule
        public static void RemoveOverrule()
        {
            try
            {
                Overrule.RemoveOverrule(RXObject.GetClass(typeof(DBObject)), Instance);
                Instance = null;
            }
            catch
            {
                // Instance is cleared even when removal throws, so the next AddOverrule creates
                // and registers a new overrule.
                Instance = null;
            }
        }

        //Add the Overrule
        public static void AddOverrule(bool IsShowGaebItems,string phase)
        {
            // While an instance exists, further calls do nothing, so switching mode or phase
            // requires RemoveOverrule first.
            if (Instance == null)
            {
                Instance = new HasGaebProperties(IsShowGaebItems,phase);
                Overrule.AddOverrule(RXObject.GetClass(typeof(DBObject)), Instance, false);
                Overrule.Overruling = true;
            }
        }

        /// <summary>
        /// Returning true without calling the base method leaves every filtered object with no
        /// graphics.
        /// </summary>
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            return true;

        }
    }

   
}
