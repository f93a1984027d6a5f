using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Reflection;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.Runtime;

using Autodesk.AutoCAD.Colors;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using AFunctions = Autodesk.AutoCAD.DatabaseServices;

namespace PelsaVel.AutoCAD.Civil.TELNERIO.BasisFunctions
{
    /// <summary>
    /// Instance state is filled only by SearchDataAlignment and used by SetNoNull and
    /// BaselinesRemove. The static members share none of that state and can be called on their own.
    /// </summary>
    public class Civil3DFunctions
    {
        #region _
        /// <summary>
        /// Name of the baseline that SetNoNull added, or empty when it added none. BaselinesRemove
        /// looks for exactly this name, so it removes only the baseline this instance created.
        /// </summary>
        public string _baselinecreate;
        #endregion

        #region Properties

        /// <summary>
        /// Ausgewählte Baseline (Win-X-Steuerung) mit der Trasse der Entwurfsklammerung
        /// </summary>
        public Baseline Baseline { get; set; }
        /// <summary>
        /// Ausgewählte Gradienten (Win-X-Steuerung) der Trasse der Entwurfsklammerung
        /// </summary>
        public Profile Profile { get; set; }

        /// <summary>
        /// Ausgewählte Trasse (Win-X-Steuerung) der Entwurfsklammerung
        /// </summary>
        public Alignment Alignment { get; set; }

        /// <summary>
        /// Der aktuell ausgewählte Korridor (Win-X-Steuerung) welchem der Entwurfsklammerung
        /// </summary>
        public Corridor Corridor { get; set; }

        /// <summary>
        /// Each distinct corridor in which a baseline on the searched alignment has at least one
        /// region. ListAssemblyCodes is read from all of them, not only from Corridor.
        /// </summary>
        public List<Corridor> AllCorridor { get; set; }
        /// <summary>
        /// Der ausgewählte Baseline-Region (Sichtbarkeit im Win-X-Steuerung) des hier betrachteten Korridor
        /// </summary>
        public BaselineRegion BaselineRegion { get; set; }

        /// <summary>
        /// Baselines found on the searched alignment across all corridors. ListStations is built
        /// from their regions.
        /// </summary>
        public List<Baseline> ListBaseline { get; set; }

        /// <summary>
        /// Distinct link codes of all corridors in AllCorridor, in the order they are first met.
        /// After construction or SetNull this is an empty list, never null.
        /// </summary>
        public List<string> ListAssemblyCodes { get; set; }

        /// <summary>
        /// Distinct stations at which assemblies are applied in the regions of ListBaseline, kept
        /// in the order they are first met and not sorted. It is null until the first search.
        /// </summary>
        public List<double> ListStations { get; set; }

        /// <summary>
        /// Last pick point passed to SearchDataAlignment, reduced to X and Y. It stays
        /// Point2d.Origin when the 3D pick was the origin.
        /// </summary>
        private Point2d _pickpoint2D = Point2d.Origin;

        #endregion

        /// <summary>
        /// Starts in the cleared state: AllCorridor and ListAssemblyCodes are empty lists, and
        /// every other list and object property is null.
        /// </summary>
        public Civil3DFunctions()
        {
            SetNull();
        }

        /// <summary>
        /// Resets all search state, so results for an earlier alignment never mix with the next
        /// search. Only AllCorridor and ListAssemblyCodes come back as empty lists; ListStations
        /// and ListBaseline stay null until SearchDataAlignment creates them.
        /// </summary>
        private void SetNull()
        {
            _baselinecreate = string.Empty;
            Baseline = null;
            Alignment = null;
            Corridor = null;
            Profile = null;
            Profile = null;
            BaselineRegion = null;
            ListAssemblyCodes = null;
            ListStations = null;
            ListBaseline = null;
            AllCorridor = new List<Corridor>();
            ListAssemblyCodes = new List<string>();
        }

        /// <summary>
        /// Drops Z from the pick point and hands it to the 2D overload, which does the real work. A
        /// pick at the 3D origin is passed on as Point2d.Origin.
        /// </summary>
        public void SearchDataAlignment(Alignment oAlignment, Point3d rPickPoint)
        {
            if (rPickPoint.Equals(Point3d.Origin))
            {
                _pickpoint2D = Point2d.Origin;
            }
            else
            {
                _pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
            }
            SearchDataAlignment(oAlignment, _pickpoint2D);
        }

        /// <summary>
        /// Löscht alle angegebenen Blöcke im kompletten Zeichnungsdokument 
        /// </summary>
        /// <param name="sBlockName"></param>
        public static void Delete_Alignment_BlockReference(string sBlockName, Alignment alignment, string sAttributName,
                                                            Transaction tm, bool isstation, double station1, double station2)
        {
            // Erases references of block sBlockName that belong to this alignment. A reference
            // qualifies when an attribute with tag sAttributName holds exactly the alignment name.
            // With isstation set, a STATION attribute must also parse to a value from station1 to
            // station2 inclusive; a reference with no STATION attribute still qualifies.
            // Everything runs in the caller's transaction on the active document's block table,
            // and nothing is committed here.
            string trassenname = alignment.Name;

            double dStation = 0.0;
            // One try wraps the whole scan. Any exception ends the scan silently, and the erasures
            // made before it stay pending in the caller's transaction.
            try
            {

                BlockTable acBlkTbl = tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
                                                OpenMode.ForRead) as BlockTable;

                if (acBlkTbl == null)
                {
                    return;
                }
                foreach (ObjectId id in acBlkTbl)
                {
                    // Every block table record is opened for write, including those whose name
                    // does not match.
                    BlockTableRecord bt = (BlockTableRecord)tm.GetObject(id, OpenMode.ForWrite);
                    if (bt != null && bt.Name.Equals(sBlockName))
                    {
                        // Plain blocks are handled through their own references. Dynamic blocks
                        // keep their instances in anonymous block records, which the else branch
                        // walks.
                        if (bt.IsDynamicBlock == false)
                        {
                            //not an anonymous one
                            foreach (ObjectId blockReferenceId in bt.GetBlockReferenceIds(true, false))
                            {
                                BlockReference br =
                                    (BlockReference)tm.GetObject(blockReferenceId, OpenMode.ForWrite);
                                // bhaveVorgangID records the alignment-name match. ok stays true
                                // unless the station filter is active and rejects the reference.
                                bool bhaveVorgangID = false;
                                bool ok = true;
                                foreach (ObjectId atId in br.AttributeCollection)
                                {
                                    AttributeReference attrRef =
                                        (AttributeReference)tm.GetObject(atId, OpenMode.ForRead);

                                    if (attrRef.Tag.Equals(sAttributName)
                                        && attrRef.TextString == trassenname)
                                    {
                                        bhaveVorgangID = true;
                                    }
                                    // Station filter: ok turns false first, and only a parsable
                                    // STATION value inside the range turns it back to true.
                                    if (attrRef.Tag.Equals("STATION"))
                                    {
                                        if (isstation)
                                        {
                                            ok = false;
                                            try
                                            {
                                                // Dots are turned into commas and the text is parsed
                                                // with a comma decimal separator. This sends
                                                // dot-written and comma-written stations down the
                                                // same path, independent of the current culture.
                                                var stringstation = attrRef.TextString.Replace(".", ",");
                                                var nfi = new System.Globalization.NumberFormatInfo();
                                                nfi.NumberDecimalSeparator = ",";
                                                try
                                                {
                                                    // A FormatException leaves ok false, so a reference
                                                    // with an unreadable station is kept.
                                                    dStation = Convert.ToDouble(stringstation, nfi);
                                                    if (dStation >= station1 && dStation <= station2)
                                                    {
                                                        ok = true;
                                                    }
                                                }
                                                catch (FormatException fe)
                                                {
                                                    var iHResult = fe.HResult;
                                                }

                                            }
                                            catch
                                            {
                                                //ignore
                                            }
                                        }

                                    }
                                }

                                // A reference is erased only when both the name match and the
                                // station filter hold.
                                if (bhaveVorgangID)
                                {
                                    if (ok)
                                        br.Erase();
                                }
                            }
                        }
                        else
                        {
                            // Dynamic block: each anonymous record is searched for qualifying
                            // references with the same tests as above.
                            ObjectIdCollection blockIds = bt.GetAnonymousBlockIds();
                            ObjectIdCollection sourceIds = new ObjectIdCollection();
                            foreach (ObjectId anonBlkId in blockIds)
                            {
                                BlockTableRecord anonBr =
                                    (BlockTableRecord)tm.GetObject(anonBlkId,
                                                                OpenMode.ForWrite);
                                foreach (ObjectId id2 in anonBr.GetBlockReferenceIds(true, true))
                                {
                                    BlockReference br =
                                        (BlockReference)tm.GetObject(id2, OpenMode.ForWrite);
                                    bool bhaveVorgangID = false;
                                    bool ok = true;
                                    foreach (ObjectId atId in br.AttributeCollection)
                                    {
                                        AttributeReference attrRef =
                                            (AttributeReference)tm.GetObject(atId, OpenMode.ForRead);

                                        if (attrRef.Tag.Equals(sAttributName)
                                            && attrRef.TextString == trassenname)
                                        {
                                            bhaveVorgangID = true;
                                        }
                                        if (attrRef.Tag.Equals("STATION"))
                                        {
                                            if (isstation)
                                            {
                                                ok = false;
                                                try
                                                {
                                                    var stringstation = attrRef.TextString.Replace(".", ",");
                                                    var nfi = new System.Globalization.NumberFormatInfo();
                                                    nfi.NumberDecimalSeparator = ",";
                                                    try
                                                    {
                                                        dStation = Convert.ToDouble(stringstation, nfi);
                                                        if (dStation >= station1 && dStation <= station2)
                                                        {
                                                            ok = true;
                                                        }
                                                    }
                                                    catch (FormatException fe)
                                                    {
                                                        var iHResult = fe.HResult;
                                                    }

                                                }
                                                catch
                                                {
                                                    //ignore
                                                }
                                            }
                                        }
                                    }

                                    if (bhaveVorgangID)
                                    {
                                        if (ok)
                                        {
                                            // The attribute references are erased before the block
                                            // reference. An error here is swallowed so that the
                                            // erase of br below still runs.
                                            try
                                            {
                                                foreach (ObjectId atId in br.AttributeCollection)
                                                {
                                                    ((AttributeReference)tm.GetObject(atId, OpenMode.ForWrite)).Erase();

                                                }
                                            }
                                            catch
                                            {

                                            }
                                            br.Erase();
                                            // The anonymous block record itself is erased only
                                            // when every reference id it returns is already
                                            // erased.
                                            bool bInUse = false;
                                            foreach (ObjectId refId in anonBr.GetBlockReferenceIds(true, true))
                                            {
                                                if (!refId.IsErased)
                                                {
                                                    bInUse = true;
                                                }
                                            }
                                            if (!bInUse)
                                            {
                                                anonBr.Erase();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Löscht alle anonymen Blockdefinitionen (*U) ohne anonyme Block-IDs im kompletten Zeichnungsdokument 
        /// </summary>
        /// <param name="sBlockName"></param>
        public static void Delete_Alignment_BlockTableRecord(string sBlockName, Transaction tm)
        {
            // Erases each block record whose name contains "*U" and that reports no anonymous
            // block ids. The block table is opened for write, the caller's transaction holds the
            // change, and any error ends the scan silently.
            try
            {
                BlockTable acBlkTbl = tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
                                                OpenMode.ForWrite) as BlockTable;

                if ((acBlkTbl == null))
                {
                    return;
                }
                foreach (ObjectId id in acBlkTbl)
                {
                    BlockTableRecord bt = (BlockTableRecord)tm.GetObject(id, OpenMode.ForWrite);
                    if ((bt != null) && (bt.Name.Contains("*U")))
                    {
                        ObjectIdCollection blockIds = bt.GetAnonymousBlockIds();
                        if (blockIds == null || blockIds.Count <= 0)
                        {
                            bt.Erase();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calls UpgradeFromNotify on each reference of block sBlockName whose sAttributName
        /// attribute equals the alignment name. Plain blocks and the anonymous records of dynamic
        /// blocks are both covered, inside the caller's transaction. Any error ends the scan
        /// silently.
        /// </summary>
        public static void Update_Alignment_BlockReference(string sBlockName, Alignment alignment, string sAttributName,
                                                           Transaction tm, bool isstation, double station1, double station2)
        {
            string trassenname = alignment.Name;
            try
            {

                BlockTable acBlkTbl = tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
                                                OpenMode.ForRead) as BlockTable;

                if (acBlkTbl == null)
                {
                    return;
                }
                foreach (ObjectId id in acBlkTbl)
                {
                    BlockTableRecord bt = (BlockTableRecord)tm.GetObject(id, OpenMode.ForWrite);
                    if (bt != null && bt.Name.Equals(sBlockName))
                    {
                        if (bt.IsDynamicBlock == false)
                        {
                            //not an anonymous one
                            foreach (ObjectId blockReferenceId in bt.GetBlockReferenceIds(true, false))
                            {
                                BlockReference br =
                                    (BlockReference)tm.GetObject(blockReferenceId, OpenMode.ForWrite);
                                foreach (ObjectId atId in br.AttributeCollection)
                                {
                                    AttributeReference attrRef =
                                        (AttributeReference)tm.GetObject(atId, OpenMode.ForRead);

                                    if (attrRef.Tag.Equals(sAttributName)
                                        && attrRef.TextString == trassenname)
                                    {
                                        // The call runs once for each matching attribute, so a
                                        // reference with two matching attributes gets two calls.
                                        br.UpgradeFromNotify();
                                    }
                                }
                            }
                        }
                        else
                        {
                            ObjectIdCollection blockIds = bt.GetAnonymousBlockIds();
                            ObjectIdCollection sourceIds = new ObjectIdCollection();
                            foreach (ObjectId anonBlkId in blockIds)
                            {
                                BlockTableRecord anonBr =
                                    (BlockTableRecord)tm.GetObject(anonBlkId,
                                                                OpenMode.ForWrite);
                                foreach (ObjectId id2 in anonBr.GetBlockReferenceIds(true, true))
                                {
                                    BlockReference br =
                                        (BlockReference)tm.GetObject(id2, OpenMode.ForWrite);
                                    foreach (ObjectId atId in br.AttributeCollection)
                                    {
                                        AttributeReference attrRef =
                                            (AttributeReference)tm.GetObject(atId, OpenMode.ForRead);

                                        if (attrRef.Tag.Equals(sAttributName)
                                            && attrRef.TextString == trassenname)
                                        {
                                            br.UpgradeFromNotify();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wählt ein Punkt im Zeichnungsdokument aus
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pickpoint"></param>
        /// <returns></returns>
        public static bool GetPickPointObject(string text, ref Point3d pickpoint)
        {
            // Returns true and sets pickpoint when the user picks a point. On cancel or any other
            // prompt status it returns false and leaves pickpoint as it came in.
            bool bisok = true;

            // The transaction only brackets the prompt; nothing is opened in it.
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // SNAPMODE is saved, switched off for the prompt and restored afterwards, so the
                // picked point is not pulled onto the snap grid.
                object ortho = Application.GetSystemVariable("SNAPMODE");
                Application.SetSystemVariable("SNAPMODE", 0);
                PromptPointResult result = Application.DocumentManager.MdiActiveDocument.Editor.GetPoint("\n" + text);
                Application.SetSystemVariable("SNAPMODE", ortho);

                if (result.Status == PromptStatus.OK)
                {
                    pickpoint = result.Value;
                }
                else
                {
                    bisok = false;
                }

                tm.Commit();
            }

            return bisok;
        }

        /// <summary>
        /// Wählt ein Entity im Zeichnungsdokument aus
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pPickPoint2"></param>
        /// <returns></returns>
        public static ObjectId GetEntityObject(string text, ref Point3d pPickPoint2)
        {
            // Returns the id of the picked alignment and writes the pick point to pPickPoint2. On
            // cancel it returns ObjectId.Null and leaves the point unchanged.
            ObjectId iReturn = ObjectId.Null;
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {

                // Snap and object snap are both switched off during the prompt and restored from
                // the saved values after it.
                object sysvarOrtho = Application.GetSystemVariable("SNAPMODE");

                Application.SetSystemVariable("SNAPMODE", 0);

                object sysvarOsnap = Application.GetSystemVariable("OSMODE");
                Application.SetSystemVariable("OSMODE", 0);
                PromptEntityOptions aaa = new PromptEntityOptions("\n" + text);
                aaa.SetRejectMessage("\n" + text);
                // Only Alignment objects can be picked, and the reject message repeats the prompt
                // text. The true flag asks for an exact class match.
                aaa.AddAllowedClass(typeof(Alignment), true);

                PromptEntityResult result = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(aaa);

                Application.SetSystemVariable("OSMODE", sysvarOsnap);
                Application.SetSystemVariable("SNAPMODE", sysvarOrtho);

                if (result.Status == PromptStatus.OK)
                {
                    iReturn = result.ObjectId;
                    pPickPoint2 = result.PickedPoint;
                }

                tm.Commit();
            }

            return iReturn;
        }
        /// <summary>
        /// Initialisiert die Funktionen in Bezug auf die angegebene Achse in Bezug auf den im aktiven Dokument aktuell 
        /// ausgewählten Korridor, wird nur verwendet wenn die Achse im aktuellen Korridor auftritt aber nicht im CorridorState
        /// bzw. Alignment!
        /// </summary>
        /// <param name="oAlignment"></param>
        /// <param name="rPickPoint"></param>
        public void SearchDataAlignment(Alignment oAlignment, Point2d rPickPoint)
        {
            // Finds every corridor baseline whose alignment has the same name as oAlignment;
            // matching goes by name, not by object id. For each matching region the properties are
            // overwritten, so after the scan Corridor, Baseline, BaselineRegion, Profile and
            // Alignment describe the last region met. ListBaseline and AllCorridor collect all
            // baselines and corridors met along the way.
            if (rPickPoint.Equals(Point3d.Origin))
            {
                _pickpoint2D = Point2d.Origin;
            }
            else
            {
                _pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
            }

            // SetNull runs after the pick point is stored, so _pickpoint2D survives the reset. All
            // results are then emptied before the new scan.
            SetNull();
            // SetNull leaves ListBaseline null, so the else branch below creates it.
            ListStations = new List<double>();
            if (ListBaseline != null)
            {
                ListBaseline.Clear();
            }
            else
            {
                ListBaseline = new List<Baseline>();
            }

            ListAssemblyCodes.Clear();

            bool bsave = false;
            double iMax = 0;

            using (Transaction tm = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId item in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Corridor oCorridorE;
                        // If opening for write throws, the corridor is retried read-only so it
                        // still takes part in the scan.
                        try
                        {
                            oCorridorE = tm.GetObject(item, OpenMode.ForWrite) as Corridor;
                        }
                        catch
                        {
                            oCorridorE = tm.GetObject(item, OpenMode.ForRead) as Corridor;
                        }
                        foreach (Baseline oBaseline in oCorridorE.Baselines)
                        {
                            Alignment oAlignmentE;
                            Profile oProfileE;
                            // Baselines whose alignment or profile cannot be opened, or is not of
                            // the expected type, are skipped.
                            try
                            {
                                oAlignmentE = tm.GetObject(oBaseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                                oProfileE = tm.GetObject(oBaseline.ProfileId, OpenMode.ForWrite) as Profile;
                            }
                            catch
                            {
                                continue;
                            }

                            if (oAlignmentE == null || oProfileE == null)
                            {
                                continue;
                            }

                            if (oAlignmentE.Name.Equals(oAlignment.Name))
                            {
                                //Hier wird nur eines gewählt bei Vollanbindung muss alle genommen werden
                                foreach (BaselineRegion oBaselineRegion in oBaseline.BaselineRegions)
                                {
                                    if (oBaselineRegion == null)
                                    {
                                        continue;
                                    }

                                    // The first matching region fills all properties and starts
                                    // the lists. Each later region overwrites the properties again
                                    // in the else branch.
                                    if (bsave == false)
                                    {
                                        Profile = oProfileE;
                                        Baseline = oBaseline;
                                        Corridor = oCorridorE;
                                        AllCorridor.Add(oCorridorE);
                                        BaselineRegion = oBaselineRegion;
                                        ListBaseline.Add(oBaseline);
                                        Alignment = oAlignmentE;
                                        bsave = true;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (ListBaseline.Contains(oBaseline) == false)
                                            {
                                                ListBaseline.Add(oBaseline);
                                            }
                                            ListBaseline.Add(oBaseline);
                                            Baseline = oBaseline;
                                            Profile = oProfileE;
                                            Corridor = oCorridorE;
                                            BaselineRegion = oBaselineRegion;
                                            bsave = true;
                                            Alignment = oAlignmentE;
                                            if (AllCorridor.Contains(oCorridorE) == false)
                                            {
                                                AllCorridor.Add(oCorridorE);
                                            }
                                        }
                                        catch
                                        {
                                            //ignore
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Link codes of all found corridors are merged without duplicates, in the order
                // they are first met.
                if (Corridor != null && AllCorridor.Count > 0)
                {
                    foreach (Corridor corr in AllCorridor)
                    {
                        string[] codes = corr.GetLinkCodes();
                        if (codes != null && codes.Length > 0)
                        {
                            foreach (string item in codes)
                            {
                                if (!ListAssemblyCodes.Contains(item))
                                {
                                    ListAssemblyCodes.Add(item);
                                }
                            }
                        }
                    }
                }

                // Stations come from AppliedAssemblies of every region of every listed baseline.
                // Duplicates are removed by exact double equality, so 100.0 and 100.0000001 are
                // both kept.
                if (ListBaseline.Count > 0)
                {
                    foreach (Baseline baseline in ListBaseline)
                    {
                        foreach (BaselineRegion baselineRegion in baseline.BaselineRegions)
                        {
                            double[] test = baselineRegion.AppliedAssemblies.Stations();
                            foreach (double item in test)
                            {
                                if (!ListStations.Contains(item))
                                {
                                    ListStations.Add(item);
                                }
                            }
                        }
                    }
                }



                // No corridor uses the alignment: the given alignment is kept and its first
                // profile, if there is one, becomes Profile. Corridor, Baseline and BaselineRegion
                // stay null in this case.
                if (Alignment == null)
                {
                    Alignment = oAlignment;
                    ObjectIdCollection id = oAlignment.GetProfileIds();
                    if (id != null)
                    {
                        if (id.Count > 0)
                        {
                            ObjectId profileId = oAlignment.GetProfileIds()[0];
                            if (!profileId.IsNull)
                            {
                                Profile = tm.GetObject(profileId, OpenMode.ForRead) as Profile;
                            }
                        }
                    }
                }
                tm.Commit();
            }
        }

        /// <summary>
        /// Fills gaps left by SearchDataAlignment before corridor work begins. An empty Corridor
        /// takes the passed corridor. When no baseline was found, a new one is added to Corridor
        /// for Alignment and Profile; its name is Alignment.Name with "_§§§Baseline" appended, and
        /// that name is kept in _baselinecreate. Alignment and Profile must not be null at this
        /// point.
        /// </summary>
        public void SetNoNull(Corridor corridor)
        {
            if (Corridor == null)
            {
                Corridor = corridor;
            }
            if (Baseline == null)
            {
                _baselinecreate = Alignment.Name + "_§§§Baseline";
                Baseline = Corridor.Baselines.Add(_baselinecreate, Alignment.ObjectId, Profile.ObjectId);
            }
        }

        /// <summary>
        /// Takes back the add made by SetNoNull by removing the first baseline of Corridor whose
        /// name equals _baselinecreate. Nothing happens when SetNoNull added no baseline.
        /// _baselinecreate keeps its value after the removal, so a later call searches again and
        /// finds nothing.
        /// </summary>
        public void BaselinesRemove()
        {
            if (!_baselinecreate.Equals(string.Empty))
            {
                for (int i = 0; i < Corridor.Baselines.Count; i++)
                {
                    if (Corridor.Baselines[i].Name.Equals(_baselinecreate))
                    {
                        Corridor.Baselines.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Ermittlung der AligmentEntity mit dem kleinsten Abstand zum Pickpunkt
        /// </summary>
        /// <param name="oAlignment"></param>
        /// <param name="rPickPoint"></param>
        /// <param name="oAligmentEntityE"></param>
        /// <param name="dDistanceA"></param>
        /// <returns></returns>
        public static AlignmentEntity GetAlignmentEntity(Alignment oAlignment, Point3d rPickPoint, AlignmentEntity oAligmentEntityE, ref double dDistanceA)
        {
            // Returns the line or arc of the alignment closest to rPickPoint, measured on the
            // segment itself. dDistanceA is both threshold and result: an entity wins only if it
            // is closer than the incoming value, and the winning distance is written back. When
            // nothing is closer, the passed oAligmentEntityE is returned, so calls can be chained
            // over several alignments. Example: dDistanceA 5 with entities at 7 and 3 returns the
            // second one and sets dDistanceA to 3.
            AlignmentEntity oAligmentEntity = oAligmentEntityE;
            foreach (AlignmentEntity alignEnt_OR in oAlignment.Entities)
            {
                AlignmentEntity oAligmentEntityL = alignEnt_OR;

                // Each entity is rebuilt as a temporary Line or Arc, measured, and deleted. Entity
                // types other than line and arc are not measured.
                switch (oAligmentEntityL.EntityType)
                {
                    case AlignmentEntityType.Line:
                        Line oLine = GetLineEntity(oAligmentEntityL);
                        if (oLine != null)
                        {
                            double dDistanceC = MathFunctions.Distance2D(oLine.GetClosestPointTo(rPickPoint, false), rPickPoint);
                            if ((dDistanceA > dDistanceC))
                            {
                                dDistanceA = dDistanceC;
                                oAligmentEntity = oAligmentEntityL;
                            }
                            AutoCADFunctions.Delete_Entity(oLine);
                        }

                        break;
                    case AlignmentEntityType.Arc:
                        Arc oArc = GetArcEntity(oAligmentEntityL);
                        if (oArc != null)
                        {
                            double dDistanceC = MathFunctions.Distance2D(oArc.GetClosestPointTo(rPickPoint, false), rPickPoint);
                            if ((dDistanceA > dDistanceC))
                            {
                                dDistanceA = dDistanceC;
                                oAligmentEntity = oAligmentEntityL;
                            }
                            AutoCADFunctions.Delete_Entity(oArc);
                        }

                        break;
                }
            }

            return oAligmentEntity;
        }

        /// <summary>
        /// Finds the curve whose station range holds dStation. Ranges include their start and
        /// exclude their end, so a station on a joint goes to the following curve; only at the
        /// alignment's ending station is the end included. Example: curves 0–100 and 100–250 on an
        /// alignment ending at 250: station 100 gives the second curve, 250 also gives the second,
        /// and 260 gives null.
        /// </summary>
        public static AlignmentEntity SearchAlignmentEntity(Alignment oAlignment, double dStation)
        {
            foreach (Object oEntity in oAlignment.Entities)
            {
                AlignmentCurve oAlignmentCurve;

                try
                {
                    // Entities that are not AlignmentCurve become null here. The null access then
                    // throws, and the catch moves on to the next entity.
                    oAlignmentCurve = oEntity as AlignmentCurve;
                    double dStartingStation = oAlignmentCurve.StartStation;
                    double EndingStation = oAlignmentCurve.EndStation;
                    if (dStation >= oAlignmentCurve.StartStation &&
                        dStation < oAlignmentCurve.EndStation ||
                        (dStation.Equals(oAlignmentCurve.EndStation) && dStation.Equals(oAlignment.EndingStation)))
                    {
                        return oAlignmentCurve;
                    }
                }
                catch
                {
                    continue;
                }
            }

            return null;
        }


        /// <summary>
        /// With isstart, the start of the first curve is returned. Otherwise each curve overwrites
        /// the point in turn, ending with the end point of the last one. Z is set to 0, and an
        /// alignment with no curves yields the origin.
        /// </summary>
        public static Point3d StartEndPoint(Alignment oAlignment, bool isstart)
        {
            Point3d rPoint3D = Point3d.Origin;
            foreach (Object oEntity in oAlignment.Entities)
            {
                try
                {
                    AlignmentCurve oAlignmentCurve = oEntity as AlignmentCurve;
                    if (isstart)
                    {
                        rPoint3D = new Point3d(oAlignmentCurve.StartPoint.X, oAlignmentCurve.StartPoint.Y, 0.0);
                        return rPoint3D;
                    }
                    else
                    {
                        rPoint3D = new Point3d(oAlignmentCurve.EndPoint.X, oAlignmentCurve.EndPoint.Y, 0.0);
                    }
                }
                catch
                {
                    continue;
                }
            }

            return rPoint3D;
        }


        /// <summary>
        /// Stellt Daten im AutoCAD Zeichnungsdokument in der Entwurfklammerung ein
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="sDWG"></param>
        public static void Set_Assembly_Dwg(string sName, string sDWG)
        {
            // Makes assembly sName available by inserting drawing sDWG into the working database,
            // but only when no assembly of that name exists yet. The whole drawing is inserted
            // with a unit scale, and nothing is placed or moved afterwards.
            Database db = HostApplicationServices.WorkingDatabase;
            bool bok = false;
            Autodesk.Civil.DatabaseServices.AssemblyCollection oAssemblyColl =
                CivilApplication.ActiveDocument.AssemblyCollection;

            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in oAssemblyColl)
                {
                    Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                        tm.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;

                    if (oAssembly.Name.Equals(sName))
                    {
                        bok = true;
                        break;
                    }
                }

                tm.Commit();
            }

            if (bok == false)
            {
                double dScal = 1.0;
                using (Database databaseDwg = new Database(false, true))
                {
                    // The file is read into a side database with shared read access and code page
                    // conversion allowed.
                    databaseDwg.ReadDwgFile(sDWG, FileShare.Read, true, "");

                    Matrix3d mat = Matrix3d.Identity;
                    // A scale factor of 1.0 leaves the matrix at identity. This factor is the
                    // single place to change if a scaled insert is needed.
                    mat = mat * Matrix3d.Scaling(dScal, Point3d.Origin);

                    // preserveSourceDatabase is true, so the side database stays intact during the
                    // insert; the using block disposes of it afterwards.
                    db.Insert(mat, databaseDwg, true);
                }
            }
        }

        /// <summary>
        /// Builds a name not yet used in the corridors, based on sSettingName. It scans the names
        /// of every baseline, its alignment and profile, its regions and the alignments used as
        /// offset targets, and GetiMax finds the highest number already in use. With no match,
        /// sSettingName comes back unchanged; otherwise the result is "sSettingName - (n+1)".
        /// Example: names "Ramp" and "Ramp - (2)" give n = 2 and the result "Ramp - (3)"; "Ramp"
        /// alone gives n = 1 and "Ramp - (2)".
        /// </summary>
        public static string GetNextElement(string sSettingName)
        {
            string sReturn = sSettingName;
            int iMax = 0;
            // The transaction is disposed in finally rather than by using. An exception that gets
            // past the inner catches leaves without a commit and reaches the caller.
            Transaction tm =
                           Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (ObjectId corridorid in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor corridor;
                    try
                    {
                        corridor = tm.GetObject(corridorid, OpenMode.ForRead) as Corridor;
                    }
                    catch
                    {
                        continue;
                    }

                    foreach (Baseline baseline in corridor.Baselines)
                    {
                        // The baseline name is counted even when its alignment or profile cannot
                        // be opened below.
                        GetiMax(ref iMax, baseline.Name, sSettingName);
                        Alignment oAlignmentE;
                        Profile oProfileE;
                        try
                        {
                            oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            oProfileE = tm.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile;
                        }
                        catch
                        {
                            continue;
                        }

                        if (oAlignmentE == null || oProfileE == null)
                        {
                            continue;
                        }

                        GetiMax(ref iMax, oProfileE.Name, sSettingName);
                        GetiMax(ref iMax, oAlignmentE.Name, sSettingName);

                        foreach (BaselineRegion oBaselineRegion in baseline.BaselineRegions)
                        {
                            if (oBaselineRegion == null)
                            {
                                continue;
                            }
                            GetiMax(ref iMax, oBaselineRegion.Name, sSettingName);

                            // Only offset targets are read, and their ids are opened as
                            // alignments. Ids of other types fail the cast and are ignored.
                            foreach (SubassemblyTargetInfo item in oBaselineRegion.GetTargets())
                            {
                                if (item != null)
                                {
                                    if (item.TargetType.Equals(SubassemblyLogicalNameType.Offset))
                                    {
                                        foreach (ObjectId sid in item.TargetIds)
                                        {
                                            Autodesk.Civil.DatabaseServices.Alignment oAlignmentEi;
                                            try
                                            {
                                                oAlignmentEi = (Autodesk.Civil.DatabaseServices.Alignment)tm.GetObject(sid, OpenMode.ForWrite);
                                                if (oAlignmentEi != null)
                                                {
                                                    GetiMax(ref iMax, oAlignmentEi.Name, sSettingName);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                tm.Commit();
            }
            finally
            {
                if (tm != null)
                {
                    tm.Dispose();
                }
            }

            if (iMax > 0)
            {
                sReturn = sSettingName + " - (" + Convert.ToString(iMax + 1) + ")";
            }

            return sReturn;
        }

        /// <summary>
        /// Raises iMax to the number found in a name that starts with Settingname. A "-(n)" or "-
        /// (n)" suffix after the base gives n, and a name with the base but no such suffix counts
        /// as 1. Names that do not start with the base, an empty base, or an unreadable number
        /// leave iMax as it is. Example with base "Road": "Road - (3)" finds "- (" at index 5,
        /// reads from index 8 up to the last ")", and gives 3.
        /// </summary>
        private static void GetiMax(ref int iMax, string sName, string Settingname)
        {
            if (Settingname.Length == 0)
            {
                return;
            }
            try
            {
                if (sName.IndexOf(Settingname) == 0)
                {
                    int locationanf;
                    int itext = 0;
                    locationanf = sName.LastIndexOf("-(");
                    // The marker must lie past the length of the base text, so a "-(" inside the
                    // base itself is not taken for the suffix.
                    if (locationanf > 0 && locationanf > Settingname.Length)
                    {
                        itext = 2;
                    }
                    else
                    {
                        locationanf = sName.LastIndexOf("- (");
                        if (locationanf > 0 && locationanf > Settingname.Length)
                        {
                            itext = 3;
                        }
                    }

                    if (itext > 0)
                    {
                        // The number is the text between the marker and the last ")". Text such as
                        // "3a" makes Convert.ToInt32 throw, and that name is ignored.
                        int location2 = sName.LastIndexOf(")");
                        int lanfang = locationanf + itext;
                        string ssubstring = sName.Substring(lanfang, location2 - lanfang);

                        try
                        {
                            iMax = Math.Max(iMax, Convert.ToInt32(ssubstring));

                        }
                        catch
                        {
                            //ignore
                        }
                    }
                    else
                    {
                        // A bare match counts as the first use, so the next free name is numbered
                        // at least 2.
                        iMax = Math.Max(iMax, 1);
                    }
                }
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Strips a numbering suffix of the kind GetNextElement and GetNextInselName produce and
        /// returns the base name; "Road - (3)" and "Road-(3)" both give "Road". The markers " - (",
        /// "-(" and "- (" are tried in that order, each at its last occurrence and only past index
        /// 0. A name with no marker, or an empty name, comes back unchanged.
        /// </summary>
        public static string ChangeNextNameBasis(string sSettingName)
        {
            string sNameF = sSettingName;
            if (sSettingName.Length == 0)
            {
                return sNameF;
            }

            try
            {
                int location = sSettingName.LastIndexOf(" - (");
                if (location > 0)
                {
                    sNameF = sSettingName.Substring(0, location);
                }
                else
                {
                    location = sSettingName.LastIndexOf("-(");
                    if (location > 0)
                    {
                        sNameF = sSettingName.Substring(0, location);
                    }
                    else
                    {
                        location = sSettingName.LastIndexOf("- (");
                        if (location > 0)
                        {
                            sNameF = sSettingName.Substring(0, location);
                        }
                    }
                }
            }
            catch
            {
                //ignore
            }

            return sNameF;
        }

        /// <summary>
        /// Adds the target ids of each source target of type eType to matching targets of the same
        /// type in oBaselineRegion. Group names are upper-cased before the search, so sDirection
        /// only matches when it is given in upper case; an empty sDirection accepts every group.
        /// Without all, only the first matching target in the destination receives the ids; with
        /// all, every matching target does.
        /// </summary>
        public void CopySurfaceTargets(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion,
                                       string sDirection, SubassemblyLogicalNameType eType, bool all = false)
        {
            foreach (SubassemblyTargetInfo item in oBaselineRegionOrigin.GetTargets())
            {
                if (item != null)
                {
                    if (item.TargetType.Equals(eType))
                    {
                        if (item.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))
                        {
                            // The destination targets are read once per matching source target,
                            // and SetTargets writes the whole collection back to the region after
                            // each append.
                            SubassemblyTargetInfoCollection withNewTarget = oBaselineRegion.GetTargets();
                            foreach (SubassemblyTargetInfo subassemblyTarget in withNewTarget)
                            {
                                if (subassemblyTarget != null)
                                {
                                    if (subassemblyTarget.TargetType.Equals(eType))
                                    {
                                        if (subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty))
                                        {
                                            ObjectIdCollection lines = subassemblyTarget.TargetIds;
                                            foreach (ObjectId sid in item.TargetIds)
                                            {
                                                lines.Add(sid);
                                            }
                                            subassemblyTarget.TargetIds = lines;
                                            oBaselineRegion.SetTargets(withNewTarget);
                                            if (!all)
                                                break;

                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a named station to the region, rounded to three decimals; for example 123.45678
        /// becomes 123.457. Convert.ToString uses the current culture, so the name reads
        /// "Station_123.457" or "Station_123,457" depending on that culture. Any exception from
        /// AddStation is swallowed, and the caller gets no signal.
        /// </summary>
        public static void AddStation(double dStation, BaselineRegion oBaselineRegion)
        {
            dStation = Math.Round(dStation, 3);
            string sname = "Station_" + Convert.ToString(dStation);
            try
            {
                oBaselineRegion.AddStation(dStation, sname);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 2D wrapper of the 3D overload: it converts the input and the result and sets Z to 0.
        /// rPoint keeps its incoming value when nothing is found, because that value is passed in
        /// and copied back out.
        /// </summary>
        public static bool GetNearestPointOnAligment(Alignment oAlignment, Point2d oPoint, ref double dStation,
                                                     ref Point2d rPoint)
        {
            Point3d rPointE = new Point3d(rPoint.X, rPoint.Y, 0);
            bool bok = GetNearestPointOnAligment(oAlignment, new Point3d(oPoint.X, oPoint.Y, 0),
                ref dStation,
                ref rPointE);
            rPoint = new Point2d(rPointE.X, rPointE.Y);
            return bok;
        }

        /// <summary>
        /// Finds the point on the alignment's lines and arcs closest to point, and its station. For
        /// each entity, GetIntersection gives the foot of the perpendicular, or the nearer end when
        /// the foot falls off the entity. The nearest of these points wins, and StationOffset turns
        /// it into a station. Returns false when no entity gives a point; station and rPoint then
        /// stay unchanged.
        /// </summary>
        public static bool GetNearestPointOnAligment(Alignment alignment, Point3d point, ref double station,
                                                    ref Point3d rPoint)
        {
            bool bok = false;

            double dOffset = 0.0;
            double dStation;
            double testStation = 0.0;
            // 1e32 acts as infinity, so the first real candidate is taken.
            double dMax = 1e32;
            for (int i = 0; i < alignment.Entities.Count; i++)
            {
                AlignmentEntity entity = alignment.Entities[i];
                if (!entity.EntityType.Equals(AlignmentEntityType.Line) &&
                    !entity.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    continue;
                }

                Point3d pPoint3D = GetIntersection(entity, point, true);
                // The origin is GetIntersection's "no result" value, so a real hit at the origin
                // is skipped too.
                if (!pPoint3D.Equals(Point3d.Origin))
                {
                    // dStation holds a distance here, not a station.
                    dStation = MathFunctions.Distance2D(pPoint3D, point);
                    if (dStation < dMax)
                    {
                        dMax = dStation;
                        rPoint = pPoint3D;
                        try
                        {
                            alignment.StationOffset(pPoint3D.X, pPoint3D.Y, ref testStation, ref dOffset);
                        }
                        catch
                        {
                            continue;
                        }

                        station = testStation;
                        bok = true;
                    }
                }
            }

            return bok;
        }

        /// <summary>
        /// The station comes from GetNearestStationOnAligment, and the point from
        /// Curve.GetClosestPointTo with extension allowed. The point is set only when the station
        /// lookup succeeded.
        /// </summary>
        public static bool GetClosestPointOnAligment(Alignment alignment, Point3d point, ref double station,
                                                    ref Point3d rPoint)
        {
            if (GetNearestStationOnAligment(alignment, point, ref station))
            {
                rPoint = alignment.GetClosestPointTo(point, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the station of point from Alignment.StationOffset. The call runs once per entity
        /// with the same point: the first successful call sets station, and later calls give the
        /// same offset, which is not smaller. Returns false when the alignment has no entities or
        /// every call throws.
        /// </summary>
        public static bool GetNearestStationOnAligment(Alignment alignment, Point3d point, ref double station)
        {
            bool bok = false;
            double offset = 0.0;
            double testsation = 0.0;
            double dMax = 1e32;
            for (int i = 0; i < alignment.Entities.Count; i++)
            {
                AlignmentEntity entity = alignment.Entities[i];
                try
                {
                    alignment.StationOffset(point.X, point.Y, ref testsation, ref offset);
                    if (offset < dMax)
                    {
                        station = testsation;
                        dMax = offset;
                        bok = true;
                    }
                }
                catch
                {
                }
            }

            return bok;
        }

        /// <summary>
        /// Over several alignments, picks the one whose closest point (extension allowed) is
        /// nearest to point, and returns that station and point. Alignments whose station lookup
        /// fails are skipped, and false comes back when none succeeds.
        /// </summary>
        public static bool GetNearestPointOnAligment(Alignment[] lAlignment, Point3d point, ref double station,
                                                     ref Point3d rPoint)
        {
            bool bok = false;
            double dNearestStation = 0.0;
            double dMin = 1e32;
            Point3d pointG = Point3d.Origin;
            foreach (Alignment alignment in lAlignment)
            {
                if (GetNearestStationOnAligment(alignment, point, ref dNearestStation))
                {
                    pointG = alignment.GetClosestPointTo(point, true);
                    if (MathFunctions.Distance2D(pointG, point) < dMin)
                    {
                        dMin = MathFunctions.Distance2D(pointG, point);
                        rPoint = alignment.GetClosestPointTo(point, true);
                        station = dNearestStation;
                        bok = true;
                    }
                }
            }

            return bok;
        }

        /// <summary>
        /// Projects point onto one line or arc. For a line the result is the foot of the
        /// perpendicular from point; for an arc it is the point on its circle in the direction from
        /// the centre to point. When that result lies off the entity, Endpoint true returns the
        /// nearer end point and false returns the origin. Entity types other than line and arc
        /// return the origin.
        /// </summary>
        public static Point3d GetIntersection(AlignmentEntity pAlignmentEntity, Point3d oPointE, bool Endpoint = true)
        {
            double rcoor = 0;

            double oPointmin = Math.Min(oPointE.X, oPointE.Y);

            // Large coordinates are shifted before the arithmetic. rcoor is the smaller of X and
            // Y, floored to a multiple of 10000; it is taken from both axes and added back at the
            // end. Example: point (25300, 18700) gives rcoor 10000, and the work is done with
            // (15300, 8700). When that smaller value is 10000 or less, no shift is made.
            if (oPointmin > 10000)
            {
                rcoor = (Math.Floor(oPointmin / 10000)) * 10000;
            }

            //rcoor wird die minimal Wert der Koordinaten bestimmt und auf 10000 abgerundet
            //Damit die Koordinaten nicht Groß bleiben.

            Point3d oPoint = new Point3d(oPointE.X - rcoor, oPointE.Y - rcoor, 0);

            Point3d intersectioncoor = Point3d.Origin;
            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                var line = (AlignmentLine)pAlignmentEntity;
                Point3d raStartPointE = new Point3d(line.StartPoint.X - rcoor, line.StartPoint.Y - rcoor, 0);
                Point3d raEndPointE = new Point3d(line.EndPoint.X - rcoor, line.EndPoint.Y - rcoor, 0);
                double dWinkel = MathFunctions.GetAngle(raStartPointE, raEndPointE);
                // Direction of the perpendicular. A segment of ±100000 along it through the point
                // represents the normal line.
                dWinkel += Math.PI / 2;

                //Normal
                Point3d xendcoor = new Point3d(oPoint.X + Math.Cos(dWinkel) * 100000, oPoint.Y + Math.Sin(dWinkel) * 100000, 0);
                Point3d xstartcoor = new Point3d(oPoint.X - Math.Cos(dWinkel) * 100000, oPoint.Y - Math.Sin(dWinkel) * 100000, 0);
                double xcoor;
                double ycoor;

                // When the normal is nearly vertical, the alignment line is nearly horizontal: the
                // foot takes the point's X and lies on y = m1·x + b1. Example: line (0,0)–(10,0)
                // and point (4,3) give (4,0). If the alignment line is vertical as well, the two
                // are parallel and the origin comes back.
                if (Math.Abs(xendcoor.X - xstartcoor.X) <= 0.00001)
                {
                    //berechnung yLine=m1*xLine+b1
                    if (Math.Abs(raStartPointE.X - raEndPointE.X) <= 0.00001)
                    {
                        return Point3d.Origin;
                    }
                    double m1 = (raStartPointE.Y - raEndPointE.Y) / (raStartPointE.X - raEndPointE.X);

                    double b1 = raStartPointE.Y - m1 * raStartPointE.X;
                    xcoor = xendcoor.X;
                    ycoor = m1 * xcoor + b1;
                }
                else
                {
                    //berechnung yLine=m*xLine
                    double m2 = (xendcoor.Y - xstartcoor.Y) / (xendcoor.X - xstartcoor.X);
                    // Alignment line vertical: the foot takes the line's X and lies on the normal.
                    if (Math.Abs(raStartPointE.X - raEndPointE.X) < 0.00001)
                    {
                        m2 = (xendcoor.Y - xstartcoor.Y) / (xendcoor.X - xstartcoor.X);
                        double b1 = xendcoor.Y - m2 * xendcoor.X;

                        xcoor = raStartPointE.X;
                        ycoor = m2 * xcoor + b1;
                    }
                    else
                    {
                        // General case: y = m1·x + b2 (alignment) is intersected with y = m2·x +
                        // b1 (normal). Slopes equal within 1e-5 count as parallel and return the
                        // origin.
                        double m1 = (raStartPointE.Y - raEndPointE.Y) / (raStartPointE.X - raEndPointE.X);

                        if (Math.Abs(m1 - m2) <= 0.00001)
                        {
                            return Point3d.Origin;
                        }
                        double b1 = xendcoor.Y - m2 * xendcoor.X;
                        double b2 = raStartPointE.Y - m1 * raStartPointE.X;
                        xcoor = ((b2 - b1) / (m2 - m1));
                        ycoor = m1 * xcoor + b2;
                    }

                }

                intersectioncoor = new Point3d(xcoor, ycoor, 0);
                // The foot is checked against the segment with IsOnLineLine, which uses a
                // tolerance of 0.001.
                if (IsOnLineLine(intersectioncoor, raStartPointE, raEndPointE) == false)
                {
                    //Nicht gueltig wenn Endpoint darf nicht auf Anschluesse im Bereich der Anlage nehmen
                    if (Endpoint)
                    {
                        intersectioncoor = raEndPointE;
                        if (MathFunctions.Distance2D(oPoint, raStartPointE) < MathFunctions.Distance2D(oPoint, raEndPointE))
                        {
                            intersectioncoor = raStartPointE;
                        }
                    }
                    else
                    {
                        return Point3d.Origin;
                    }
                }
            }
            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                var arc = (AlignmentArc)pAlignmentEntity;
                Point3d pArcCenterE = new Point3d(arc.CenterPoint.X - rcoor, arc.CenterPoint.Y - rcoor, 0);
                Point3d pStartE = new Point3d(arc.StartPoint.X - rcoor, arc.StartPoint.Y - rcoor, 0);
                Point3d pEndE = new Point3d(arc.EndPoint.X - rcoor, arc.EndPoint.Y - rcoor, 0);
                bool clockwise = arc.Clockwise;
                double radiustotal = MathFunctions.Distance2D(pArcCenterE, pStartE);
                // Arc: the radius is measured from the centre to the start point, and the result
                // lies on that circle at the angle from the centre to the point. Example: centre
                // (0,0), start at radius 10 and point (3,4) give (6,8).
                double winkel = MathFunctions.GetAngle(pArcCenterE, oPoint);
                intersectioncoor = new Point3d(pArcCenterE.X + Math.Cos(winkel) * radiustotal, pArcCenterE.Y + Math.Sin(winkel) * radiustotal, 0);

                // The arc extent is checked with IsOnLineArc. Off the arc, the nearer end or the
                // origin is returned, as for lines.
                if (IsOnLineArc(intersectioncoor, pStartE, pEndE, pArcCenterE, clockwise) == false)
                {
                    //Nicht gueltig wenn Endpoint darf nicht auf Anschluesse im Bereich der Anlage nehmen
                    if (Endpoint)
                    {
                        intersectioncoor = pEndE;
                        if (MathFunctions.Distance2D(oPoint, pStartE) < MathFunctions.Distance2D(oPoint, pEndE))
                        {
                            intersectioncoor = pStartE;
                        }
                    }
                    else
                    {
                        return Point3d.Origin;
                    }
                }
            }
            // The origin is not shifted back, so it still means "no result" to the caller.
            if (intersectioncoor.Equals(Point3d.Origin) == false)
            {
                intersectioncoor = new Point3d(intersectioncoor.X + rcoor, intersectioncoor.Y + rcoor, 0);
            }
            return intersectioncoor;
        }

        /// <summary>
        /// Berechnung der nahesten Line wenn line außerhalb Tangent liegt 1 nahsten Punkt
        /// </summary>
        /// <param name="pAlignmentEntity"></param>
        /// <param name="rStartE"></param>
        /// <param name="rEndE"></param>
        /// <returns></returns>
        public static Point3d GetIntersection(AlignmentEntity pAlignmentEntity, Point3d rStartE, Point3d rEndE)
        {
            // Intersects the infinite line through rStartE and rEndE with one line or arc of an
            // alignment. It returns the crossing that lies on the entity, or the origin when there
            // is none. Coordinates are shifted by rcoor, taken from rStartE, as in the
            // single-point overload.
            double rcoor = 0;

            double oPointmin = Math.Min(rStartE.X, rStartE.Y);

            if (oPointmin > 10000)
            {
                rcoor = (Math.Floor(oPointmin / 10000)) * 10000;
            }

            //rcoor wird die minimal Wert der Koordinaten bestimmt und auf 10000 abgerundet
            //Damit die Koordinaten nicht Groß bleiben.
            Point3d raStartPointE = new Point3d(rStartE.X - rcoor, rStartE.Y - rcoor, 0);
            Point3d raEndPointE = new Point3d(rEndE.X - rcoor, rEndE.Y - rcoor, 0);

            Point3d intersectioncoor = Point3d.Origin;
            double diff = 0.00001;

            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                var line = (AlignmentLine)pAlignmentEntity;

                Point3d pPointSE = new Point3d(line.StartPoint.X - rcoor, line.StartPoint.Y - rcoor, 0);
                Point3d pPointEE = new Point3d(line.EndPoint.X - rcoor, line.EndPoint.Y - rcoor, 0);

                double xcoor;
                double ycoor;

                // Given line vertical: x is its X, and y comes from the alignment line's equation.
                // If both lines are vertical they are parallel, and the origin comes back.
                if (Math.Abs(raStartPointE.X - raEndPointE.X) <= 0.00001)
                {
                    //berechnung yLine=m1*xLine+b1

                    if (Math.Abs(pPointSE.X - pPointEE.X) <= diff)
                    {
                        return Point3d.Origin;
                    }
                    double m1 = (pPointSE.Y - pPointEE.Y) / (pPointSE.X - pPointEE.X);

                    double b1 = pPointSE.Y - m1 * pPointSE.X;
                    xcoor = raStartPointE.X;
                    ycoor = m1 * xcoor + b1;
                }
                else
                {
                    //berechnung yLine=m*xLine
                    double m2 = (raEndPointE.Y - raStartPointE.Y) / (raEndPointE.X - raStartPointE.X);

                    // Alignment line vertical: x is its X, and y comes from the given line's
                    // equation.
                    if (Math.Abs(pPointSE.X - pPointEE.X) < diff)
                    {
                        m2 = (raEndPointE.Y - raStartPointE.Y) / (raEndPointE.X - raStartPointE.X);
                        double b1 = raEndPointE.Y - m2 * raEndPointE.X;

                        xcoor = pPointSE.X;
                        ycoor = m2 * xcoor + b1;
                    }
                    else
                    {
                        // General case with slope m1 for the alignment line and m2 for the given
                        // line. Slopes equal within diff count as parallel.
                        double m1 = (pPointSE.Y - pPointEE.Y) / (pPointSE.X - pPointEE.X);

                        if (Math.Abs(m1 - m2) <= diff)
                        {
                            return Point3d.Origin;
                        }
                        double b1 = raEndPointE.Y - m2 * raEndPointE.X;
                        double b2 = pPointSE.Y - m1 * pPointSE.X;
                        xcoor = ((b2 - b1) / (m2 - m1));
                        ycoor = m2 * xcoor + b1;
                    }
                }

                intersectioncoor = new Point3d(xcoor, ycoor, 0);
                // A crossing off the alignment segment is rejected. Unlike the single-point
                // overload, there is no fallback to an end point.
                if (IsOnLineLine(intersectioncoor, pPointSE, pPointEE) == false)
                {
                    //Nicht gueltig wenn Endpoint darf nicht auf Anschluesse im Bereich der Anlage nehmen
                    intersectioncoor = Point3d.Origin;
                }
            }

            double rIx;
            double raIy;

            if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                var arc = (AlignmentArc)pAlignmentEntity;
                Point3d pArcCenterE = new Point3d(arc.CenterPoint.X - rcoor, arc.CenterPoint.Y - rcoor, 0);
                Point3d pStartE = new Point3d(arc.StartPoint.X - rcoor, arc.StartPoint.Y - rcoor, 0);
                Point3d pEndE = new Point3d(arc.EndPoint.X - rcoor, arc.EndPoint.Y - rcoor, 0);
                bool clockwise = arc.Clockwise;

                double radiustotal = MathFunctions.Distance2D(pArcCenterE, pStartE);
                Vector3d ZAxis = new Vector3d(0.0, 0.0, 1.0);

                // Arc: both points are rotated about the centre by minus the line's angle, so the
                // line becomes horizontal at height raIy. The crossing is then found with
                // Pythagoras and rotated back. A line farther from the centre than the radius plus
                // diff has no crossing.
                double dWinkel = MathFunctions.GetAngle(raStartPointE, raEndPointE);
                raStartPointE = raStartPointE.TransformBy(Matrix3d.Rotation(-dWinkel, ZAxis, pArcCenterE));
                raEndPointE = raEndPointE.TransformBy(Matrix3d.Rotation(-dWinkel, ZAxis, pArcCenterE));
                //Horizontale
                raIy = raStartPointE.Y;

                // Die Gerade liegt außerhalb des Kreises, Schnittpunkt hat keinen Sinn.
                if (Math.Abs(raStartPointE.Y - pArcCenterE.Y) > radiustotal + diff)
                {
                    return Point3d.Origin;
                }
                else
                {
                    //Pythagoras

                    rIx = (Math.Sqrt(Math.Max(Math.Pow(radiustotal, 2) - Math.Pow((raStartPointE.Y - pArcCenterE.Y), 2), 0)) + pArcCenterE.X);
                    // The right root is tried first: x = cx + sqrt(r² − dy²). Math.Max clamps a
                    // slightly negative argument to 0, which gives the touch point for a tangent
                    // line. Example: centre (0,0), radius 5 and line y = 3 give (4,3).
                    intersectioncoor = new Point3d(rIx, raIy, 0);
                    intersectioncoor = intersectioncoor.TransformBy(Matrix3d.Rotation(dWinkel, ZAxis, pArcCenterE));
                }

                // If the right root is off the arc, the left root is tried, (−4,3) in the example.
                // For a tangent line both roots are equal, so the origin stays.
                if (IsOnLineArc(intersectioncoor, pStartE, pEndE, pArcCenterE, clockwise) == false)
                {
                    intersectioncoor = Point3d.Origin;
                    double rIxE;
                    rIxE = (-Math.Sqrt(Math.Max(Math.Pow(radiustotal, 2) - Math.Pow((raStartPointE.Y - pArcCenterE.Y), 2), 0)) + pArcCenterE.X);

                    if (rIxE.Equals(rIx) == false)
                    {
                        intersectioncoor = new Point3d(rIxE, raIy, 0);
                        intersectioncoor = intersectioncoor.TransformBy(Matrix3d.Rotation(dWinkel, ZAxis, pArcCenterE));
                        if (IsOnLineArc(intersectioncoor, pStartE, pEndE, pArcCenterE, clockwise) == false)
                        {
                            intersectioncoor = Point3d.Origin;
                        }
                    }
                }
            }
            if (intersectioncoor.Equals(Point3d.Origin) == false)
            {
                intersectioncoor = new Point3d(intersectioncoor.X + rcoor, intersectioncoor.Y + rcoor, 0);
            }
            return intersectioncoor;
        }

        /// <summary>
        /// Tests whether point lies on the arc from start to end around center. Clockwise arcs swap
        /// start and end, so the sweep runs counter-clockwise from dArcStart to dArcEnd, and 2π is
        /// added to its end when the sweep crosses angle zero. The point must lie within 0.001 of
        /// the radius measured at end, and then either match an end angle within 0.001 or fall
        /// inside the sweep, directly or shifted by 2π. Example: a sweep from 6.1 to 0.2 becomes
        /// 6.1 to about 6.483; a point at angle 0.1 is tested as about 6.383 and lies inside.
        /// </summary>
        public static bool IsOnLineArc(Point3d point, Point3d start, Point3d end, Point3d center, bool clockwise)
        {
            bool bok = false;
            double dArcStart = MathFunctions.GetAngle(center, start);
            double dArcEnd = MathFunctions.GetAngle(center, end);
            double dRadiusTot = MathFunctions.Distance2D(center, end);
            if (clockwise)
            {
                double dhelp = dArcStart;
                dArcStart = dArcEnd;
                dArcEnd = dhelp;
            }

            if (dArcStart > dArcEnd)
            {
                dArcEnd += 2 * Math.PI;
            }

            double dWinkel = MathFunctions.GetAngle(center, point);
            double dRadius = MathFunctions.Distance2D(center, point);
            if (Math.Abs(dRadiusTot - dRadius) > 0.001)
            {
                return false;
            }
            if (Math.Abs(dArcStart - dWinkel) < 0.001) return true;
            if (Math.Abs(dArcEnd - dWinkel) < 0.001) return true;
            if (Math.Abs(dArcEnd - (dWinkel + 2 * Math.PI)) < 0.001) return true;
            if (dWinkel >= dArcStart && dWinkel <= dArcEnd) return true;
            if (dWinkel + 2 * Math.PI >= dArcStart && dWinkel + 2 * Math.PI <= dArcEnd) return true;
            return bok;
        }

        /// <summary>
        /// A point lies on the segment when its distances to the two ends add up to the segment
        /// length within 0.001. Example for segment (0,0)–(10,0): (4,0) gives 10 − 4 − 6 = 0, so it
        /// is on the segment; (4,1) gives about 10 − 4.123 − 6.083 = −0.206, so it is off. Only X
        /// and Y count; the Math.Pow(0.0, 2.0) terms add nothing.
        /// </summary>
        public static bool IsOnLineLine(Point3d pArcC, Point3d start, Point3d end)
        {
            double dSS = Math.Sqrt(Math.Pow((start.X - end.X), 2.0) + Math.Pow((start.Y - end.Y), 2.0) + Math.Pow(0.0, 2.0));

            double dSA = Math.Sqrt(Math.Pow((start.X - pArcC.X), 2.0) + Math.Pow((start.Y - pArcC.Y), 2.0) + Math.Pow(0.0, 2.0));
            double dSE = Math.Sqrt(Math.Pow((pArcC.X - end.X), 2.0) + Math.Pow((pArcC.Y - end.Y), 2.0) + Math.Pow(0.0, 2.0));

            if (Math.Abs(dSS - dSA - dSE) < 0.001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first line or arc, in collection order, that passes within 0.01 of oPoint,
        /// and writes the station of the closest point on it to dStation. Temporary Line and Arc
        /// entities are used for the distance and deleted after each test. Returns null, with
        /// dStation unchanged, when no entity is that close.
        /// </summary>
        public static AlignmentEntity GetStationOnAligment(Alignment oAlignment,
                                                           Point3d oPoint, ref double dStation)
        {
            AlignmentEntity oAlignmentEntity = null;
            double dOffset = 0.0;
            for (int i = 0; i < oAlignment.Entities.Count; i++)
            {
                AlignmentEntity oAligmentEntityL = oAlignment.Entities[i];
                if (oAligmentEntityL.EntityType.Equals(AlignmentEntityType.Line))
                {
                    Line oLine = GetLineEntity(oAligmentEntityL);
                    Point3d rClosestPoint = oLine.GetClosestPointTo(oPoint, false);
                    if (MathFunctions.Distance2D(rClosestPoint, oPoint) < 0.01)
                    {
                        oAlignment.StationOffset(rClosestPoint.X, rClosestPoint.Y, ref dStation, ref dOffset);
                        oAlignmentEntity = oAligmentEntityL;
                    }

                    AutoCADFunctions.Delete_Entity(oLine);

                    if (oAlignmentEntity != null)
                    {
                        break;
                    }
                }

                if (oAligmentEntityL.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    Arc oArc = GetArcEntity(oAligmentEntityL);
                    Point3d rClosestPoint = oArc.GetClosestPointTo(oPoint, false);
                    if (MathFunctions.Distance2D(rClosestPoint, oPoint) < 0.01)
                    {
                        oAlignment.StationOffset(rClosestPoint.X, rClosestPoint.Y, ref dStation, ref dOffset);
                        oAlignmentEntity = oAligmentEntityL;
                    }

                    AutoCADFunctions.Delete_Entity(oArc);

                    if (oAlignmentEntity != null)
                    {
                        break;
                    }
                }
            }

            return oAlignmentEntity;
        }

        /// <summary>
        /// Ermittlung des Schnittpunktes zwischen zwei AligmentEntities, Die AligmentEntities werden temporär 
        /// im geöffneten AutoCAD gezeichnet und dann wieder entfernt.
        /// </summary>
        /// <param name="Line1"></param>
        /// <param name="Line2"></param>
        /// <param name="intersecttyp"></param>
        /// <returns></returns>
        public static Point3d GetIntersectionPoint(AlignmentEntity Line1, AlignmentEntity Line2,
                                                            Intersect intersecttyp = Intersect.ExtendBoth)
        {
            // Intersects two lines or arcs by turning them into temporary entities. By default
            // both are extended, so two lines also cross beyond their ends. The first intersection
            // reported is returned; the origin comes back when there is none or when either entity
            // is neither line nor arc. Both temporary entities are deleted before returning.
            Point3d intersectionpoint = Point3d.Origin;

            Entity line1 = null;
            Entity line2 = null;


            line1 = GetLineEntity(Line1);
            line2 = GetLineEntity(Line2);

            if (line1 == null)
            {
                line1 = GetArcEntity(Line1);
            }
            if (line2 == null)
            {
                line2 = GetArcEntity(Line2);
            }

            if (line1 == null || line2 == null)
            {
                AutoCADFunctions.Delete_Entity(line1);
                AutoCADFunctions.Delete_Entity(line2);
                return intersectionpoint;
            }

            Point3dCollection intersections = new Point3dCollection();
            IntPtr pPtr1 = new IntPtr();
            // The GS markers passed are zero, and intersections collects every crossing found.
            line1.IntersectWith((Entity)line2, intersecttyp, intersections, pPtr1, new IntPtr());

            AutoCADFunctions.Delete_Entity(line1);
            AutoCADFunctions.Delete_Entity(line2);

            if (intersections.Count > 0)
            {
                intersectionpoint = intersections[0];
                if (intersections.Count > 1)
                {
                    intersectionpoint = intersections[0];
                }
            }

            return intersectionpoint;
        }

        /// <summary>
        /// Works like GetIntersectionPoint for one alignment line or arc and a given curve. Only
        /// the temporary entity is deleted; the passed curve is left as it is.
        /// </summary>
        public static Point3d GetIntersectionPointWithLine(AlignmentEntity Line1,
                                         Curve line,
                                                            Intersect intersecttyp = Intersect.ExtendBoth)
        {
            Point3d intersectionpoint = Point3d.Origin;

            Entity aLine1 = null;


            aLine1 = GetLineEntity(Line1);

            if (aLine1 == null)
            {
                aLine1 = GetArcEntity(Line1);
            }


            if (aLine1 == null || line == null)
            {
                AutoCADFunctions.Delete_Entity(aLine1);
                return intersectionpoint;
            }

            Point3dCollection intersections = new Point3dCollection();
            IntPtr pPtr1 = new IntPtr();
            aLine1.IntersectWith(line, intersecttyp, intersections, pPtr1, new IntPtr());

            AutoCADFunctions.Delete_Entity(aLine1);

            if (intersections.Count > 0)
            {
                intersectionpoint = intersections[0];
                if (intersections.Count > 1)
                {
                    intersectionpoint = intersections[0];
                }
            }

            return intersectionpoint;
        }
        /// <summary>
        /// Berechnung Intersectionpoint zwischen Alignmentline und Curve
        /// </summary>
        /// <param name="Line1"></param>
        /// <param name="line"></param>
        /// <param name="closestpoint"></param>
        /// <returns></returns>
        public static Point3d GetIntersectionPointWithCurve(AlignmentEntity Line1,
                                         Curve line, Point3d closestpoint)
        {
            // Intersects one alignment line or arc, extended on both sides, with a curve. When
            // there are several crossings, the one nearest closestpoint wins; for example,
            // crossings (0,0) and (10,0) with closestpoint (9,1) give (10,0).
            Point3d intersectionpoint = Point3d.Origin;

            Entity aLine1 = null;


            aLine1 = GetLineEntity(Line1);

            if (aLine1 == null)
            {
                aLine1 = GetArcEntity(Line1);
            }


            if (aLine1 == null || line == null)
            {
                AutoCADFunctions.Delete_Entity(aLine1);
                return intersectionpoint;
            }

            Point3dCollection intersections = new Point3dCollection();
            IntPtr pPtr1 = new IntPtr();
            aLine1.IntersectWith(line, Intersect.ExtendBoth, intersections, pPtr1, new IntPtr());

            AutoCADFunctions.Delete_Entity(aLine1);

            if (intersections.Count > 0)
            {
                intersectionpoint = intersections[0];
                if (intersections.Count > 1)
                {
                    double rSummeMin = MathFunctions.Distance2D(intersectionpoint, closestpoint);
                    for (int i = 1; i < intersections.Count; i++)
                    {
                        if (MathFunctions.Distance2D(intersections[i], closestpoint) < rSummeMin)
                        {
                            intersectionpoint = intersections[i];
                            rSummeMin = MathFunctions.Distance2D(intersectionpoint, closestpoint);
                        }
                    }
                }
            }

            return intersectionpoint;
        }

        /// <summary>
        /// Builds an Arc matching an alignment arc, flat at Z 0, or returns null for any other
        /// type. The radius is measured from centre to start. For a clockwise alignment arc the
        /// angles are swapped, because an AutoCAD Arc runs counter-clockwise from its start angle
        /// to its end angle. The callers in this class delete the result with
        /// AutoCADFunctions.Delete_Entity after use.
        /// </summary>
        public static Arc GetArcEntity(AlignmentEntity arc)
        {
            Arc arcLine = null;

            if (arc != null)
            {
                if (arc.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    Point3d ArcCenter = new Point3d(((AlignmentArc)arc).CenterPoint.X, ((AlignmentArc)arc).CenterPoint.Y, 0);
                    Point3d ArcStart = new Point3d(((AlignmentArc)arc).StartPoint.X, ((AlignmentArc)arc).StartPoint.Y, 0);
                    Point3d ArcEnd = new Point3d(((AlignmentArc)arc).EndPoint.X, ((AlignmentArc)arc).EndPoint.Y, 0);

                    double dStartAngle = MathFunctions.GetAngle(ArcCenter, ArcStart);
                    double dEndAngle = MathFunctions.GetAngle(ArcCenter, ArcEnd);

                    if (((AlignmentArc)arc).Clockwise)
                    {
                        double dWinkelhelp = dStartAngle;
                        dStartAngle = dEndAngle;
                        dEndAngle = dWinkelhelp;
                    }

                    double dRadius = MathFunctions.Distance2D(ArcCenter, ArcStart);
                    arcLine = AutoCADFunctions.CreateArc(ArcCenter, dRadius, dStartAngle, dEndAngle, "0", 0, "");

                }
            }
            return arcLine;
        }

        /// <summary>
        /// Builds a Line from an alignment line's start and end points at Z 0, or returns null for
        /// any other type. The callers in this class delete it after use.
        /// </summary>
        public static Line GetLineEntity(AlignmentEntity Line)
        {
            Autodesk.AutoCAD.DatabaseServices.Line line = null;

            if (Line != null)
            {
                if (Line.EntityType.Equals(AlignmentEntityType.Line))
                {
                    Point3d pLineStart = new Point3d(((AlignmentLine)Line).StartPoint.X, ((AlignmentLine)Line).StartPoint.Y, 0);
                    Point3d pLineEnd = new Point3d(((AlignmentLine)Line).EndPoint.X, ((AlignmentLine)Line).EndPoint.Y, 0);

                    line = AutoCADFunctions.CreateLine(pLineStart, pLineEnd, "0", 0, "", LineWeight.LineWeight005);
                }
            }
            return line;
        }

        /// <summary>
        /// Schnittpunkt zweier Alignments als 3D-Punkt
        /// </summary>
        /// <param name="oAlignment1"></param>
        /// <param name="oAlignment2"></param>
        /// <param name="oAligmentEntity1"></param>
        /// <param name="oAligmentEntity2"></param>
        /// <returns></returns>
        public static Point3d GetIntersectionPoint3D(Alignment oAlignment1, Alignment oAlignment2,
                                                     ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
        {
            // 3D form of the alignment-to-alignment intersection, with Z set to 0. The origin
            // means no intersection was found.
            Point2d pIntersection = GetIntersectionPoint(oAlignment1, oAlignment2, ref oAligmentEntity1, ref oAligmentEntity2);
            if (pIntersection.Equals(Point2d.Origin))
            {
                return Point3d.Origin;
            }
            return new Point3d(pIntersection.X, pIntersection.Y, 0);
        }

        /// <summary>
        /// Schnittpunkt zweier Alignments, liefert die beteiligten AligmentEntities zurück
        /// </summary>
        /// <param name="oAlignment1"></param>
        /// <param name="oAlignment2"></param>
        /// <param name="oAligmentEntity1"></param>
        /// <param name="oAligmentEntity2"></param>
        /// <returns></returns>
        public static Point2d GetIntersectionPoint(Alignment oAlignment1, Alignment oAlignment2,
                                                   ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
        {
            // Finds the first crossing between the lines and arcs of two alignments and reports
            // the two entities involved. Each pair is built as temporary entities and intersected
            // with both extended. A crossing counts if it lies within 0.01 of any end point of
            // either entity, or on both entities according to IsOnLine. Pairs run in the order of
            // both Entities collections, so the first accepted crossing is returned, not the
            // nearest; Point2d.Origin means none.
            AlignmentEntity entity1 = null;
            AlignmentEntity entity2 = null;
            Entity line1 = null;
            Entity line2 = null;
            Point3d start1 = Point3d.Origin;
            Point3d end1 = Point3d.Origin;
            Point3d start2 = Point3d.Origin;
            Point3d end2 = Point3d.Origin;

            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    AlignmentEntity item1 = oAlignment1.Entities[i];
                    if (!item1.EntityType.Equals(AlignmentEntityType.Line) &&
                        !item1.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        continue;
                    }

                    entity1 = oAlignment1.Entities[i];
                    line1 = GetLineEntity(item1);
                    if (line1 != null)
                    {
                        start1 = ((Line)line1).StartPoint;
                        end1 = ((Line)line1).EndPoint;
                    }
                    else
                    {
                        line1 = GetArcEntity(item1);
                        if (line1 != null)
                        {
                            start1 = ((Arc)line1).StartPoint;
                            end1 = ((Arc)line1).EndPoint;
                        }
                    }

                    for (int j = 0; j < oAlignment2.Entities.Count; j++)
                    {
                        AlignmentEntity item2 = oAlignment2.Entities[j];
                        if (!item2.EntityType.Equals(AlignmentEntityType.Line) &&
                            !item2.EntityType.Equals(AlignmentEntityType.Arc))
                        {
                            continue;
                        }

                        try
                        {
                            entity2 = oAlignment2.Entities[j];
                            line2 = GetLineEntity(item2);
                            if (line2 != null)
                            {
                                start2 = ((Line)line2).StartPoint;
                                end2 = ((Line)line2).EndPoint;
                            }
                            else
                            {
                                line2 = GetArcEntity(item2);
                                if (line2 != null)
                                {
                                    start2 = ((Arc)line2).StartPoint;
                                    end2 = ((Arc)line2).EndPoint;
                                }
                            }

                            // If either temporary entity is missing, the pair is skipped.
                            if (line1 == null || line2 == null)
                            {
                                AutoCADFunctions.Delete_Entity(line2);
                                continue;
                            }

                            Point3dCollection intersections = new Point3dCollection();
                            IntPtr pPtr1 = new IntPtr();
                            line1.IntersectWith(line2, Intersect.ExtendBoth, intersections, pPtr1, new IntPtr());

                            // The temporary copy of the second entity is deleted straight after the
                            // intersection test; the first is deleted once all pairs for it are
                            // tested.
                            AutoCADFunctions.Delete_Entity(line2);

                            if (intersections.Count <= 0)
                            {
                                continue;
                            }

                            for (int k = 0; k < intersections.Count; k++)
                            {
                                Point2d pIntersection = new Point2d(intersections[k].X, intersections[k].Y);
                                // && binds tighter than ||, so being near any end point is enough
                                // by itself; the pair of IsOnLine calls is the test for crossings
                                // inside both entities.
                                if (MathFunctions.Distance2D(intersections[k], start1) < 0.01 ||
                                    MathFunctions.Distance2D(intersections[k], end1) < 0.01 ||
                                    MathFunctions.Distance2D(intersections[k], start2) < 0.01 ||
                                    MathFunctions.Distance2D(intersections[k], end2) < 0.01 ||
                                    IsOnLine(pIntersection, entity1) && IsOnLine(pIntersection, entity2))
                                {
                                    oAligmentEntity1 = entity1;
                                    oAligmentEntity2 = entity2;
                                    // The first entity's temporary copy is deleted here before
                                    // returning, because the outer loop would otherwise delete it.
                                    AutoCADFunctions.Delete_Entity(line1);
                                    return pIntersection;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    AutoCADFunctions.Delete_Entity(line1);
                }
                catch
                {
                }
            }

            return Point2d.Origin;
        }

        /// <summary>
        /// Erster Schnittpunkt eines Alignments mit einer Linie
        /// </summary>
        /// <param name="oAlignment1"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        public static Point3d GetIntersectionWithLine(Alignment oAlignment1, Curve line)
        {
            // Returns the first crossing, in entity order, between the alignment's lines and arcs
            // and the curve. Only crossings that lie on both, without extension, count. Returns
            // the origin when there is none, and exceptions per entity are ignored.
            Point3d startPoint = Point3d.Origin;
            Point3d endPoint = Point3d.Origin;

            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    AlignmentEntity entity = oAlignment1.Entities[i];
                    if (!entity.EntityType.Equals(AlignmentEntityType.Line) &&
                        !entity.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        continue;
                    }

                    if (GetStartEndPoint(entity, ref startPoint, ref endPoint) == false)
                    {
                        return Point3d.Origin;
                    }

                    Point3d intersection = GetIntersectionPointWithLine(entity, line, Intersect.OnBothOperands);
                    if (!intersection.Equals(Point3d.Origin))
                    {
                        return intersection;
                    }
                }
                catch
                {
                }
            }

            return Point3d.Origin;
        }

        /// <summary>
        /// Erster Schnittpunkt eines Alignments mit einer Curve, bei mehreren der nächste zum closestpoint
        /// </summary>
        /// <param name="oAlignment1"></param>
        /// <param name="line"></param>
        /// <param name="closestpoint"></param>
        /// <returns></returns>
        public static Point3d GetIntersectionWithCurve(Alignment oAlignment1, Curve line, Point3d closestpoint)
        {
            // Works like GetIntersectionWithLine, but each entity is intersected with extension on
            // both sides, and for each entity the crossing nearest closestpoint is taken. The
            // first entity that gives any crossing decides the result.
            Point3d startPoint = Point3d.Origin;
            Point3d endPoint = Point3d.Origin;

            for (int i = 0; i < oAlignment1.Entities.Count; i++)
            {
                try
                {
                    AlignmentEntity entity = oAlignment1.Entities[i];
                    if (!entity.EntityType.Equals(AlignmentEntityType.Line) &&
                        !entity.EntityType.Equals(AlignmentEntityType.Arc))
                    {
                        continue;
                    }

                    if (GetStartEndPoint(entity, ref startPoint, ref endPoint) == false)
                    {
                        return Point3d.Origin;
                    }

                    Point3d intersection = GetIntersectionPointWithCurve(entity, line, closestpoint);
                    if (!intersection.Equals(Point3d.Origin))
                    {
                        return intersection;
                    }
                }
                catch
                {
                }
            }

            return Point3d.Origin;
        }

        /// <summary>
        /// A looser check than IsOnLineLine and IsOnLineArc, working on the alignment entity
        /// itself. A line accepts points whose distances to its ends add up to its length within
        /// 0.01. An arc accepts points within 0.1 of its radius whose angle lies in the sweep or
        /// within 0.1 radians of an end angle. Other types return false.
        /// </summary>
        public static bool IsOnLine(Point2d pIntersect, AlignmentEntity oLine)
        {
            if (oLine.EntityType.Equals(AlignmentEntityType.Line))
            {
                double dOffsetDelta =
                    MathFunctions.Distance2D(((AlignmentLine)oLine).StartPoint, ((AlignmentLine)oLine).EndPoint);
                double dOffsetA = MathFunctions.Distance2D(((AlignmentLine)oLine).StartPoint, pIntersect);
                double dOffsetE = MathFunctions.Distance2D(pIntersect, ((AlignmentLine)oLine).EndPoint);
                if (Math.Abs(dOffsetDelta - dOffsetA - dOffsetE) < 0.01)
                {
                    return true;
                }
            }

            if (oLine.EntityType.Equals(AlignmentEntityType.Arc))
            {
                double dAngleA = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).StartPoint);
                double dAngleE = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).EndPoint);

                double dRadiustotal = MathFunctions.Distance2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).EndPoint);
                if (((AlignmentArc)oLine).Clockwise)
                {
                    double dWinkelhelp = dAngleA;
                    dAngleA = dAngleE;
                    dAngleE = dWinkelhelp;
                }

                // The sweep is normalised as in IsOnLineArc: a clockwise arc is swapped, and 2π is
                // added when the sweep crosses zero.
                if (dAngleA > dAngleE)
                {
                    dAngleE += 2 * Math.PI;
                }
                double dWinkel = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, pIntersect);
                double dRadiusN = MathFunctions.Distance2D(((AlignmentArc)oLine).CenterPoint, pIntersect);

                if (Math.Abs(dRadiustotal - dRadiusN) > 0.1)
                {
                    return false;
                }
                if (Math.Abs(dAngleA - dWinkel) < 0.1) return true;
                if (Math.Abs(dAngleE - dWinkel) < 0.1) return true;
                if (Math.Abs(dAngleE - (dWinkel + 2 * Math.PI)) < 0.1) return true;
                if (dWinkel >= dAngleA && dWinkel <= dAngleE) return true;
                if (dWinkel + 2 * Math.PI >= dAngleA && dWinkel + 2 * Math.PI <= dAngleE) return true;
            }
            return false;
        }

        /// <summary>
        /// Ermittelt die nächstgelegene AligmentEntity (Line oder Arc) zum Punkt
        /// </summary>
        /// <param name="oAlignment"></param>
        /// <param name="oPoint"></param>
        /// <returns></returns>
        public static AlignmentEntity GetClosestLine(Alignment oAlignment, Point3d oPoint)
        {
            // Returns the line or arc nearest to oPoint, measured to its extended geometry, and
            // only if it is closer than 100 drawing units; otherwise null. Because extension is
            // used, an entity whose extension passes near the point can win even if the segment
            // itself is far away.
            AlignmentEntity oAlignmentEntity = null;
            double dDistance;
            double dDistanceMin = 1e32;
            for (int i = 0; i < oAlignment.Entities.Count; i++)
            {
                AlignmentEntity oAligmentEntityL = oAlignment.Entities[i];
                if (oAligmentEntityL.EntityType.Equals(AlignmentEntityType.Line))
                {
                    Line oLine = GetLineEntity(oAligmentEntityL);
                    dDistance = MathFunctions.Distance2D(oLine.GetClosestPointTo(oPoint, true), oPoint);
                    if (dDistance < dDistanceMin && dDistance < 100)
                    {
                        oAlignmentEntity = oAligmentEntityL;
                        dDistanceMin = dDistance;
                    }
                    AutoCADFunctions.Delete_Entity(oLine);
                }

                if (oAligmentEntityL.EntityType.Equals(AlignmentEntityType.Arc))
                {
                    Arc oArc = GetArcEntity(oAligmentEntityL);
                    dDistance = MathFunctions.Distance2D(oArc.GetClosestPointTo(oPoint, true), oPoint);
                    //wenn zu weit weg vom Lageplan nicht berechnen
                    if (dDistance < dDistanceMin && dDistance < 100)
                    {
                        oAlignmentEntity = oAligmentEntityL;
                        dDistanceMin = dDistance;
                    }

                    AutoCADFunctions.Delete_Entity(oArc);
                }
            }
            return oAlignmentEntity;
        }

        /// <summary>
        /// Starting- und Endknoten wird ermittelt für Arc oder Line
        /// </summary>
        /// <param name="oAligmentEntity"></param>
        /// <param name="StartPoint"></param>
        /// <param name="EndPoint"></param>
        /// <returns></returns>
        public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point2d StartPoint, ref Point2d EndPoint)
        {
            // Reads the start and end of a line or arc. Returns false for other types and leaves
            // both outputs unchanged.
            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                StartPoint = ((AlignmentLine)oAligmentEntity).StartPoint;
                EndPoint = ((AlignmentLine)oAligmentEntity).EndPoint;
                return true;
            }
            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                StartPoint = ((AlignmentArc)oAligmentEntity).StartPoint;
                EndPoint = ((AlignmentArc)oAligmentEntity).EndPoint;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Point3d form with Z set to 0. Both outputs stay unchanged when the 2D call fails.
        /// </summary>
        public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point3d StartPoint, ref Point3d EndPoint)
        {
            Point2d StartP = Point2d.Origin;
            Point2d EndP = Point2d.Origin;
            if (GetStartEndPoint(oAligmentEntity, ref StartP, ref EndP) == false)
            {
                return false;
            }

            EndPoint = new Point3d(EndP.X, EndP.Y, 0);
            StartPoint = new Point3d(StartP.X, StartP.Y, 0);
            return true;
        }

        /// <summary>
        /// Richtung der AligmentEntity im Schnittpunkt, die zum Zielpunkt zeigt
        /// </summary>
        /// <param name="alignmentEntity"></param>
        /// <param name="intersection"></param>
        /// <param name="targetpoint"></param>
        /// <returns></returns>
        public static double GetDirectionFromPoint(AlignmentEntity alignmentEntity, Point2d intersection, Point3d targetpoint)
        {
            // Of the two directions along the entity at intersection, chooses the one pointing
            // towards targetpoint. A line offers its own direction and the reverse; an arc offers
            // its two tangent directions, the radius angle ±π/2. A probe 50 units out along each
            // direction is compared with targetpoint. Example: line (0,0)–(10,0), intersection
            // (5,0) and target (20,3): probe (55,0) is 35.1 away and probe (−45,0) is 65.1 away,
            // so 0 is returned. Other types give 0.
            double dDirection1 = 0.0;
            double dDirection2 = 0.0;
            switch (alignmentEntity.EntityType)
            {
                case AlignmentEntityType.Line:
                    dDirection1 = MathFunctions.GetAngle2D(((AlignmentLine)alignmentEntity).StartPoint, ((AlignmentLine)alignmentEntity).EndPoint);
                    dDirection2 = MathFunctions.GetAngle2D(((AlignmentLine)alignmentEntity).EndPoint, ((AlignmentLine)alignmentEntity).StartPoint);
                    break;
                case AlignmentEntityType.Arc:
                    dDirection1 = MathFunctions.GetAngle2D(((AlignmentArc)alignmentEntity).CenterPoint, intersection) + Math.PI / 2;
                    dDirection2 = MathFunctions.GetAngle2D(((AlignmentArc)alignmentEntity).CenterPoint, intersection) - Math.PI / 2;
                    break;
            }

            Point3d rPoint1 = new Point3d(intersection.X + Math.Cos(dDirection1) * 50, intersection.Y + Math.Sin(dDirection1) * 50, 0);
            Point3d rPoint2 = new Point3d(intersection.X + Math.Cos(dDirection2) * 50, intersection.Y + Math.Sin(dDirection2) * 50, 0);
            if (MathFunctions.Distance2D(rPoint1, targetpoint) < MathFunctions.Distance2D(rPoint2, targetpoint))
            {
                return dDirection1;
            }
            return dDirection2;
        }

        /// <summary>
        /// Importiert eine Assembly aus der Zeichnung sPath + sName + ".DWG" und setzt sie an den Punkt
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="sPath"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool InsertAssemblyDwg(string sName, string sPath, Point3d point)
        {
            // sPath is joined directly to the name, so it must end in a separator; PathDE returns
            // a path of that form. A missing file returns false.
            string sDWG = sPath + sName + ".DWG";
            if (!File.Exists(sDWG))
            {
                return false;
            }

            // An existing assembly of that name counts as success, and nothing is inserted or
            // moved.
            bool bok = false;
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                        tm.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (oAssembly.Name.Equals(sName))
                    {
                        bok = true;
                        break;
                    }
                }
                tm.Commit();
            }

            if (bok == false)
            {
                double dScal = 1.0;
                using (Database databaseDwg = new Database(false, true))
                {
                    try
                    {
                        databaseDwg.ReadDwgFile(sDWG, FileShare.Read, true, "");

                        Matrix3d mat = Matrix3d.Identity;
                        mat = mat * Matrix3d.Scaling(dScal, Point3d.Origin);
                        // The whole drawing is inserted. Afterwards the assembly of that name is
                        // looked up again and moved to point.
                        Application.DocumentManager.MdiActiveDocument.Database.Insert(mat, databaseDwg, true);

                        using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                        {
                            foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                            {
                                Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                                    tm.GetObject(id, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;
                                if (oAssembly.Name.Equals(sName))
                                {
                                    oAssembly.Location = point;
                                    break;
                                }
                            }
                            tm.Commit();
                        }
                    }
                    catch
                    {
                        // Any failure while reading, inserting or placing returns false. The side
                        // database is still disposed by its using block.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for an exact, case-sensitive name match among the active document's assemblies.
        /// The assemblies are opened for write but only read.
        /// </summary>
        public static bool IsExistAssembly(string name)
        {
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                        tm.GetObject(id, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (oAssembly.Name.Equals(name))
                    {
                        tm.Commit();
                        return true;
                    }
                }
                tm.Commit();
            }
            return false;
        }

        /// <summary>
        /// Erases the first assembly with exactly this name. If no assembly matches, nothing
        /// changes.
        /// </summary>
        public static void DeleteAssembly(string name)
        {
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                        tm.GetObject(id, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (oAssembly.Name.Equals(name))
                    {
                        oAssembly.Erase();
                        break;
                    }
                }
                tm.Commit();
            }
        }

        /// <summary>
        /// Distinct assembly names, in collection order.
        /// </summary>
        public static List<string> GetAssemblies()
        {
            List<string> listAssemblies = new List<string>();
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly oAssembly =
                        tm.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (listAssemblies.IndexOf(oAssembly.Name) < 0)
                    {
                        listAssemblies.Add(oAssembly.Name);
                    }
                }
                tm.Commit();
            }
            return listAssemblies;
        }

        /// <summary>
        /// Pfad des deutschen Unterordners neben der Programmdatei
        /// </summary>
        /// <returns></returns>
        public static string PathDE()
        {
            // Returns the folder of the running add-in assembly with a "de" subfolder and a
            // trailing separator. For example, a DLL in folder X gives X, a separator, de, and a
            // separator.
            FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return fileInfo.DirectoryName + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Erases every alignment whose name is in the list, inside a document lock and a single
        /// transaction. The loop runs from the last id to the first, and GetAlignmentIds is called
        /// again in every pass.
        /// </summary>
        public static void DeleteAllAlignments(List<string> listdeletealignments)
        {
            CivilDocument civilDocument = CivilApplication.ActiveDocument;
            Document document = Application.DocumentManager.MdiActiveDocument;
            if (civilDocument == null)
            {
                return;
            }

            using (document.LockDocument())
            {
                using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    for (int i = civilDocument.GetAlignmentIds().Count - 1; i >= 0; i--)
                    {
                        Alignment alignment = tm.GetObject(civilDocument.GetAlignmentIds()[i], OpenMode.ForWrite) as Alignment;
                        if (listdeletealignments.Contains(alignment.Name))
                        {
                            alignment.Erase();
                            civilDocument.GetAlignmentIds().RemoveAt(i);
                        }
                    }
                    tm.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the first alignment with exactly this name. ObjectId.Null comes back when none
        /// matches or when there is no Civil document.
        /// </summary>
        public static ObjectId GetAlignmentId(string alignmentname)
        {
            CivilDocument civilDocument = CivilApplication.ActiveDocument;
            Document document = Application.DocumentManager.MdiActiveDocument;
            ObjectId alignmentId = ObjectId.Null;
            if (civilDocument == null)
            {
                return alignmentId;
            }

            using (document.LockDocument())
            {
                using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < civilDocument.GetAlignmentIds().Count; i++)
                    {
                        Alignment alignment = tm.GetObject(civilDocument.GetAlignmentIds()[i], OpenMode.ForRead) as Alignment;
                        if (alignmentname.Equals(alignment.Name))
                        {
                            alignmentId = alignment.ObjectId;
                            break;
                        }
                    }
                    tm.Commit();
                }
            }
            return alignmentId;
        }

        /// <summary>
        /// A null or empty list returns at once.
        /// </summary>
        public static void DeleteAllBaselines(Corridor corridor, List<string> listdeletebaselines)
        {
            if (listdeletebaselines == null || listdeletebaselines.Count <= 0)
            {
                return;
            }

            Document document = Application.DocumentManager.MdiActiveDocument;
            if (CivilApplication.ActiveDocument == null)
            {
                return;
            }

            using (document.LockDocument())
            {
                using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    // Walking backwards keeps the indices still to be visited valid after
                    // RemoveAt. With A, B, C where A and C are listed: C goes at index 2, B stays
                    // at 1, and A goes at 0. The corridor is changed directly; this transaction
                    // does not open it.
                    for (int i = corridor.Baselines.Count - 1; i >= 0; i--)
                    {
                        if (listdeletebaselines.Contains(corridor.Baselines[i].Name))
                        {
                            corridor.Baselines.RemoveAt(i);
                        }
                    }
                    tm.Commit();
                }
            }
        }

        /// <summary>
        /// A null id returns at once. Failures while opening or erasing are ignored, and the
        /// transaction is still committed.
        /// </summary>
        public static void DeleteProfile(ObjectId profileId)
        {
            if (profileId.IsNull)
            {
                return;
            }

            Document document = Application.DocumentManager.MdiActiveDocument;
            if (CivilApplication.ActiveDocument == null)
            {
                return;
            }

            using (document.LockDocument())
            {
                using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        (tm.GetObject(profileId, OpenMode.ForWrite) as Profile).Erase();
                    }
                    catch
                    {
                    }
                    tm.Commit();
                }
            }
        }

        /// <summary>
        /// Sucht den Korridor, dessen Baseline-Region der Achse den Punkt enthält
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="point3D"></param>
        /// <param name="corridor"></param>
        /// <returns></returns>
        public static string GetCorridor(Alignment alignment, Point3d point3D, ref Corridor corridor)
        {
            // Finds the corridor with a baseline on the alignment of the same name whose region
            // contains the station nearest to point3D, bounds included. Returns that corridor's
            // name and sets corridor; otherwise returns empty and leaves corridor as passed.
            // corridor should be null on entry, because the loops stop as soon as it is not null.
            string sReturn = string.Empty;
            double station = 0.0;
            Point3d rPoint = Point3d.Origin;
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor oCorridor = tm.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                    foreach (Baseline baseline in oCorridor.Baselines)
                    {
                        try
                        {
                            Alignment oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            // The station is computed on each baseline's own alignment before the
                            // name check. Failures are caught and move on to the next baseline.
                            GetNearestPointOnAligment(oAlignmentE, point3D, ref station, ref rPoint);
                            if (oAlignmentE != null && oAlignmentE.Name.Equals(alignment.Name))
                            {
                                foreach (BaselineRegion oBaselineRegion in baseline.BaselineRegions)
                                {
                                    if (oBaselineRegion == null)
                                    {
                                        continue;
                                    }
                                    if (oBaselineRegion.StartStation <= station && oBaselineRegion.EndStation >= station)
                                    {
                                        sReturn = oCorridor.Name;
                                        corridor = oCorridor;
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        if (corridor != null)
                        {
                            break;
                        }
                    }

                    if (corridor != null)
                    {
                        break;
                    }
                }
                tm.Commit();
            }
            return sReturn;
        }

        /// <summary>
        /// Teilt die Baseline-Region der Achse zwischen stationA und stationE in zwei Regionen
        /// </summary>
        /// <param name="corridor"></param>
        /// <param name="alignment"></param>
        /// <param name="stationA"></param>
        /// <param name="stationE"></param>
        public static void SplitCorridor(Corridor corridor, Alignment alignment, double stationA, double stationE)
        {
            // Cuts a gap from stationA to stationE out of the first region, on a baseline of the
            // same-named alignment, that covers both stations. The region is shortened to end at
            // stationA. A new region with the same assembly runs from stationE to the old end; it
            // is named by GetNextElement and gets the old region's targets through CopyTargets.
            // Example: region 0–500 with stationA 200 and stationE 260 gives 0–200 and 260–500.
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor oCorridor = tm.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                    foreach (Baseline baseline in oCorridor.Baselines)
                    {
                        try
                        {
                            Alignment oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            if (oAlignmentE != null && oAlignmentE.Name.Equals(alignment.Name))
                            {
                                foreach (BaselineRegion oBaselineRegion in baseline.BaselineRegions)
                                {
                                    if (oBaselineRegion == null)
                                    {
                                        continue;
                                    }
                                    // Only a region that spans the whole gap is split.
                                    if (oBaselineRegion.StartStation > stationA || oBaselineRegion.EndStation < stationE)
                                    {
                                        continue;
                                    }

                                    double dEndStation = oBaselineRegion.EndStation;
                                    oBaselineRegion.EndStation = stationA;
                                    // GetNextElement runs its own transaction, nested inside this
                                    // one.
                                    string sName = GetNextElement(oBaselineRegion.Name);
                                    ObjectId assemblyId = oBaselineRegion.AssemblyId;
                                    BaselineRegion oNewRegion = baseline.BaselineRegions.Add(sName, assemblyId, stationE, dEndStation);
                                    CopyTargets(oBaselineRegion, oNewRegion);
                                    // Commits and returns after the first split, so at most one
                                    // region changes per call.
                                    tm.Commit();
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                tm.Commit();
            }
        }

        /// <summary>
        /// Kürzt die Baseline-Region der Achse abhängig von Seite und Öffnungswinkel
        /// </summary>
        /// <param name="corridor"></param>
        /// <param name="alignment"></param>
        /// <param name="stationA"></param>
        /// <param name="stationE"></param>
        /// <param name="b_1_4"></param>
        /// <param name="openangle"></param>
        public static void ChangeCorridor(Corridor corridor, Alignment alignment, double stationA, double stationE, bool b_1_4, double openangle)
        {
            // Instead of splitting, trims the first region covering stationA to stationE on one
            // side only. The end moves to stationA when b_1_4 is set and openangle is below π, or
            // when it is not set and openangle is above π; otherwise the start moves to stationE.
            // Example: region 0–500, gap 200–260, b_1_4 set and openangle 1.2 give 0–200. An
            // openangle of exactly π moves the start.
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor oCorridor = tm.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                    foreach (Baseline baseline in oCorridor.Baselines)
                    {
                        try
                        {
                            Alignment oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            if (oAlignmentE != null && oAlignmentE.Name.Equals(alignment.Name))
                            {
                                foreach (BaselineRegion oBaselineRegion in baseline.BaselineRegions)
                                {
                                    if (oBaselineRegion == null)
                                    {
                                        continue;
                                    }
                                    if (oBaselineRegion.StartStation > stationA || oBaselineRegion.EndStation < stationE)
                                    {
                                        continue;
                                    }

                                    if ((b_1_4 && openangle < Math.PI) || (!b_1_4 && openangle > Math.PI))
                                    {
                                        oBaselineRegion.EndStation = stationA;
                                    }
                                    else
                                    {
                                        oBaselineRegion.StartStation = stationE;
                                    }
                                    tm.Commit();
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                tm.Commit();
            }
        }

        /// <summary>
        /// Überträgt die Targets einer Baseline-Region auf gleichartige Targets einer anderen Region
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="copybaseline"></param>
        public static void CopyTargets(BaselineRegion baseline, BaselineRegion copybaseline)
        {
            // Appends the target ids of baseline to each target of copybaseline that has the same
            // logical name, subassembly name, assembly group and display name. The changed
            // collection is written back once at the end with SetTargets.
            SubassemblyTargetInfoCollection targets = baseline.GetTargets();
            SubassemblyTargetInfoCollection copyTargets = copybaseline.GetTargets();
            foreach (SubassemblyTargetInfo target in targets)
            {
                if (target != null)
                {
                    foreach (SubassemblyTargetInfo copyTarget in copyTargets)
                    {
                        if (copyTarget != null)
                        {
                            ObjectIdCollection lines = copyTarget.TargetIds;
                            if (target.LogicalName.Equals(copyTarget.LogicalName) &&
                                target.SubassemblyName.Equals(copyTarget.SubassemblyName) &&
                                target.AssemblyGroupName.Equals(copyTarget.AssemblyGroupName) &&
                                target.DisplayName.Equals(copyTarget.DisplayName))
                            {
                                foreach (ObjectId sid in target.TargetIds)
                                {
                                    lines.Add(sid);
                                    copyTarget.TargetIds = lines;
                                }
                            }
                        }
                    }
                }
            }
            copybaseline.SetTargets(copyTargets);
        }

        /// <summary>
        /// Schließt die Lücke zwischen stationA und stationE durch Verschieben der angrenzenden Baseline-Region
        /// </summary>
        /// <param name="corridorname"></param>
        /// <param name="salignment"></param>
        /// <param name="stationA"></param>
        /// <param name="stationE"></param>
        public static void MoveCorridor(string corridorname, string salignment, double stationA, double stationE)
        {
            // Closes a gap from stationA to stationE on one baseline by stretching one
            // neighbouring region. Regions are walked in order. A region starting at stationE
            // (within 0.01) is pulled back to the previous region's end, or to the baseline start
            // if it is the first; otherwise a region ending at stationA (within 0.01) is pushed to
            // the next region's start, or to the baseline end if it is the last. Example: regions
            // 0–200 and 260–500 with gap 200–260: the first ends at 200 and becomes 0–260. The
            // corridor is rebuilt, and the call ends after the first change.
            BaselineRegion oPreviousRegion = null;
            using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor oCorridor = tm.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                    if (!oCorridor.Name.Equals(corridorname))
                    {
                        continue;
                    }

                    foreach (Baseline baseline in oCorridor.Baselines)
                    {
                        // The previous region is tracked within one baseline only.
                        oPreviousRegion = null;
                        try
                        {
                            Alignment oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                            if (oAlignmentE != null && oAlignmentE.Name.Equals(salignment))
                            {
                                IEnumerator regions = baseline.BaselineRegions.GetEnumerator();
                                while (regions.MoveNext())
                                {
                                    BaselineRegion oBaselineRegion = (BaselineRegion)regions.Current;
                                    if (oBaselineRegion == null)
                                    {
                                        continue;
                                    }

                                    if (Math.Abs(oBaselineRegion.StartStation - stationE) <= 0.01)
                                    {
                                        if (oPreviousRegion == null)
                                        {
                                            oBaselineRegion.StartStation = baseline.StartStation;
                                        }
                                        else
                                        {
                                            oBaselineRegion.StartStation = oPreviousRegion.EndStation;
                                        }
                                        oCorridor.Rebuild();
                                        tm.Commit();
                                        return;
                                    }

                                    if (Math.Abs(oBaselineRegion.EndStation - stationA) <= 0.01)
                                    {
                                        // MoveNext advances the same enumerator the loop uses. The
                                        // method returns right after, so the region taken here is
                                        // not visited again.
                                        if (regions.MoveNext())
                                        {
                                            BaselineRegion oNextRegion = (BaselineRegion)regions.Current;
                                            if (oNextRegion != null)
                                            {
                                                oBaselineRegion.EndStation = oNextRegion.StartStation;
                                            }
                                        }
                                        else
                                        {
                                            oBaselineRegion.EndStation = baseline.EndStation;
                                        }
                                        oCorridor.Rebuild();
                                        tm.Commit();
                                        return;
                                    }

                                    oPreviousRegion = oBaselineRegion;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                tm.Commit();
            }
        }

        /// <summary>
        /// Vereinigt die Baseline-Regionen der Achse über die Lücke zwischen stationA und stationE
        /// </summary>
        /// <param name="corridorname"></param>
        /// <param name="alignmentId"></param>
        /// <param name="stationA"></param>
        /// <param name="stationE"></param>
        /// <returns></returns>
        public static Corridor UniteCorridor(string corridorname, ObjectId alignmentId, double stationA, double stationE)
        {
            // Merges the regions on both sides of the gap from stationA to stationE, on the named
            // corridor's baselines for the alignment. Returns the corridor of that name whether or
            // not anything changed. Returns null when the name is empty or no corridor has it.
            if (corridorname == null || corridorname.Equals(string.Empty))
            {
                return null;
            }

            bool bok = false;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (Transaction tm = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    Alignment alignment = tm.GetObject(alignmentId, OpenMode.ForWrite) as Alignment;
                    foreach (ObjectId corridorid in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Corridor oCorridor = tm.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                        if (!oCorridor.Name.Equals(corridorname))
                        {
                            continue;
                        }

                        foreach (Baseline baseline in oCorridor.Baselines)
                        {
                            try
                            {
                                Alignment oAlignmentE = tm.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
                                if (oAlignmentE != null && oAlignmentE.Name.Equals(alignment.Name))
                                {
                                    BaselineRegionCollection regions = baseline.BaselineRegions;
                                    for (int i = 0; i < regions.Count; i++)
                                    {
                                        BaselineRegion oBaselineRegion = regions[i];
                                        if (oBaselineRegion == null)
                                        {
                                            continue;
                                        }

                                        // When the first region starts at or after stationE, its
                                        // start is pulled back to stationA, but not before the
                                        // baseline start.
                                        if (i == 0)
                                        {
                                            if (oBaselineRegion.StartStation >= stationE)
                                            {
                                                try
                                                {
                                                    oBaselineRegion.StartStation = Math.Max(stationA, baseline.StartStation);
                                                    bok = true;
                                                }
                                                catch
                                                {
                                                }
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // The grouping is ((start at or after stationE, or
                                            // within 0.1 of it) and previous end at or before
                                            // stationA) or (previous end within 0.01 of stationA);
                                            // the last part alone is enough.
                                            if ((oBaselineRegion.StartStation >= stationE || Math.Abs(oBaselineRegion.StartStation - stationE) < 0.1)
                                                && regions[i - 1].EndStation <= stationA
                                                || Math.Abs(regions[i - 1].EndStation - stationA) < 0.01)
                                            {
                                                try
                                                {
                                                    // Merge: the earlier region is removed, so index i−1
                                                    // now holds the later region. That region is
                                                    // stretched from the earlier start to the later end,
                                                    // clamped to the baseline. Example: 0–200 and
                                                    // 260–500 with gap 200–260 become one region 0–500,
                                                    // which keeps the later region's assembly.
                                                    double dStartStation = regions[i - 1].StartStation;
                                                    double dEndStation = regions[i].EndStation;
                                                    baseline.BaselineRegions.Remove(regions[i - 1]);
                                                    baseline.BaselineRegions[i - 1].StartStation = Math.Max(dStartStation, baseline.StartStation);
                                                    baseline.BaselineRegions[i - 1].EndStation = Math.Min(dEndStation, baseline.EndStation);
                                                    bok = true;
                                                }
                                                catch
                                                {
                                                }
                                                break;
                                            }

                                            // Gap after the last region: its end is pushed to
                                            // stationE, but not past the baseline end. This test
                                            // sits in the i > 0 branch, so a baseline with a
                                            // single region is never extended this way.
                                            if (i == regions.Count - 1 && !bok && oBaselineRegion.EndStation <= stationA)
                                            {
                                                try
                                                {
                                                    oBaselineRegion.EndStation = Math.Min(stationE, baseline.EndStation);
                                                }
                                                catch
                                                {
                                                }
                                                bok = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                continue;
                            }

                            // Rebuilds and stops at the first baseline that changed. The corridor
                            // is returned after the commit even when bok stayed false.
                            if (bok)
                            {
                                oCorridor.Rebuild();
                                break;
                            }
                        }
                        tm.Commit();
                        return oCorridor;
                    }
                    tm.Commit();
                }
            }
            return null;
        }

        /// <summary>
        /// Length of a line or arc; 0 for any other entity type.
        /// </summary>
        public static double GetEntityLegth(AlignmentEntity alignmententity)
        {
            double dLength = 0.0;
            switch (alignmententity.EntityType)
            {
                case AlignmentEntityType.Line:
                    dLength = ((AlignmentLine)alignmententity).Length;
                    break;
                case AlignmentEntityType.Arc:
                    dLength = ((AlignmentArc)alignmententity).Length;
                    break;
            }
            return dLength;
        }

        /// <summary>
        /// Starting- und Endknoten wird ermittelt für Arc oder Line für Arc wird die Tangente in Schnittpunkt
        /// ermittelt und eindeutig bestimmbar.
        /// </summary>
        /// <param name="oAligmentEntity"></param>
        /// <param name="intersection"></param>
        /// <param name="StartPoint"></param>
        /// <param name="EndPoint"></param>
        /// <returns></returns>
        public static bool GetStartEndLine(AlignmentEntity oAligmentEntity, Point2d intersection, ref Point2d StartPoint, ref Point2d EndPoint)
        {
            // For a line, returns its own end points. For an arc, the ends are projected onto the
            // tangent at intersection, a line of ±1e6 perpendicular to the radius, which gives a
            // straight segment oriented like the arc at that point. Example: centre (0,0),
            // intersection (10,0) and ends (8,−6) and (8,6): the tangent is x = 10, so the ends
            // become (10,−6) and (10,6).
            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Line))
            {
                StartPoint = ((AlignmentLine)oAligmentEntity).StartPoint;
                EndPoint = ((AlignmentLine)oAligmentEntity).EndPoint;
                return true;
            }

            if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
            {
                Point2d pStartPoint2D = ((AlignmentArc)oAligmentEntity).StartPoint;
                Point2d pEndPoint2D = ((AlignmentArc)oAligmentEntity).EndPoint;
                double dPerpendicularangle = MathFunctions.GetAngle2D(((AlignmentArc)oAligmentEntity).CenterPoint,
                                                                      intersection) + Math.PI / 2;

                Line2d oLine2D = new Line2d
                    (new Point2d
                        (intersection.X + Math.Cos(dPerpendicularangle) * 1e6, intersection.Y + Math.Sin(dPerpendicularangle) * 1e6),
                     new Point2d
                         (intersection.X + Math.Cos(dPerpendicularangle + Math.PI) * 1e6, intersection.Y + Math.Sin(dPerpendicularangle + Math.PI) * 1e6));

                StartPoint = oLine2D.GetClosestPointTo(pStartPoint2D).Point;
                EndPoint = oLine2D.GetClosestPointTo(pEndPoint2D).Point;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Abruf einer Koordinaten einer eingegebenen Station einer Baseline
        /// </summary>
        /// <param name="baseline"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static Point3d GetStationPoint3d(Baseline baseline, double station)
        {
            // Converts the station, with offset 0 and elevation 0, to world coordinates on the
            // baseline. Returns the origin on failure.
            Point3d pPoint = Point3d.Origin;
            try
            {

                pPoint = baseline.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));

            }
            catch
            {

            }
            return pPoint;
        }

        /// <summary>
        /// Abruf einer Koordinaten einer eingegebenen Station einer Liste von Baselines
        /// </summary>
        /// <param name="list"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static Point3d GetStationPoint3d(List<Baseline> list, double station)
        {
            // Asks each baseline in order and returns the first result that is not the origin, so
            // a station outside one baseline falls through to the next.
            if (list == null || list.Count <= 0)
            {
                return Point3d.Origin;
            }

            foreach (Baseline item in list)
            {                
                try
                {
                    Point3d pPoint = item.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));
                    if (pPoint.Equals(Point3d.Origin) == false)
                    {
                        return pPoint;
                    }
                }
                catch
                {
                    //ignore
                }
            }
            return Point3d.Origin;
        }

        /// <summary>
        /// Adds oProfile to the first elevation target that matches all filters: its group contains
        /// sDirection or sDirection2, its subassembly name contains sZielCode (or sZielCode is
        /// empty), and its display name contains sDisplay or sDisplayEnglish. All comparisons are
        /// in upper case. Only that first target is changed.
        /// </summary>
        public static void AddTargetsProfile(BaselineRegion oBaselineRegion, string sDirection, string sDirection2,
                                             Profile oProfile, string sZielCode,string sDisplay,string sDisplayEnglish = "")
        {
            if (oBaselineRegion == null)
            {
                return;
            }
            SubassemblyTargetInfoCollection withNewTarget = oBaselineRegion.GetTargets();

            foreach (SubassemblyTargetInfo subassemblyTarget in withNewTarget)
            {
                if (subassemblyTarget != null)
                {
                    if (subassemblyTarget.TargetType.Equals(SubassemblyLogicalNameType.Elevation))
                    {
                        if (subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection.ToUpper()) >= 0 ||
                            subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection2.ToUpper()) >= 0)
                        {
                            if (subassemblyTarget.SubassemblyName.ToUpper().IndexOf(sZielCode.ToUpper()) >= 0 ||
                                sZielCode.Equals(string.Empty))
                            {
                                if (subassemblyTarget.DisplayName.ToUpper().IndexOf(sDisplay.ToUpper()) >=0 ||
                                    subassemblyTarget.DisplayName.ToUpper().IndexOf(sDisplayEnglish.ToUpper()) >= 0)
                                {
                                    ObjectIdCollection lines = subassemblyTarget.TargetIds;
                                    lines.Add(oProfile.ObjectId);
                                    subassemblyTarget.TargetIds = lines;
                                    // With two or more target ids the subassembly has to choose
                                    // among them, so NearestTarget is set.
                                    if (subassemblyTarget.TargetIds.Count > 1)
                                    {
                                        subassemblyTarget.TargetToOption =
                                            SubassemblyTargetToOption.NearestTarget;
                                    }
                                    oBaselineRegion.SetTargets(withNewTarget);
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like AddTargetsProfile, but for offset targets and an alignment. Besides
        /// sZielCode, the two fixed subassembly name fragments in schein and sscheinE are also
        /// accepted. The display name must contain "WIDTH" or "BREITE", and only the first matching
        /// target receives the alignment.
        /// </summary>
        public static void AddTargets(BaselineRegion oBaselineRegion, string sDirection, string sDirection2,
                                      Alignment oAlignment, string sZielCode,string sDisplay = "",string sDisplayEnglish = "")
        {
            if (oBaselineRegion == null)
            {
                return;
            }
            string schein = "FahrspurÜberhöhungAußen";
            string sscheinE = "LaneSuperelevationAOR";
            SubassemblyTargetInfoCollection withNewTarget = oBaselineRegion.GetTargets();
            foreach (SubassemblyTargetInfo subassemblyTarget in withNewTarget)
            {
                if (subassemblyTarget != null)
                {
                    if (subassemblyTarget.TargetType.Equals(SubassemblyLogicalNameType.Offset))
                    {
                        if (subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection.ToUpper()) >= 0 ||
                            subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection2.ToUpper()) >= 0)
                        {
                            if (sZielCode.Equals(string.Empty) || subassemblyTarget.SubassemblyName.ToUpper().IndexOf(sZielCode.ToUpper()) >= 0 ||
                                subassemblyTarget.SubassemblyName.ToUpper().IndexOf(schein.ToUpper()) >= 0 ||
                                subassemblyTarget.SubassemblyName.ToUpper().IndexOf(sscheinE.ToUpper()) >= 0)

                            {
                                if (subassemblyTarget.DisplayName.ToUpper().IndexOf("WIDTH") >= 0 ||
                                    subassemblyTarget.DisplayName.ToUpper().IndexOf("BREITE") >= 0)
                                {
                                    ObjectIdCollection lines = subassemblyTarget.TargetIds;
                                    lines.Add(oAlignment.ObjectId);
                                    subassemblyTarget.TargetIds = lines;
                                    if (subassemblyTarget.TargetIds.Count > 1)
                                    {
                                        subassemblyTarget.TargetToOption =
                                            SubassemblyTargetToOption.NearestTarget;
                                    }
                                    oBaselineRegion.SetTargets(withNewTarget);
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the surface id to every surface target whose group contains sDirection or
        /// sDirectionE. The group name is upper-cased but the direction strings are not, so they
        /// must be passed in upper case. Unlike the other Add methods there is no break here, and
        /// SetTargets runs once for each match.
        /// </summary>
        public static void AddTargetsDGM(BaselineRegion oBaselineRegion, string sDirection,
                                         string sDirectionE, ObjectId id)
        {
            if (oBaselineRegion == null || id == ObjectId.Null)
            {
                return;
            }
            SubassemblyTargetInfoCollection withNewTarget = oBaselineRegion.GetTargets();
            foreach (SubassemblyTargetInfo subassemblyTarget in withNewTarget)
            {
                if (subassemblyTarget != null)
                {
                    if (subassemblyTarget.TargetType.Equals(SubassemblyLogicalNameType.Surface))
                    {
                        if (subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 ||
                            subassemblyTarget.AssemblyGroupName.ToUpper().IndexOf(sDirectionE) >= 0)
                        {
                            ObjectIdCollection lines = subassemblyTarget.TargetIds;
                            lines.Add(id);
                            subassemblyTarget.TargetIds = lines;
                            if (subassemblyTarget.TargetIds.Count > 1)
                            {
                                subassemblyTarget.TargetToOption =
                                    SubassemblyTargetToOption.NearestTarget;
                            }
                            oBaselineRegion.SetTargets(withNewTarget);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ymax grows by 10 and the assembly point sits 10 above the new value; for example, ymax 0
        /// becomes 10 and the point is (xmax, 20). ymax changes even when the assembly already
        /// exists. A failed import shows a message box and returns false.
        /// </summary>
        public static bool InsertAssembly(ref double xmax, ref double ymax, string assembly, string PathAssemblies)
        {
            ymax = ymax + 10;
            Point3d pPoint3D = new Point3d(xmax, ymax + 10, 0);

            if (IsExistAssembly(assembly) == false)
            {
                if (InsertAssemblyDwg(assembly, PathAssemblies, pPoint3D) == false)
                {
                    MessageBox.Show("Assembly " + assembly + " konnte aus " +
                                    PathAssemblies + " nicht importiert werden!");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SearchBaselineRegion übertagen
        /// </summary>
        /// <param name="listbaseline"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static BaselineRegion SearchBaselineRegion(List<Baseline> listbaseline, double station)
        {
            // Returns the first region whose range contains station, bounds included, in list
            // order and then collection order. On a shared bound the earlier region wins; for
            // example, regions 0–200 and 200–500 at station 200 give the first. Returns null when
            // none matches.
            foreach (Baseline baseline in listbaseline)
            {
                foreach (BaselineRegion baselineregion in baseline.BaselineRegions)
                {
                    if (station >= baselineregion.StartStation && station <= baselineregion.EndStation)
                    {
                        return baselineregion;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// SearchBaselineRegion übertragen
        /// </summary>
        /// <param name="bline"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static BaselineRegion SearchBaselineRegion(Baseline bline, double station)
        {
            // The same inclusive search, within a single baseline.
            foreach (BaselineRegion baselineregion in bline.BaselineRegions)
            {
                if (station >= baselineregion.StartStation && station <= baselineregion.EndStation)
                {
                    return baselineregion;
                }
            }
            return null;
        }

        /// <summary>
        /// Hier wird jetzt nur TypeInfoDouble verwendet
        /// </summary>
        /// <param name="subassemblyname"></param>
        /// <param name="typeinfo"></param>
        /// <param name="value"></param>
        public static void CopySubassemblyData(string subassemblyname, TypeInfoDouble typeinfo, Double value)
        {
            // Sets value on every double parameter with this type info, in every subassembly named
            // subassemblyname, under a document lock. Subassemblies that cannot be opened are
            // skipped.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (Transaction tm =
                            Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId sid in
                        Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.SubassemblyCollection)
                    {
                        Subassembly gsubassemblye;
                        try
                        {
                            gsubassemblye = tm.GetObject(sid, OpenMode.ForWrite) as Subassembly;
                            if (gsubassemblye.Name.Equals(subassemblyname))
                            {
                                foreach (ParamDouble gsubParam in gsubassemblye.ParamsDouble)
                                {
                                    if (gsubParam.TypeInfo == typeinfo)
                                    {
                                        gsubParam.Value = value;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    tm.Commit();
                }
            }
        }

        /// <summary>
        /// Liefert eine Entity am nahesten Point zurück, ein Alignment wird 
        /// </summary>
        /// <param name="alignmnet"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static AlignmentEntity GetTELNERIOEntity(Alignment alignmnet, Point3d point)
        {
            // Returns the line or arc whose GetIntersection result, the foot of the perpendicular
            // or the nearer end, is closest to point. Other entity types are skipped, and null
            // comes back when the alignment has no lines or arcs. An origin result from
            // GetIntersection is measured as if it were a real point.
            double dMin = 1e32;
            AlignmentEntity gleitAlignmentEntity = null;

            Point3d intersectionpoint = Point3d.Origin;
            for (int i = 0; i < alignmnet.Entities.Count; i++)
            {
                AlignmentEntity aligmententity = alignmnet.Entities[i];
                Point3d midcoor;
                switch (aligmententity.EntityType)
                {
                    case AlignmentEntityType.Line:
                        try
                        {
                            AlignmentCurve alignLine = (AlignmentCurve)aligmententity;
                            midcoor = new Point3d((alignLine.StartPoint.X + alignLine.EndPoint.X) / 2, (alignLine.StartPoint.Y + alignLine.EndPoint.Y) / 2, 0);
                        }
                        catch
                        {
                        }

                        var alignLineK = (AlignmentLine)aligmententity;

                        intersectionpoint = GetIntersection(alignLineK, point);

                        if (MathFunctions.Distance2D(intersectionpoint, point) < dMin)
                        {
                            gleitAlignmentEntity = alignLineK;
                            dMin = MathFunctions.Distance2D(intersectionpoint, point);
                        }
                        break;

                    case AlignmentEntityType.Arc:
                        try
                        {
                            AlignmentCurve alignArc = (AlignmentCurve)aligmententity;
                            midcoor = new Point3d((alignArc.StartPoint.X + alignArc.EndPoint.X) / 2, (alignArc.StartPoint.Y + alignArc.EndPoint.Y) / 2, 0);
                        }
                        catch
                        {
                        }
                        var alignArcK = (AlignmentArc)aligmententity;
                        intersectionpoint = GetIntersection(alignArcK, point);

                        if (MathFunctions.Distance2D(intersectionpoint, point) < dMin)
                        {
                            gleitAlignmentEntity = alignArcK;
                            dMin = MathFunctions.Distance2D(intersectionpoint, point);
                        }
                        break;
                }
            }
            return gleitAlignmentEntity;
        }

        /// <summary>
        /// Liefert eine Arc-Entity am nahestens Point zurück
        /// </summary>
        /// <param name="alignmnet"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static AlignmentEntity SearchArcEntity(Alignment alignmnet, Point3d point)
        {
            // Arcs and lines both take part, measured as in GetTELNERIOEntity. Entities that are
            // not AlignmentCurve fail the cast and are skipped.
            double dMin = 1e32;
            AlignmentEntity gleitAlignmentEntity = null;

            Point3d intersectionpoint = Point3d.Origin;
            for (int i = 0; i < alignmnet.Entities.Count; i++)
            {
                AlignmentEntity aligmententity = alignmnet.Entities[i];
                Point3d midcoor;
                try
                {
                    AlignmentCurve alignLine = (AlignmentCurve)aligmententity;
                    midcoor = new Point3d((alignLine.StartPoint.X + alignLine.EndPoint.X) / 2, (alignLine.StartPoint.Y + alignLine.EndPoint.Y) / 2, 0);
                }
                catch
                {
                    continue;
                }
                switch (aligmententity.EntityType)
                {
                    case AlignmentEntityType.Arc:
                        var alignArc = (AlignmentArc)aligmententity;
                        intersectionpoint = GetIntersection(alignArc, point);

                        if (MathFunctions.Distance2D(intersectionpoint, point) < dMin)
                        {
                            gleitAlignmentEntity = alignArc;
                            dMin = MathFunctions.Distance2D(intersectionpoint, point);
                        }

                        break;
                    case AlignmentEntityType.Line:
                        var alignLine = (AlignmentLine)aligmententity;

                        intersectionpoint = GetIntersection(alignLine, point);

                        if (MathFunctions.Distance2D(intersectionpoint, point) < dMin)
                        {
                            gleitAlignmentEntity = alignLine;
                            dMin = MathFunctions.Distance2D(intersectionpoint, point);
                        }
                        break;
                }
            }
            return gleitAlignmentEntity;
        }

        /// <summary>
        /// Feststellung der Seite eines Point zum Alignment an der nächstgelegenen Station
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="baseline"></param>
        /// <param name="oPoint"></param>
        /// <returns></returns>
        public static bool IsLeftPoint(Alignment alignment, Baseline baseline, Point3d oPoint)
        {
            // Decides which side of the alignment oPoint lies on, at its nearest station. The
            // baseline direction there is turned by +π/2 to get the left normal, and probes 100
            // units to each side of the foot point are compared. The point counts as left unless
            // it is closer to the right probe, so ties return true. Example: direction east, foot
            // (0,0) and oPoint (3,5): the left probe (0,100) is nearer than (0,−100), so the
            // result is true.
            bool bok = true;
            double dOffsetStation = 0.0;
            Point3d rPoint = Point3d.Origin;
            // If no nearest point is found, station 0 and the origin are used.
            GetNearestPointOnAligment(alignment, oPoint, ref dOffsetStation, ref rPoint);

            Vector3d rVector = baseline.GetDirectionAtStation(dOffsetStation);
            double dRichtung = MathFunctions.NormAngle(MathFunctions.GetAngle(new Point3d(0, 0, 0), new Point3d(rVector.X, rVector.Y, 0)) + Math.PI / 2);

            Point3d rA = new Point3d(rPoint.X + Math.Cos(dRichtung) * 100, rPoint.Y + Math.Sin(dRichtung) * 100, 0);
            Point3d rE = new Point3d(rPoint.X + Math.Cos(dRichtung + Math.PI) * 100, rPoint.Y + Math.Sin(dRichtung + Math.PI) * 100, 0);

            if (MathFunctions.Distance2D(oPoint, rA) > MathFunctions.Distance2D(oPoint, rE))
            {
                bok = false;
            }

            return bok;
        }

        /// <summary>
        /// Ermittelt die Intersection zweier Punkte am nahenesten an Intersection
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Point3d GetAlignmentIntersectionPoint(Alignment alignment, Point3d p1, Point3d p2, Point3d point)
        {
            // Intersects the line through p1 and p2 with each alignment entity using the two-point
            // GetIntersection, and returns the crossing nearest to point. Origin results are
            // skipped, and the origin comes back when no entity is crossed.
            Point3d terpoint = Point3d.Origin;
            Point3d pPoint = Point3d.Origin;
            double dMin = 1e32;
            foreach (AlignmentEntity ent in alignment.Entities)
            {
                pPoint = GetIntersection(ent, p1, p2);
                if (pPoint != Point3d.Origin && MathFunctions.Distance2D(pPoint, point) < dMin)
                {
                    dMin = MathFunctions.Distance2D(pPoint, point);
                    terpoint = pPoint;
                }
            }
            return terpoint;
        }

        /// <summary>
        /// Numbers a new name from the INSELNAME attributes of references to blocks whose name
        /// contains "Insel". Attributes containing sSettingName go through GetiMax, and the result
        /// is always numbered with the highest value plus one. Nothing found gives "base - (1)", a
        /// plain "base" gives "base - (2)", and "base - (4)" gives "base - (5)".
        /// </summary>
        public static string GetNextInselName(string sSettingName)
        {
            string sReturn = sSettingName;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            int iMax = 0;
            Transaction tm = db.TransactionManager.StartTransaction();
            using (tm)
            {
                BlockTable bt = (BlockTable)tm.GetObject(db.BlockTableId, OpenMode.ForRead);

                foreach (ObjectId btrId in bt)
                {
                    // Block records are opened for write, although they are only read.
                    BlockTableRecord btr =
                        (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForWrite, false);
                    if (btr.Name.IndexOf("Insel") >= 0)
                    {
                        if (btr.GetBlockReferenceIds(true, true).Count > 0)
                        {
                            foreach (ObjectId id in btr.GetBlockReferenceIds(true, true))
                            {
                                BlockReference br =
                               (BlockReference)tm.GetObject(id, OpenMode.ForWrite);

                                foreach (ObjectId atId in br.AttributeCollection)
                                {
                                    AttributeReference attrRef =
                                        (AttributeReference)tm.GetObject(atId, OpenMode.ForRead);

                                    if (attrRef.Tag.Equals("INSELNAME")
                                        && attrRef.TextString.IndexOf(sSettingName) >= 0)
                                    {
                                        GetiMax(ref iMax, attrRef.TextString, sSettingName);
                                    }
                                }
                            }
                        }
                    }
                }
                tm.Commit();
            }
            iMax++;
            return sSettingName + " - (" + Convert.ToString(iMax) + ")";
        }
    }
}
