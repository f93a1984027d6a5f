using System.Collections.Generic;
using System.Linq;

using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace BandDatasource.Extensions
{
    public static partial class ProfileViewExtensions
    {
        /// <summary>
        /// Collects the profile views of every alignment of the active Civil document as typed ids.
        /// </summary>
        public static List<ObjectId<ProfileView>> GetAllProfileViewsFromActiveDwg()
        {
            return AlignmentExtensions.GetAllAlignmentsFromActiveDwg(false, FlaggedAlignmentType.All)
                .SelectMany(alignmentId => alignmentId.Object.GetProfileViewIds().Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>())
                .Select(profileViewId => new ObjectId<ProfileView>(profileViewId))
                .ToList();
        }
    }
}
