/*
 * Builds a Civil 3D model for one pipe between two structures. It creates an alignment and a
 * single-grade profile, then a corridor with one baseline and region that uses a modified
 * assembly. It exports the corridor's solids and bodies, tags each export with property sets and
 * extension data, and extrudes box solids around the start and end structures. The constructor
 * runs the four steps in a fixed order inside one transaction, because each step reads ids or
 * fields the previous one set. Existing alignments, profiles and corridors with the same suffixed
 * name are reused and emptied, so a rerun replaces geometry instead of duplicating objects.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using TELNERIO.ModifyPipeNetwork.Helpers;
using System;

namespace TELNERIO.ModifyPipeNetwork
{
    /// <summary>
    /// Diese Klasse erstellt das Corridor mit allen benötigten Elementen: Achse, Profil, Baseline sowie die entsprechenden Solids für Korridor, Haltungen und Schächte.
    /// </summary>
    public partial class PipeCorridor
    {
        /// <summary>
        /// Konstruktor: Erstellt Alignment, Profil, Corridor und Solid
        /// </summary>
        public PipeCorridor(ProfilData pData, NetWorkData dialogData)
        {
            // Any exception from setup or from the four steps is caught and shown with
            // ShowMessage; Commit is then never reached, so disposing the transaction discards
            // every change made in it.
            try
            {
                // Used later as the network name in the extension data written for the corridor
                // and its exported pipe solids and bodies.
                NetworkName = dialogData.SelectedNetworkId.Value;
                DialogData = dialogData;
                civilDoc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
                profileData = pData;
                // The assembly modifier is built from the profileData values before the corridor
                // exists, because InitializeCorridor adds the region with
                // profileData.Name_Querschnitt.
                assemblyModifer = new TELNERIO.ModifyPipeNetwork.Helpers.AssemblyModifer(profileData.HaltungDM, profileData.HaltungDicke, profileData.Name_Querschnitt, profileData);
                // Overwrites the assembly name in profileData, so the region created in
                // InitializeCorridor uses the modified assembly rather than the one originally
                // named.
                profileData.Name_Querschnitt = assemblyModifer.ModifiedAssemblyName;
                // Schacht1 and Schacht2 joined with an underscore, for example "S1_S2"; the suffix
                // is appended to the resource base names of alignment, profile, baseline and
                // corridor, and the name lookups decide whether objects are reused.
                suffix = profileData.Schacht1 + "_" + profileData.Schacht2;
                using (var ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    // Order is required: the first step sets AlignmentId and ProfileId, the second
                    // needs them and sets CorridorId, baseline and region, and the last two read
                    // CorridorId; StructureSolid also reads the baseline field.
                    CreateAlignmentAndProfile(ta);
                    InitializeCorridor(ta);
                    ExportSolidFromCorridor(ta);
                    CreateStructureSolid(ta);
                    ta.Commit();
                }
            }
            catch (Exception e)
            {
                ShowMessage(e.Message);
            }
        }

        /// <summary>
        /// Name des Netzwerks
        /// </summary>
        string NetworkName { get; set; }

        /// <summary>
        ///  Baseline des Corridors
        /// </summary>
        Baseline baseline;

        /// <summary>
        ///  Corridor Region
        /// </summary>
        BaselineRegion region;

        /// <summary>
        /// CivilDocument
        /// </summary>
        CivilDocument civilDoc;

        /// <summary>
        /// Objekt, das alle profilabhängigen Daten wie Location, Startpunkt, Endpunkt, Länge, Direction, SlopeDown, Slope, Elevation etc. enthält
        /// </summary>
        ProfilData profileData { get; set; }

        /// <summary>
        /// Klasse um Assemblies zu modifizieren
        /// </summary>
        TELNERIO.ModifyPipeNetwork.Helpers.AssemblyModifer assemblyModifer { get; set; }

        /// <summary>
        ///  Dialog-Daten
        /// </summary>
        NetWorkData DialogData { get; set; }

        /// <summary>
        /// Id des Profils
        /// </summary>
        ObjectId ProfileId { get; set; }

        /// <summary>
        /// Id der Alignments
        /// </summary>
        ObjectId AlignmentId { get; set; }

        /// <summary>
        /// Id des Corridors
        /// </summary>
        ObjectId CorridorId { get; set; }

        /// <summary>
        /// Alignment- und Profil-Suffix zur eindeutigen Identifikation
        /// </summary>
        string suffix { get; set; }

        /// <summary>
        /// Setzt die Frequenzen (Applied-Frequency) der Baseline-Region
        /// </summary>
        void SetAppliedFrequency(Autodesk.Civil.DatabaseServices.BaselineRegion baselineregion)
        {
            // Tangents use Intervalle_Tangente, while every curve-related frequency and both MOD
            // values use Intervalle_Bogen, so a single dialog value controls section spacing on
            // all curved geometry.
            var appliedSetting = baselineregion.AppliedAssemblySetting;
            appliedSetting.FrequencyAlongTangents = DialogData.Intervalle_Tangente;
            appliedSetting.FrequencyAlongTargetCurves = DialogData.Intervalle_Bogen;
            appliedSetting.FrequencyAlongCurves = DialogData.Intervalle_Bogen;
            appliedSetting.FrequencyAlongProfileCurves = DialogData.Intervalle_Bogen;
            appliedSetting.FrequencyAlongSpirals = DialogData.Intervalle_Bogen;
            appliedSetting.MODAlongCurves = DialogData.Intervalle_Bogen;
            appliedSetting.MODAlongTargetCurves = DialogData.Intervalle_Bogen;
            // These flags add assembly insertions at geometry, profile high/low, superelevation
            // and offset-target points in addition to the regular frequency.
            appliedSetting.AppliedAtSuperelevationCriticalPoints = true;
            appliedSetting.AppliedAtProfileGeometryPoints = true;
            appliedSetting.AppliedAdjacentToOffsetTargetStartEnd = true;
            appliedSetting.AppliedAtHorizontalGeometryPoints = true;
            appliedSetting.AppliedAtOffsetTargetGeometryPoints = true;
            appliedSetting.AppliedAtProfileHighLowPoints = true;
            appliedSetting.AppliedAtSuperelevationCriticalPoints = true;
            appliedSetting.CorridorAlongCurvesOption = Autodesk.Civil.CorridorAlongCurveOption.AlsoPlaceAdjacentToCurves;
            appliedSetting.TargetCurveOption = Autodesk.Civil.CorridorAlongOffsetTargetCurveOption.AddAdjacentToTarget;
        }

        /// <summary>
        /// Weist die Targets (Bestands- und Planungsgelände) dem Corridor zu
        /// </summary>
        void AddTargets(Autodesk.AutoCAD.DatabaseServices.Transaction ts, Autodesk.Civil.DatabaseServices.BaselineRegion baselineregion)
        {
            // Walks all subassembly targets of the region and picks them by substring match of
            // DisplayName against three configured names for existing ground and three for planned
            // ground; a display name that matches both groups receives both surfaces.
            var targets = baselineregion.GetTargets();
            foreach (SubassemblyTargetInfo target in (System.Collections.IEnumerable)targets)
            {
                if (target != null)
                {
                    if (target.DisplayName.IndexOf(Properties.Settings.Default.Bestandsgelaende_EN) >= 0 || target.DisplayName.IndexOf(Properties.Settings.Default.Bestandsgelaende_DE) >= 0 || target.DisplayName.IndexOf(Properties.Settings.Default.Bestandsgelaende_DE_1) >= 0)
                    {
                        // A null surface id from the dialog leaves the target unchanged, so with
                        // no surface chosen the target keeps its current ids.
                        if (!DialogData.DGM_BestandID.IsNull)
                        {
                            var ids = target.TargetIds;
                            ids.Add(DialogData.DGM_BestandID);
                            target.TargetIds = ids;
                            // Once the target holds more than one surface id, the option is
                            // switched to AnyTarget so that more than one surface can be used.
                            if (target.TargetIds.Count > 1)
                            {
                                target.TargetToOption = SubassemblyTargetToOption.AnyTarget;
                            }
                            // SetTargets is called with the whole collection after each change,
                            // which writes the modified target objects back to the region.
                            baselineregion.SetTargets(targets);
                        }
                    }

                    if (target.DisplayName.IndexOf(Properties.Settings.Default.Planungsgelaende_DE) >= 0 || target.DisplayName.IndexOf(Properties.Settings.Default.Planungsgelaende_EN) >= 0 || target.DisplayName.IndexOf(Properties.Settings.Default.Planungsgelaende_DE_1) >= 0)
                    {
                        if (!DialogData.DGM_PlanungID.IsNull)
                        {
                            var ids = target.TargetIds;
                            ids.Add(DialogData.DGM_PlanungID);
                            target.TargetIds = ids;
                            if (target.TargetIds.Count > 1)
                            {
                                target.TargetToOption = SubassemblyTargetToOption.AnyTarget;
                            }
                            // Same write-back as for the existing-ground target.
                            baselineregion.SetTargets(targets);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Erstellt den Station-Wert für Station-Start und Station-End (exklusive beider)
        /// </summary>
        void AddStation(double dStation, Autodesk.Civil.DatabaseServices.BaselineRegion oBaselineRegion)
        {
            // The station is rounded to three decimals and also gives the name, e.g. 49.98999
            // becomes 49.99 and the name "Station_49.99"; Convert.ToString uses the current
            // culture, so the decimal separator in the name may be a comma.
            dStation = Math.Round(dStation, 3);
            string name = "Station_" + Convert.ToString(dStation);
            // Any exception from AddStation is ignored, so a station that cannot be added is
            // skipped without notice.
            try
            {
                oBaselineRegion.AddStation(dStation, name);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Erstellt an der Schachtposition einen Schachtkörper (Solid)
        /// </summary>
        Solid3d StructureSolid(Autodesk.AutoCAD.DatabaseServices.Transaction ta, ObjectId id, double station)
        {
            // Returns null for a null id or an object that is not a Structure; otherwise it adds
            // an extruded box around the structure to model space and returns it.
            if (id.IsNull)
                return null;

            var corridor = (Corridor)ta.GetObject(CorridorId, OpenMode.ForWrite);
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var bt = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            var btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            var oStructure = ta.GetObject(id, OpenMode.ForRead) as Structure;
            if (oStructure == null)
                return null;

            // Working space: the width is added on every side of the footprint, and the height is
            // added only below the sump.
            double areaofSpace = DialogData.Arbeitsraumbreite;
            double areaofSpaceHeight = DialogData.Arbeitsraumhoehe;

            var center = oStructure.Location;
            // Example: Height 3.0 and Arbeitsraumhoehe 0.2 give an extrusion of 3.2 starting at
            // SumpElevation − 0.2, so the top lies at SumpElevation + 3.0.
            var height = oStructure.Height + areaofSpaceHeight;
            var bottom = oStructure.SumpElevation - areaofSpaceHeight;
            var rotation = 0.0;
            // If reading Rotation throws, the rotation stays 0 and the box remains aligned to the
            // X and Y axes.
            try { rotation = oStructure.Rotation; }
            catch { }

            double halfWidth, halfLength;
            // If Length throws, the catch block sets halfLength equal to halfWidth, giving a
            // square footprint; e.g. DiameterOrWidth 1.0 and Arbeitsraumbreite 0.5 give halfWidth
            // 1.0 and a 2 × 2 square.
            try
            {
                halfWidth = (oStructure.DiameterOrWidth / 2) + areaofSpace;
                halfLength = (oStructure.Length / 2) + areaofSpace;
            }
            catch
            {
                halfWidth = (oStructure.DiameterOrWidth / 2) + areaofSpace;
                halfLength = halfWidth;
            }

            var poly = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            // The four corners are axis-aligned around the structure location in plan; orientation
            // is applied afterwards by rotating the finished solid.
            poly.AddVertexAt(0, new Point2d(center.X - halfWidth, center.Y - halfLength), 0, 0, 0);
            poly.AddVertexAt(1, new Point2d(center.X + halfWidth, center.Y - halfLength), 0, 0, 0);
            poly.AddVertexAt(2, new Point2d(center.X + halfWidth, center.Y + halfLength), 0, 0, 0);
            poly.AddVertexAt(3, new Point2d(center.X - halfWidth, center.Y + halfLength), 0, 0, 0);
            poly.Closed = true;
            // Elevation places the polyline plane at the bottom value, so the region and the
            // extrusion start there.
            poly.Elevation = bottom;

            var curves = new DBObjectCollection();
            curves.Add(poly);
            var regions = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(curves);

            // If no region can be built from the polyline, it is disposed and nothing is added to
            // the database.
            if (regions.Count == 0)
            {
                poly.Dispose();
                return null;
            }

            var region = regions[0] as Autodesk.AutoCAD.DatabaseServices.Region;

            var solid = new Autodesk.AutoCAD.DatabaseServices.Solid3d();
            solid.SetDatabaseDefaults();
            solid.Layer = DialogData.SolidLayer;
            solid.Color = Helpers.CivilHelper.GetColor(DialogData.SolidLayer);
            // Extrudes the region by height along its normal with taper angle 0, which gives a
            // prism with vertical sides.
            solid.Extrude(region, height, 0);

            if (!rotation.Equals(0.0))
            {
                var axis = Vector3d.ZAxis;
                // Rotates about the vertical axis through the structure location, so the box turns
                // in plan and keeps its elevations.
                solid.TransformBy(Matrix3d.Rotation(rotation, axis, center));
            }

            // If the "Standard" material cannot be set, the exception is ignored and the solid
            // keeps its default material.
            try { solid.Material = "Standard"; }
            catch { }
            // The solid must be in model space and registered with the transaction before its
            // ObjectId is passed to the property set and extension data helpers below.
            btr.AppendEntity(solid);
            ta.AddNewlyCreatedDBObject(solid, true);

            // The region and the polyline are temporary objects outside the database and exist
            // only to build the extrusion.
            region.Dispose();
            poly.Dispose();


            //-----------------------------PSets---------------------------------------
            PsetHelper.Create_PropertySetDefinitions(ta, solid.ObjectId);
            // The volume stays 0 if MassProperties throws; the same station is passed as both
            // start and end, and the baseline field from InitializeCorridor is used.
            double volumen = 0;
            try { volumen = solid.MassProperties.Volume; }
            catch { }
            PsetHelper.SetPropertieSets(ta, solid, null, baseline, id, "Schacht", corridor.Name, volumen, station, station);
            ExtensionDataHelper.AddData(solid.ObjectId, corridor.Name, Helpers.NetworkType.Structure, volumen, "", "", oStructure.Name, oStructure.NetworkName, DialogData.GetSettingsName());
            //-----------------------------PSets---------------------------------------
            return solid;
        }

        /// <summary>
        /// Erstellt die entsprechenden Alignments und Profile für die Corridore
        /// </summary>
        private void CreateAlignmentAndProfile(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // Each name is a resource base name plus the structure suffix; the same names are
            // later looked up to reuse existing objects.
            string profilTemp = Properties.Resources.Profil + suffix;
            string alignmentTemp = Properties.Resources.Achse + suffix;

            // 1. Alignment: Vorhandene Alignments prüfen
            var alignments = civilDoc.GetAlignmentIds();
            // Every alignment in the drawing is opened for write and compared by name; on a match
            // its entities are cleared so the geometry below is rebuilt from scratch.
            foreach (ObjectId lineId in alignments)
            {
                Autodesk.Civil.DatabaseServices.Alignment pAlignmentLinie = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(lineId, OpenMode.ForWrite);

                if (pAlignmentLinie.Name == alignmentTemp)
                {
                    AlignmentId = pAlignmentLinie.ObjectId;
                    pAlignmentLinie.Entities.Clear();
                    var profileIds = pAlignmentLinie.GetProfileIds();

                    // Bestehendes Profil nutzen falls vorhanden
                    foreach (ObjectId profId in profileIds)
                    {
                        // A profile of the matched alignment with the expected name is reused and
                        // emptied; if none matches, ProfileId stays null and a new profile is
                        // created below.
                        Autodesk.Civil.DatabaseServices.Profile pProfile = ta.GetObject(profId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Profile;
                        if (pProfile.Name == profilTemp)
                        {
                            ProfileId = profId;
                            pProfile.Entities.Clear();
                            break;
                        }
                    }

                    // AlignmentId was just set from the match, so the search stops at the first
                    // alignment with the expected name.
                    if (!AlignmentId.IsNull)
                        break;
                }
            }

            // Falls Alignment nicht existiert, erstellen
            if (AlignmentId.IsNull)
            {
                // Runs only when no alignment with the expected name exists.
                AlignmentId = Autodesk.Civil.DatabaseServices.Alignment.Create(civilDoc, alignmentTemp, "",
                    DialogData.Layer, DialogData.AlignmentStyle, DialogData.AlignmentLabelStyle);
            }

            // 2. Profil: Falls nicht gefunden, aus Achse erstellen
            if (ProfileId.IsNull)
            {
                if (!AlignmentId.IsNull)
                {
                    // The profile is created by layout on the alignment found or created above,
                    // referenced by name.
                    ProfileId = Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(
                        profilTemp, civilDoc, alignmentTemp,
                        DialogData.Layer, DialogData.ProfileStyle, DialogData.ProfileLabelStyle);
                }
            }

            //-------------------Achse---------------------------------------
            Autodesk.Civil.DatabaseServices.Alignment pAlignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(AlignmentId, OpenMode.ForWrite);
            // LineType 0 gives a straight fixed line between the plan positions of the start and
            // end points; any other value gives a fixed arc with profileData.Radius and direction,
            // and if AddFixedCurve throws, the alignment is left without an entity.
            if (profileData.LineType == 0)
            {
                pAlignment.Entities.AddFixedLine(0,
                    new Point3d(profileData.StartPoint.X, profileData.StartPoint.Y, profileData.EndPoint.Z),
                    new Point3d(profileData.EndPoint.X, profileData.EndPoint.Y, profileData.EndPoint.Z));
            }
            else
            {
                try
                {
                    pAlignment.Entities.AddFixedCurve(0,
                        new Point3d(profileData.StartPoint.X, profileData.StartPoint.Y, profileData.EndPoint.Z),
                        new Point3d(profileData.EndPoint.X, profileData.EndPoint.Y, profileData.EndPoint.Z),
                        profileData.Radius,
                        profileData.Clockwise, false);
                }
                catch { }
            }

            //-------------------Profil---------------------------------------
            Autodesk.Civil.DatabaseServices.Profile pProfil = ta.GetObject(ProfileId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Profile;
            // One tangent from station 0 at the start elevation to the alignment length at the end
            // elevation; e.g. start Z 100.00, end Z 99.50 and length 50 give a grade of −1 %.
            pProfil.Entities.AddFixedTangent(
                new Point2d(0, profileData.StartPoint.Z),
                new Point2d(pAlignment.Length, profileData.EndPoint.Z));
        }

        /// <summary>
        /// Initialisiert den Corridor (Baseline, Region, Targets)
        /// </summary>
        private void InitializeCorridor(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // Baseline and corridor names follow the same base-name-plus-suffix rule as the
            // alignment and profile.
            string baselineName = Properties.Resources.Basislinie + suffix;
            string corridorName = Properties.Resources.Profilkörper + suffix;

            if (civilDoc.CorridorCollection != null)
            {
                foreach (ObjectId cId in civilDoc.CorridorCollection)
                {
                    Autodesk.Civil.DatabaseServices.Corridor corridor =
                        (Autodesk.Civil.DatabaseServices.Corridor)ta.GetObject(cId, OpenMode.ForWrite);

                    // On a corridor with the expected name, every region and then every baseline
                    // is removed, so only the baseline added below remains.
                    if (corridor.Name == corridorName)
                    {
                        CorridorId = corridor.ObjectId;

                        if (corridor.Baselines.Count > 0)
                        {
                            // Both loops run backwards, so RemoveAt never shifts indices that have
                            // not been visited yet.
                            for (int i = corridor.Baselines.Count - 1; i >= 0; i--)
                            {
                                Autodesk.Civil.DatabaseServices.Baseline tempBaseline = corridor.Baselines[i];
                                if (tempBaseline.BaselineRegions.Count > 0)
                                {
                                    for (int j = tempBaseline.BaselineRegions.Count - 1; j >= 0; j--)
                                    {
                                        tempBaseline.BaselineRegions.RemoveAt(j);
                                    }
                                }
                                corridor.Baselines.RemoveAt(i);
                            }
                        }

                        if (!CorridorId.IsNull)
                            break;
                    }
                }
            }

            // Corridor erstellen falls nötig
            if (CorridorId.IsNull)
            {
                // A new corridor is created only when no corridor with the expected name was
                // found.
                CorridorId = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument
                    .CorridorCollection.Add(corridorName);
            }

            Autodesk.Civil.DatabaseServices.Corridor corridorObj =
                (Autodesk.Civil.DatabaseServices.Corridor)ta.GetObject(CorridorId, OpenMode.ForWrite);
            corridorObj.CodeSetStyleName = DialogData.Codestilsatz;
            // The baseline uses the alignment and profile from CreateAlignmentAndProfile, and the
            // region spans its full start-to-end station range with the modified assembly.
            baseline = corridorObj.Baselines.Add(baselineName, AlignmentId, ProfileId);
            region = baseline.BaselineRegions.Add(profileData.Haltung, profileData.Name_Querschnitt,
                baseline.StartStation, baseline.EndStation);

            SetAppliedFrequency(region);
            // Example: for stations 0 to 50, extra sections are placed at 0.01 and 49.99, just
            // inside both ends of the region.
            AddStation(baseline.StartStation + 0.01, region);
            AddStation(baseline.EndStation - 0.01, region);
            AddTargets(ta, region);

            PsetHelper.Create_PropertySetDefinitions(ta, corridorObj.ObjectId);
            PsetHelper.SetPropertieSets(ta, corridorObj, null, null, ObjectId.Null, "", corridorObj.Name, 0, 0, 0);
            ExtensionDataHelper.AddData(CorridorId, corridorObj.Name, Helpers.NetworkType.Corridor, 0, "", "",
                corridorObj.Name, NetworkName, DialogData.GetSettingsName());

            // Rebuild runs after frequencies, stations, targets and property sets are set, so the
            // export in ExportSolidFromCorridor works on the updated corridor.
            corridorObj.Rebuild();
        }

        /// <summary>
        /// Exportiert den Solid-Körper aus dem Corridor
        /// </summary>
        private void ExportSolidFromCorridor(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            Autodesk.Civil.DatabaseServices.Corridor corridorObj =
                (Autodesk.Civil.DatabaseServices.Corridor)ta.GetObject(CorridorId, OpenMode.ForWrite);
            // Exports with default export parameters into the active drawing database; the loop
            // below handles each returned object.
            Autodesk.Civil.DatabaseServices.ExportCorridorSolidsParams oOutputParam = new Autodesk.Civil.DatabaseServices.ExportCorridorSolidsParams();
            ObjectIdCollection pipeIds = corridorObj.ExportSolids(oOutputParam,
                Application.DocumentManager.MdiActiveDocument.Database);

            foreach (ObjectId oId in pipeIds)
            {
                Autodesk.AutoCAD.DatabaseServices.DBObject obj = ta.GetObject(oId, OpenMode.ForRead);

                //-----------Parameterfestlegung-----------------
                string parameterName = Helpers.PsetHelper.GetPropertie(ta, obj,
                    Properties.Settings.Default.Prop_RegionName_DE,
                    Properties.Settings.Default.Prop_RegionName_EN);

                string parameterCode = Helpers.PsetHelper.GetPropertie(ta, obj,
                    Properties.Settings.Default.Prop_CodeName_DE,
                    Properties.Settings.Default.Prop_CodeName_EN);

                Autodesk.AutoCAD.DatabaseServices.Solid3d solid = obj as Autodesk.AutoCAD.DatabaseServices.Solid3d;

                // Solid - Haltung verarbeiten
                if (solid != null)
                {
                    // The volume stays 0 if MassProperties throws, and that value is still written
                    // with SetVolume.
                    double volumen = 0;
                    try
                    {
                        var prop = solid.MassProperties;
                        volumen = prop.Volume;
                    }
                    catch { }

                    Helpers.PsetHelper.SetVolume(ta, solid, volumen);

                    // If AddData throws, it is called a second time with the same data but volume
                    // 0.
                    try
                    {
                        Helpers.ExtensionDataHelper.AddData(oId, corridorObj.Name, Helpers.NetworkType.Pipe, volumen,
                            parameterCode, parameterName, parameterName, NetworkName, DialogData.GetSettingsName());
                    }
                    catch
                    {
                        Helpers.ExtensionDataHelper.AddData(oId, corridorObj.Name, Helpers.NetworkType.Pipe, 0,
                            parameterCode, parameterName, parameterName, NetworkName, DialogData.GetSettingsName());
                    }
                    // Solids are fully handled here; only objects that are not solids go on to the
                    // body branch.
                    continue;
                }

                // Body / Fläche verarbeiten
                Autodesk.AutoCAD.DatabaseServices.Body oDbObj = obj as Autodesk.AutoCAD.DatabaseServices.Body;
                // Bodies are treated as areas: the area property set definition is created first,
                // then area, extension data and property values are written; objects that are
                // neither solid nor body are ignored.
                if (oDbObj != null)
                {
                    Helpers.PsetHelper.Create_PropertySetDefinitions_Flaeche(ta, oId);

                    double dArea = Helpers.BodyExtension.GetAreaFromBody(oDbObj);
                    Helpers.ExtensionDataHelper.AddData(oId, corridorObj.Name, Helpers.NetworkType.Area, dArea,
                        parameterCode, parameterName, parameterName, NetworkName, DialogData.GetSettingsName());

                    Helpers.PsetHelper.SetPropertieSets(ta, oDbObj, parameterCode, dArea);
                }
            }
        }

        /// <summary>
        /// Erstellt Start-Schacht-Solid und End-Schacht-Solid
        /// </summary>
        void CreateStructureSolid(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // The whole method sits in a try with an empty catch, so a missing structure or any
            // failure ends it silently; if the start structure fails, no end solid is made either.
            try
            {
                ta.GetObject(CorridorId, OpenMode.ForRead);
                Autodesk.Civil.DatabaseServices.Alignment alignment = ta.GetObject(AlignmentId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;

                Autodesk.Civil.DatabaseServices.Structure start = ta.GetObject(profileData.Schacht1ID, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Structure;
                Autodesk.Civil.DatabaseServices.Structure end = ta.GetObject(profileData.Schacht2ID, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Structure;

                // Erzeuge Start-Schacht-Solid
                if (!IsInsideDrawing(start.NetworkName, start.Name))
                {
                    // The start structure is tied to the alignment's starting station and the end
                    // structure to its ending station.
                    StructureSolid(ta, start.ObjectId, alignment.StartingStation);
                }

                // Erzeuge End-Schacht-Solid
                if (!IsInsideDrawing(end.NetworkName, end.Name))
                {
                    StructureSolid(ta, end.ObjectId, alignment.EndingStation);
                }
            }
            catch
            {
            }
        }
    }
}
