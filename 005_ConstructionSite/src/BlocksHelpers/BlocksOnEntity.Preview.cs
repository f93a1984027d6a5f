using Autodesk.AutoCAD.DatabaseServices;
using ConstructionSite.Helpers;
using ConstructionSite.Model;

namespace ConstructionSite.BlocksHelpers
{
    public partial class BlocksOnEntity
    {
        /// <summary>
        /// Sign references placed by the running AddBlocksOnEntity, grouped into one block at its end.
        /// </summary>
        private ObjectIdCollection result = new ObjectIdCollection();

        public ObjectId MainBlockID { get; private set; }

        /// <summary>
        /// Block shown as preview (highlighted); RemoveGraphics deletes it.
        /// </summary>
        private ObjectId TransBlockID { get; set; }

        /// <summary>
        /// Replaces the preview with the signs for the current settings, placed and highlighted without zoom.
        /// </summary>
        public void AddTransientGraphics(CurveHelper curveHelper, double interval, double xOffset, double yoffset, bool isInvert, bool isAngleCurve, double rotationAngle, ReferencePointType referencePoint, BlockEntity sign, int skipInterval, int addInterval, int skipInStart, int skipInEnd)
        {
            RemoveGraphics();
            if (curveHelper == null || sign == null || curveHelper.CurveID.IsNull)
                return;
            try
            {
                AddBlocksOnEntity(curveHelper, interval, xOffset, yoffset, isInvert, isAngleCurve, rotationAngle, sign.Name, referencePoint, skipInterval, addInterval, skipInStart, skipInEnd, sign.Name + "-Preview", ObjectId.Null, true, false);
            }
            catch
            {
            }
            finally
            {
                result.Clear();
            }
        }
    }
}
