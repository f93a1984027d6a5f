/*
 * Pairs a drawing object's ObjectId with a description; ToString returns the description, so the
 * pair appears as that text wherever it is converted to a string.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.StructureSketch
{
    public class SimpleEntity
    {
        public ObjectId ObjectId { get; set; }

        public string Description { get; set; }

        public SimpleEntity(ObjectId objectId, string description)
        {
            ObjectId = objectId;
            Description = description;
        }

        public override string ToString()
        {
            return Description;
        }
    }

}
