/*
 * Moves Civil 3D vertical profiles between the drawing and OKSTRA data, working inside the
 * caller's transaction. On export, Getprofiles opens each given profile, keeps only
 * finished-ground and existing-ground profiles, and returns them sorted by name. On import, the
 * public AddProfileEntities walks the checked children of an imported alignment and matches each
 * one by name to a gradient or a horizontal line of the OKSTRA axis. It then passes that element's
 * coordinates to a private overload, which creates a layout profile on the alignment and adds its
 * PVIs.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using Oklabi.NET.Wrapper;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.Export;
using OKSTRA.Model.Import;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public partial class ProfileHelper
    {

#region Export

        /// <summary>
        /// Each id is cast to a Civil Profile, so an id of any other object type throws
        /// InvalidCastException. Profiles of types other than FG or EG are left out, and an empty
        /// id collection yields an empty list.
        /// </summary>
        public static List<ExportableProfile> Getprofiles(Transaction ta, ObjectIdCollection profileIDs)
        {
            var resultProfiles = new List<ExportableProfile>();
            foreach (ObjectId id in profileIDs)
            {
                var profile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(id, OpenMode.ForRead);
                if (profile.ProfileType == ProfileType.FG || profile.ProfileType == ProfileType.EG)
                {   //ProfileType.Offset is not required, case base on OKSTRA_Basis
                    var result = new ExportableProfile(id)
                    {
                        Name = profile.Name,
                        Description = profile.Description,
                        ProfileType = profile.ProfileType,
                        Geometry = GetGeometry(profile.PVIs),
                    };
                    resultProfiles.Add(result);
                }
            }
            // Sorting by Name makes the output order independent of the order of profileIDs.
            return resultProfiles.OrderBy(p => p.Name).ToList();
        }
        
 #endregion Export

#region Import

        /// <summary>
        /// A child is matched against the gradients first and becomes a finished-ground (FG)
        /// profile. Only if no gradient's Bezeichnung equals its OkstraType is it matched against
        /// the horizontal lines, which give an existing-ground (EG) profile. When several elements
        /// match, the first one wins.
        /// </summary>
        public static void AddProfileEntities(Transaction ta, ImportModel importModel, ImportObject exAlig, Oklabi.NET.Wrapper.Achse OkAlingment, ObjectId alignmnetId)
        {

            // Read once before the loop, so every created profile goes on the same profile layer
            // from the drawing settings.
            var ProfileSetings = importModel.civilDocument.Settings.DrawingSettings.ObjectLayerSettings.GetObjectLayerSetting(SettingsObjectLayerType.Profile);
            foreach (var child in exAlig.ChildObjects)
            {
                if (child.IsChecked)
                {
                    var Gradient = OkAlingment.hat_Gradiente.FirstOrDefault(p => p.Bezeichnung == child.OkstraType);
                    if (Gradient != null)
                    {
                        AddProfileEntities(ta, importModel, child, alignmnetId, ProfileSetings.LayerId, Gradient.hat_Grad_Koor, Gradient.Bezeichnung, ProfileType.FG);
                    }
                    else
                    {
                        // FirstOrDefault can return null here when neither a gradient nor a
                        // horizontal line matches; such a child is skipped.
                        var HorizontalLine = OkAlingment.hat_Horizontlinie.FirstOrDefault(p => p.Bezeichnung == child.OkstraType);
                        if (HorizontalLine != null)
                            AddProfileEntities(ta, importModel, child, alignmnetId, ProfileSetings.LayerId, HorizontalLine.hat_Hor_Koor, HorizontalLine.Bezeichnung, ProfileType.EG);
                    }
                }
            }
        }


        /// <summary>
        /// Creates an empty layout profile with the given name on the alignment, using
        /// importObject.Style1 and the first profile label set style; that index throws if the
        /// drawing has no label set style. Points are added in two passes, plain PVIs first and
        /// then vertical curves.
        /// </summary>
        private static void AddProfileEntities(Transaction ta, ImportModel Model, ImportObject importObject, ObjectId AlignmentID, ObjectId LayerId, HashSet<Grad_Koor> ProfileEntities, string Name, ProfileType profileType)
        {
            var profileLabelsetting = Model.civilDocument.Styles.LabelSetStyles.ProfileLabelSetStyles;
            // Opened for write because the loop may change the alignment's reference station.
            var alignmentSettings = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);

            var ProfileID = Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(Name, AlignmentID, LayerId, importObject.Style1, profileLabelsetting[0]);
            var Profile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(ProfileID, OpenMode.ForWrite);
            try
            {
                foreach (var ProfileEntity in ProfileEntities)
                {
                    // A negative station below the current reference station moves the alignment's
                    // reference station to that value so the point falls inside the alignment's
                    // station range.
                    if (ProfileEntity.Station < 0 && ProfileEntity.Station < alignmentSettings.ReferencePointStation)
                    {
                        alignmentSettings.ReferencePointStation = ProfileEntity.Station;
                    }
                    // An exception while adding a single point is caught here, so that point is
                    // skipped and the remaining points are still added.
                    try
                    {
                        // A zero crest radius means a plain PVI. A station past the alignment's
                        // ending station is moved onto it: for example, 1262.4 with an ending
                        // station of 1250 is added at 1250. This assignment changes the Grad_Koor
                        // object inside the set.
                        if (ProfileEntity.hat_Ausrundung.Scheitelradius == 0)
                        {
                            if (ProfileEntity.Station > alignmentSettings.EndingStation)
                            {
                                ProfileEntity.Station = alignmentSettings.EndingStation;
                            }
                            Profile.PVIs.AddPVI(ProfileEntity.Station, ProfileEntity.Hoehe);

                        }
                    }
                    catch { }
                }
                // Adds a PVI with a vertical curve of the given radius for each point with a
                // positive radius, after all plain PVIs exist. Stations in this pass are not
                // clamped to the ending station, and a point that fails is skipped.
                foreach (var ProfileEntity in ProfileEntities)
                {
                    try
                    {
                        if (ProfileEntity.hat_Ausrundung.Scheitelradius > 0)
                        {
                            Profile.PVIs.AddPVIArc(ProfileEntity.Station, ProfileEntity.Hoehe, ProfileEntity.hat_Ausrundung.Scheitelradius);
                        }
                    }
                    catch { }
                }
            }
            catch { }

        }

        /// <summary>
        /// Horizontal-line coordinates carry no radius, so every point becomes a plain PVI in a
        /// single pass. The same reference-station shift and ending-station clamp apply.
        /// </summary>
        private static void AddProfileEntities(Transaction ta, ImportModel Model, ImportObject importObject, ObjectId AlignmentID, ObjectId LayerId, HashSet<Hor_Koor> ProfileEntities, string Name, ProfileType profileType)
        {
            var profileLabelsetting = Model.civilDocument.Styles.LabelSetStyles.ProfileLabelSetStyles;
            var alignmentSettings = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);

            var ProfileID = Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(Name, AlignmentID, LayerId, importObject.Style1, profileLabelsetting[0]);
            var Profile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(ProfileID, OpenMode.ForWrite);
            try
            {
                foreach (var ProfileEntity in ProfileEntities)
                {
                    if (ProfileEntity.Station < 0 && ProfileEntity.Station < alignmentSettings.ReferencePointStation)
                    {
                        alignmentSettings.ReferencePointStation = ProfileEntity.Station;
                    }
                    try
                    {
                        if (ProfileEntity.Station > alignmentSettings.EndingStation)
                        {
                            ProfileEntity.Station = alignmentSettings.EndingStation;
                        }
                        Profile.PVIs.AddPVI(ProfileEntity.Station, ProfileEntity.Hoehe);
                    }
                    catch { }
                }
            }
            catch { }
        }

#endregion Import

    }


}
