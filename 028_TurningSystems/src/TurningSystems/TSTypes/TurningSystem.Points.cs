using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using TurningSystems.Model;

namespace TurningSystems.TSTypes
{
    public abstract partial class TurningSystem
    {
        /// <summary>
        /// Local points of each line of the type (axis end at the origin, the system along negative
        /// x), set by SetAlignmentPoints.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Dictionary<TSAlignmentSide, Point2d[]> AlignmentPoints { get; set; }

        /// <summary>
        /// Draws the restricted area beside the placed edges and returns its id, or Null when the
        /// model asks for none.
        /// </summary>
        public abstract ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name);
    }
}
