/*
 * Lets the user pick a profile view in the current document and reads a profile view's name.
 * Picking goes through GetEntityId with a listing method and the name of the Name property.
 * Reading opens its own transaction.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;

namespace BandDatasource.Extensions
{
    public static partial class ProfileViewExtensions
    {
        public static PromptEntityIdResult<ProfileView> PickProfileView(string message)
        {
            // Uses the editor of whichever document is current at call time; unlike the pipe
            // network pick, no editor is passed in.
            return Application.DocumentManager.CurrentDocument.Editor.GetEntityId(message, GetAllProfileViewsFromActiveDwg, nameof(ProfileView.Name));
        }

        public static string GetProfileViewNameById(ObjectId<ProfileView> id)
        {
            // Returns an empty string when the id does not open to a profile view.
            return id.TransactWith(ta => id.GetObject(OpenMode.ForRead)?.Name ?? string.Empty);
        }
    }
}
