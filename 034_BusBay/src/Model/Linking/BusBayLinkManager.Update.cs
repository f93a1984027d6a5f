using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using BusBay.Model.Common;
using System.Collections.Generic;

namespace BusBay.Model.Linking
{
    public partial class BusBayLinkManager
    {
        /// <summary>
        /// The bays linked to a changed main alignment are rebuilt in place from their stored definition,
        /// those with a dynamic link only.
        /// </summary>
        protected override void UpdateLinkedEntities(IEnumerable<ObjectId> tos)
        {
            foreach (var busBayId in tos)
            {
                Document.Database.Wrap(ta =>
                {
                    var busBay = new BusBayMain(ExtensionDictionary.Get(busBayId, CivilHelper.BusBayKey, OpenMode.ForRead));
                    if (busBay.DynamicLink == YesNO.Yes)
                        busBay.UpdataBusBay(ta, busBayId);
                });
            }
        }
    }
}
