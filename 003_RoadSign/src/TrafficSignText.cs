using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace RoadSign
{
    public class TrafficSignText
    {
        /// <summary>
        /// Unique identifier.
        /// </summary>
        public string Ident { get; set; }  //唯一标识
        public string Block { get; set; }
        public string Content { get; set; }
        public double TextHeight { get; set; }
        /// <summary>
        /// Location and Position are stored separately, so setting one never updates the other.
        /// </summary>
        public Point3d Location { get; set; }
        public Point3d Position { get; set; }
        public string Layer { get; set; }
        public double Scale { get; set; }
        public Color Color { get; set; }
        public string Counter { get; set; }

        ///       <summary>
        ///        Name of the text style assigned to the text.
        ///        </summary>
        public string TextStyleName { get; set; }

        /// <summary>
        /// Kept alongside TextStyleName; nothing here keeps the two in step.
        /// </summary>
        public ObjectId TextStyleId { get; set; }

        public double Rotation { get; set; }
        public double Width { get; set; }
        public int TextType { get; set; }

        ///        <summary>
        ///         True if the font of the text is a true type font.
        ///         </summary>
        public bool TrueType { get; set; }

        public double WidthFactor { get; set; }
        public int Column { get; set; }
        /// <summary>
        /// True when the source is single-line DBText rather than another text kind.
        /// </summary>
        public bool IsDBText { get; set; }
    }
}
