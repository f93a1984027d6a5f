/*
 * Fields of ApplyPropertiesModel: one sample line group id, a map from group ids to strings, and a
 * typed alignment id.
 */
namespace ProfileViewBandModifier.Model
{
    using System.Collections.Generic;
    using Autodesk.Civil.DatabaseServices;
    using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

    public partial class ApplyPropertiesModel
    {
        private ObjectId _sampleLineGroupId;
        /// <summary>
        /// The nullable annotation allows this map to be null, meaning there is no map at all.
        /// </summary>
        private Dictionary<ObjectId, string>? _sampleLineGroupIds;
        private AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> _MainAlignment;
    }
}
