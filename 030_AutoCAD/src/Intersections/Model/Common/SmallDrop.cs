/*
 * Tests whether a small drop can be built by creating one through CreateDrop as a trial, then
 * erasing it, while holding the fillet radius and intersection settings that other parts of the
 * partial class use.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.Settings;
using System.Collections.Generic;

namespace Intersections.Model.Common
{
    public partial class SmallDrop
    {
        public double FilletRadius { get; set; }
        IntersectionSettings _Settings { get; set; }

        public SmallDrop(IntersectionSettings DropSettings)
        {
            FilletRadius = 0.75;
            _Settings=DropSettings;
        }
        public bool IsPossibleToCreateSmallDrop()
        {
            try
            {
                // A null id from the trial creation means no drop could be built.
                ObjectId Result = CreateDrop(true, ObjectId.Null);
                if (Result.IsNull)
                    return false;

                // The trial drop is erased once it has proved creation works.
                CivilHelper.EraseEntites(new List<ObjectId>() { Result });
                return true;

            }
            catch
            {
               // Any exception during creation or erasing is reported as not possible.
               return false;
            }

           
        }
    }

    }
