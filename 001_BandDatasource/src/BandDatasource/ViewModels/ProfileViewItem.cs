/*
 * Pairs a profile view id with a display name. Equality and hashing look only at the underlying
 * id, so two items for the same view are equal even when their names differ.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using BandDatasource.Extensions;

namespace BandDatasource.ViewModels
{
    public partial class ProfileViewItem
    {
        public string Name { get; set; }

        public ProfileViewItem(string name, ObjectId<ProfileView> id) 
        {
            Name = name; 
            Id = id; 
        }

        public ProfileViewItem(ObjectId<ProfileView> id)
        {
            Id = id;
            // Reads the name from the drawing at construction, which opens a transaction each
            // time.
            Name = ProfileViewExtensions.GetProfileViewNameById(id);
        }

        public override bool Equals(object obj)
        {
            if (obj is ProfileViewItem other)
            {
                // Compares the raw ids; Name is ignored.
                return Id.TheId == other.Id.TheId;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Id.TheId.GetHashCode();
        }
    }
}
