/*
 * Writes a bay's definition onto its alignment's BusBayKey data inside a transaction from Wrap:
 * the nine dimensions, side, direction, link flag, picked station and the main alignment's id. The
 * enums are stored as ints, so reading them back needs casts to Side, Direction and YesNO.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using BusBay.Model.Common;

namespace BusBay.Model.Linking
{
    public static class ExtensionDictionaryHelper
    {
        /// <summary>Stores the bay's definition on its alignment, under the keys BusBayMain reads it back from.</summary>
        public static void SaveTo(ObjectId id, BusBayMain bay)
        {
            id.Database.Wrap(ta =>
            {
                // The data handle is disposed at the end of the lambda, while still inside Wrap.
                using (var data = ExtensionDictionary.Get(id, CivilHelper.BusBayKey, OpenMode.ForWrite))
                {
                    data.Set("Name", bay.Bay.Name);
                    data.Set("R1", bay.Bay.R1);
                    data.Set("R2", bay.Bay.R2);
                    data.Set("R3", bay.Bay.R3);
                    data.Set("R4", bay.Bay.R4);
                    data.Set("a", bay.Bay.a);
                    data.Set("l", bay.Bay.l);
                    data.Set("b", bay.Bay.b);
                    data.Set("t", bay.Bay.t);
                    data.Set("Side", (int)bay.Side);
                    data.Set("Direction", (int)bay.Direction);
                    data.Set("DynamicLink", (int)bay.DynamicLink);
                    data.Set("PickedStation", bay.PickedStation);
                    data.SetObjectId("AlignmentID", false, bay.AlignmentID);
                }
            });
        }
    }
}
