/*
 * Pairs a pressure part's object id with its current name and the name of the pipe run it was read
 * from.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace ModifyPressurePipeNetwork.Renaming
{
    public class PartInfo
    {
        public ObjectId PartId { get; }
        public string PartName { get; set; }
        public string PipeRunName { get; set; }
        public PartInfo(ObjectId partId, string name, string pipeRunName)
        {
            PartId = partId;
            PartName = name;
            PipeRunName = pipeRunName;
        }
        /// <summary>
        /// Callers must open the part for write; setting Name on a read-only object fails.
        /// </summary>
        public void RenamePart(string newName, PressurePart part)
        {
            part.Name = newName;
            PartName = newName;
        }
        public PartInfo() { }
    }
}
