/*
 * Collects a pressure run's pipes as PipeInfo and its fittings and appurtenances as FittingInfo,
 * in the order GetPartIds returns them. It then lays out a new profile on the run's alignment,
 * named after the run's profile plus "_Solid". Its PVIs sit at the run profile's stations, each
 * lowered by half the outer diameter of the pipe at that station. Any profile already on the
 * alignment with that name is erased first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModifyPressurePipeNetwork.Solid
{
    public class PipeRunProfile
    {
        /// <summary>
        /// ReadData must run before CreateSolidProfile, because it sets ProfileSolidName and fills
        /// Pipes, which the profile step uses.
        /// </summary>
        public PipeRunProfile(Autodesk.Civil.DatabaseServices.PressurePipeRun run)
        {
            Pipes = new List<PipeInfo>();
            OtherParts = new List<FittingInfo>();
            Run = run;
            AlignmentId = run.AlignmentId;
            ProfileIdRun = run.ProfileId;
            // Holds an empty id until CreateSolidProfile assigns the new profile's id.
            ProfileIdSolid = new Autodesk.AutoCAD.DatabaseServices.ObjectId();
            ReadData();
            CreateSolidProfile();
        }
        private Autodesk.AutoCAD.DatabaseServices.ObjectId AlignmentId { get; set; }
        private Autodesk.AutoCAD.DatabaseServices.ObjectId ProfileIdRun { get; set; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ProfileIdSolid { get; set; }
        private Autodesk.Civil.DatabaseServices.PressurePipeRun Run { get; set; }
        public List<PipeInfo> Pipes { get; set; }
        private List<FittingInfo> OtherParts { get; set; }
        public String ProfileSolidName { get; set; }

        private void ReadData()
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                Autodesk.Civil.DatabaseServices.Profile profile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(ProfileIdRun, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                ProfileSolidName = profile.Name + "_Solid";

                // Parts that are not a pipe, fitting or appurtenance are ignored.
                var ids = Run.GetPartIds();
                foreach (var id in ids)
                {
                    var Object = (Autodesk.Civil.DatabaseServices.Entity)ta.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    if (Object is Autodesk.Civil.DatabaseServices.PressurePipe)
                    {
                        Pipes.Add(new PipeInfo(id, AlignmentId));
                        continue;
                    }

                    if (Object is Autodesk.Civil.DatabaseServices.PressureFitting)
                    {
                        OtherParts.Add(new FittingInfo(id, AlignmentId));
                        continue;
                    }

                    if (Object is Autodesk.Civil.DatabaseServices.PressureAppurtenance)
                    {
                        OtherParts.Add(new FittingInfo(id, AlignmentId));
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Requires at least one profile label style in the drawing, since the first one found is
        /// used for the new profile. Layer and style are copied from the run's profile.
        /// </summary>
        private void CreateSolidProfile()
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                Autodesk.Civil.DatabaseServices.Profile run = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(ProfileIdRun, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> profileLabelStyle = Helpers.CivilHelper.GetProfilelabelStyles(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument);
                // Erasing first means a rerun replaces the earlier solid profile instead of adding
                // a second one with the same name.
                DeleteProfileIfExists();

                ProfileIdSolid = Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(ProfileSolidName, AlignmentId, run.LayerId, run.StyleId, profileLabelStyle.First().Key);
                Autodesk.Civil.DatabaseServices.Profile newProfile = (Autodesk.Civil.DatabaseServices.Profile)ta.GetObject(ProfileIdSolid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                foreach (var pvi in run.PVIs)
                {
                    var pipe = PipeUtils.FindPipeAtStation(Pipes, pvi.RawStation);
                    // Example: a PVI at elevation 100.00 on a pipe with outer diameter 0.20
                    // becomes 99.90 at the same station.
                    newProfile.PVIs.AddPVI(pvi.RawStation, pvi.Elevation - (pipe.OuterDiameter / 2.0));
                }
                ta.Commit();
            }
        }
        /// <summary>
        /// Erases the first profile on the alignment whose name equals ProfileSolidName and stops
        /// searching there.
        /// </summary>
        private void DeleteProfileIfExists()
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                Autodesk.Civil.DatabaseServices.Alignment alignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(AlignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId profile_id in alignment.GetProfileIds())
                {
                    Autodesk.Civil.DatabaseServices.Profile old_profile = ta.GetObject(profile_id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Profile;
                    if (old_profile.Name == ProfileSolidName)
                    {
                        old_profile.Erase();
                        break;
                    }
                }
                ta.Commit();
            }
        }
    }
}
