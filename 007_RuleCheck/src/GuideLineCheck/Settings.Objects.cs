/*
 * Declares the settings' typed id fields for an alignment, a corridor and a profile.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace GuideLineCheck
{
    public partial class Settings
    {
        private ObjectId<Alignment> _MainAlignment;
        private ObjectId<Corridor> _Corridor;
        private ObjectId<Profile> _ProfileID;
    }
}
