/*
 * Ids of the chosen main, left and right alignments and their profiles, each typed to the kind of
 * Civil object it must refer to.
 */
using AutoCAD.Extensions.DatabaseServices;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using Profile = Autodesk.Civil.DatabaseServices.Profile;

namespace SuperelevationBand.UI
{
    public partial class Settings
    {
        private ObjectId<Alignment> _MainAlignment;
        private ObjectId<Alignment> _AlignmentRight;
        private ObjectId<Alignment> _AlignmentLeft;
        private ObjectId<Profile> _ProfileIDMain;
        private ObjectId<Profile> _ProfileIDLeft;
        private ObjectId<Profile> _ProfileIDRight;
    }
}
