/*
 * Holds the typed id of the profile view that a list item stands for.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace BandDatasource.ViewModels
{
    public partial class ProfileViewItem
    {
        public ObjectId<ProfileView> Id { get; set; }
    }
}
