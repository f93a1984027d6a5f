using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.EditorInput;
using AutoCAD.Extensions.Civil.ApplicationServices.Tag;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

// ReSharper disable CheckNamespace

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class ProfileExtensions
    {
        /// <summary>
        /// Profiles of all alignments flattened into one sequence, evaluated lazily.
        /// </summary>
        public static IEnumerable<ObjectId<Profile>> GetAllProfiles(this CivilDocument civilDoc)
        {
            return civilDoc.GetAllAlignments().SelectMany(a => a.GetProfiles());
        }
        /// <summary>
        /// Only profiles belonging to this alignment are offered for picking.
        /// </summary>
        public static PromptEntityIdResult<Profile> PickProfile(this ObjectId<Alignment> alignmentId, string message)
        {
            return Application.DocumentManager.CurrentDocument.Editor.GetEntityId<Profile>(message, () =>alignmentId.GetProfiles());
        }
        /// <summary>
        /// Returns null instead of throwing when the station is outside the profile's start and end
        /// stations or ElevationAt throws ArgumentException.
        /// </summary>
        public static double? SaveGetElevationAt(this Profile profile, Station station)
        {
            try
            {
                // Both ends are inclusive, so the start and end stations return an elevation.
                if(station >= profile.StartingStation && station <= profile.EndingStation)
                {
                    return profile.ElevationAt(station);
                }
                else
                {
                    return null;
                }
            }
            catch(ArgumentException)
            {
                return null;
            }
        }
    }
}
