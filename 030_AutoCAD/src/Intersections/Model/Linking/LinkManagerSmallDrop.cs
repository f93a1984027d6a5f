using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using Intersections.Model.Common;
using Intersections.Model.ExtendedData;
using NLog;

namespace Intersections.Model.Linking
{
    /// <summary>
    /// Small drops linked to their intersection: when the intersection changes, each drop is rebuilt in place from
    /// the settings stored on it.
    /// </summary>
    public class LinkManagerSmallDrop : LinkManager
    {
        public LinkManagerSmallDrop(Document document, ILogger logger) : base(document, "Intersections.SmallDrop", logger)
        {
        }

        protected override void UpdateLinkedEntities(IEnumerable<ObjectId> tos)
        {
            foreach (ObjectId drop in tos)
            {
                var settings = DropData.Load(drop);
                if (settings != null)
                    new SmallDrop(settings).CreateDrop(false, drop);
            }
        }
    }
}
