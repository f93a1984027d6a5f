/*
 * Declares the cross-section checker's typed id fields for a corridor, an alignment and a profile.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace RuleCheck.Model.Checker
{
    public partial class CrossSectionChecker
    {
        private ObjectId<Corridor> SelectedCorridor;
        private ObjectId<Alignment> MainAlignment;
        private ObjectId<Profile> Profile;
    }
}
