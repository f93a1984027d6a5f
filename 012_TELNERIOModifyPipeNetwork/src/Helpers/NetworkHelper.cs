/*
 * Helpers for pipe networks: deciding whether an item with given start and end points lies in a
 * selection area, and finding a pipe in a network by name.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using System;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class NetworkHelper
    {
        /// <summary>
        /// Include-all returns true even with a null area. Otherwise a null area gives false, and
        /// the item counts when its start point lies inside, plus its end point unless
        /// checkOnlyStart is set.
        /// </summary>
        public static bool IsAddAble(Polyline area, bool isIncludeAllStructures, Point3d StartPoint, Point3d EndPoint, bool checkOnlyStart)
        {
            if (isIncludeAllStructures)
                return true;
            if (area == null)
                return false;
            if (checkOnlyStart)
                return area.IsPointInside(StartPoint);
            else
                return area.IsPointInside(EndPoint) == true && area.IsPointInside(StartPoint) == true;
        }

        /// <summary>
        /// Returns the first pipe whose name is exactly equal, or null for a null network ID or
        /// when no pipe matches.
        /// </summary>
        public static Pipe GetPipe(Transaction ta, ObjectId NetworkId, string name)
        {
            if (NetworkId.IsNull)
                return null;
            Network net = ta.GetObject(NetworkId, OpenMode.ForRead) as Network;
            for (int i = 0; i < net.GetPipeIds().Count; i++)
            {
                Pipe pi = ta.GetObject(net.GetPipeIds()[i], OpenMode.ForRead) as Pipe;
                if (pi.Name.Equals(name))
                    return pi;
            }
            return null;
        }
        
    }
}
