/*
 * Defines a plain record holding a name, a value and a count, and gives the partial Solid3dData
 * class a constructor that pairs a solid's ObjectId with a 3D point.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Data;
using NLog;
using Autodesk.AutoCAD.GraphicsInterface;
using ACFrame = Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Web;

namespace RoadSign
{
    public class NoAttributes
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int Count { get; set; }

        /// <summary>
        /// Stores the arguments unchanged, so null strings and a zero or negative count are kept as
        /// given.
        /// </summary>
        public NoAttributes(string name, string value, int count)
        {
            this.Name = name;
            this.Value = value;
            this.Count = count;
        }
    }

    public partial class Solid3dData
    {
        /// <summary>
        /// Neither argument is checked, so ObjectId.Null is stored as is.
        /// </summary>
        public Solid3dData(ObjectId id, Point3d p)
        {
            Point = p;
            SolidId = id;
        }
    }
}
