/*
 * Static helpers for an AutoCAD/Civil 3D road-marking tool. They add circles and lines to model
 * space, build the next free numbered block name, place points at an offset from an alignment,
 * collect corridor stations, and read comma-separated text files into UI collections and settings.
 * They also delete, test for and import blocks, look up surface elevations with several fallbacks,
 * gather feature line names, find the nearest corridor alignment and sum hatch areas inside block
 * references. Every database method opens and commits its own transaction, except ExistBlock and
 * GetNextAlignment, which use the caller's. The writing methods first take a document lock. Most
 * exceptions are swallowed, so failures show up as null, zero, empty, default or unchanged results
 * rather than thrown errors. The text readers share one pattern: clear the target list, read UTF-8
 * lines, split on commas, keep the first field and return a default selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using System.Collections.ObjectModel;
using System.Windows;
using Autodesk.Civil.ApplicationServices;
using AppServ = Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using Autodesk.Civil.DatabaseServices;
using System.Windows.Media.Imaging;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using RoadMarkings.Properties;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ListView;

namespace RoadMarkings
{
    public partial class Autocad_Functions
    {
        /// <summary>
        /// Holds no state; every method in this part of the class is static, so callers need no
        /// instance.
        /// </summary>
        public Autocad_Functions()
        {

        }
        
        /// <summary>
        /// Adds a circle in the XY plane (normal +Z) to model space of the active document, on
        /// layer sLayer. Because the outer catch swallows every exception, the result is null if
        /// construction never happened. If a later step such as setting the layer threw, the result
        /// is a circle that was never added to the database, since the uncommitted transactions
        /// roll back.
        /// </summary>
        public static Circle CreateCircle(Autodesk.AutoCAD.Geometry.Point3d pCenter, double dRadius, string sLayer, short iColor = 0)
        {
            Circle hObj = null;
            Document oDoc = Application.DocumentManager.MdiActiveDocument;

            try
            {
                // The document lock lets this write to the drawing even when it is called from
                // outside a command, such as from a modeless window.
                using (DocumentLock docLock = oDoc.LockDocument())
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = oDoc.Database.TransactionManager.StartTransaction())
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = oDoc.Database.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = acTrans.GetObject(oDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                            BlockTableRecord btr = acTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                            hObj = new Circle(pCenter, new Vector3d(0, 0, 1), dRadius);
                            hObj.SetDatabaseDefaults();
                            hObj.Layer = sLayer;
                            // ACI 0 means ByBlock and negatives are invalid, so only 1..255 are
                            // applied. Otherwise the entity keeps the color that
                            // SetDatabaseDefaults took from the drawing.
                            if (iColor > 0)
                            {
                                hObj.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                            }
                            // AppendEntity must come before AddNewlyCreatedDBObject so the
                            // transaction manages an object that is already owned by model space.
                            btr.AppendEntity(hObj);
                            acTrans.AddNewlyCreatedDBObject(hObj, true);
                            acTrans.Commit();
                        }
                        tr.Commit();
                    }
                }
            }
            catch { }

            return hObj;
        }

        /// <summary>
        /// Same creation pattern as CreateCircle, with optional linetype and lineweight. The
        /// defaults (empty linetype, ByLineWeightDefault) mean "keep what SetDatabaseDefaults
        /// assigned".
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Line CreateLine(Point3d p1, Point3d p2, string sLayer, short iColor = 0, string sLinetype = "", LineWeight lineweight= LineWeight.ByLineWeightDefault)
        {
            Autodesk.AutoCAD.DatabaseServices.Line hObj = null;
            Document oDoc = Application.DocumentManager.MdiActiveDocument;

            try
            {
                using (DocumentLock docLock = oDoc.LockDocument())
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = oDoc.Database.TransactionManager.StartTransaction())
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = oDoc.Database.TransactionManager.StartTransaction())
                        {

                            BlockTable bt = acTrans.GetObject(oDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                            BlockTableRecord btr = acTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                            hObj = new Autodesk.AutoCAD.DatabaseServices.Line(p1, p2);
                            hObj.SetDatabaseDefaults();
                            hObj.Layer = sLayer;
                            if (iColor > 0)
                            {
                                hObj.Color = Color.FromColorIndex(ColorMethod.ByAci, iColor);
                            }
                            // A linetype that is not loaded in the drawing throws here. The inner
                            // catch keeps the line with its default linetype instead of losing the
                            // whole entity.
                            if (sLinetype.Length > 0)
                            {
                                try
                                {
                                    hObj.Linetype = sLinetype;
                                    // The fixed scale 0.05 is set only after a linetype assignment
                                    // succeeded. If the Linetype setter throws, the scale line is
                                    // skipped too.
                                    hObj.LinetypeScale = 0.05;
                                }
                                catch { }
                            }
                            // ByLineWeightDefault acts as the "not given" marker, so any other
                            // value overrides the database default.
                            if (lineweight != LineWeight.ByLineWeightDefault)
                            {
                                hObj.LineWeight = lineweight;
                            }
                            btr.AppendEntity(hObj);
                            acTrans.AddNewlyCreatedDBObject(hObj, true);
                            acTrans.Commit();
                        }
                        tr.Commit();
                    }
                }
            }
            catch { }

            return hObj;
        }

        /// <summary>
        /// Sucht nach passenden Blocknamen, 
        /// Name besteht aus "Settingname"+Nummer
        /// Erstellt die Blocknamen neu, aufsteigende Nummern
        /// </summary>
        /// <param name="Settingname">Zu untersuchenden Namen aus dem Block</param>
        public static string GetNextName(string Settingname)
        {
            // Returns Settingname followed by one more than the highest trailing number found in
            // block names that start with it. Example: with Settingname "Pfeil_" and blocks
            // "Pfeil_3" and "Pfeil_7", GetiMax yields 7 and the result is "Pfeil_8". With no
            // matching blocks the result is "Pfeil_1". No separator is inserted, so the number is
            // only found again later if the name ends with an underscore.
            string sName = Settingname;
            int iMax = 0;
            // Only reads the block table, so no document lock is taken.
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // Without a block table the bare Settingname is returned, with no number
                    // appended.
                    if (bt == null) { return sName; }
                    foreach (var objId in bt)
                    {
                        var btr = tr.GetObject(objId, OpenMode.ForRead) as BlockTableRecord;
                        if (btr == null) { continue; }
                        // Contains is only a coarse filter; GetiMax also requires that the name
                        // starts with Settingname.
                        if ((btr.Name.Contains(Settingname)))
                        {
                            iMax = GetiMax(iMax, btr.Name, Settingname);
                        }
                    }
                }
                catch { }
                // Committed even after a swallowed exception. Nothing was modified, so committing
                // and aborting have the same effect on the drawing.
                tr.Commit();
            }
            // Increment after the scan, so the first free number is 1 when iMax stays 0.
            iMax++;
            return sName + Convert.ToString(iMax);
        }

        /// <summary>
        /// Returns the larger of iMax and the integer after the last underscore of sName. This only
        /// happens when sName starts with Settingname and the underscore is not its first
        /// character. A non-numeric or empty suffix makes Convert.ToInt32 throw, and iMax is then
        /// returned unchanged. Example: iMax 7 and "Pfeil_12" give 12; "Pfeil_A" or "Pfeil_" keep
        /// 7.
        /// </summary>
        private static Int32 GetiMax(Int32 iMax, string sName, string Settingname)
        {
            try
            {
                if (sName.IndexOf(Settingname) == 0)
                {
                    int iIndex;
                    if ((iIndex = sName.LastIndexOf("_")) > 0)
                    {
                        string sSub = sName.Substring(iIndex + 1);
                        try
                        {
                            iMax = Math.Max(iMax, Convert.ToInt32(sSub));
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return iMax;
        }
        /// <summary>
        /// Ermittelt über die Station den Rechts- und Hochwert entlang des Alignments, versetzt um Achsabstand
        /// </summary>
        /// <param name="AlignmentId"></param>
        /// <param name="haltepunkt">Station</param>
        /// <param name="rechtswert"></param>
        /// <param name="hochwert"></param>
        /// <param name="abstandachselinie"></param>
        public static void SetRechtsHochwert(ObjectId AlignmentId, double haltepunkt, ref double rechtswert, ref double hochwert, double abstandachselinie)
        {
            // Computes the point at station haltepunkt on the alignment and moves it sideways by
            // abstandachselinie. The results go into rechtswert (X) and hochwert (Y), rounded to 3
            // decimals. On a null id or a failed lookup, both ref values keep what the caller
            // passed in.
            Point3d p1 = Point3d.Origin;
            Point3d p2 = Point3d.Origin;
            if (AlignmentId.IsNull)
            {
                return;
            }
            double angleTMP;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                Alignment alignment = null;
                try
                {
                    alignment = tr.GetObject(AlignmentId, OpenMode.ForRead) as Alignment;
                }
                catch
                {
                    // The alignment could not be opened (for example, the id is not an alignment
                    // object), so the outputs stay untouched.
                    tr.Commit();
                    return;
                }
                double yOut = 0.0;
                double xOut = 0.0;
                // The station is clamped to [StartingStation, EndingStation] so PointLocation is
                // never asked for a point beyond either end.
                if (haltepunkt < alignment.StartingStation)
                {
                    haltepunkt = alignment.StartingStation;
                }
                if (haltepunkt > alignment.EndingStation)
                {
                    haltepunkt = alignment.EndingStation;
                }
                try
                {
                    // Offset 0.0 gives the point on the alignment itself; the sideways shift is
                    // applied later from the tangent angle.
                    alignment.PointLocation(haltepunkt, 0.0, ref xOut, ref yOut);
                    p1 = new Point3d(xOut, yOut, 0.0);
                }
                catch
                {
                    tr.Commit();
                    return;
                }
                double yOut2 = 0.0;
                double xOut2 = 0.0;
                try
                {
                    // The tangent direction is estimated from a second point 0.1 station units
                    // ahead. At the ending station this point lies past the end and throws, which
                    // leads to the fallback below.
                    alignment.PointLocation(haltepunkt + 0.1, 0.0, ref xOut2, ref yOut2);
                    p2 = new Point3d(xOut2, yOut2, 0.0);
                    angleTMP = MathFunctions.GetAngle(p1, p2);
                }
                catch
                {
                    try
                    {
                        // Fallback uses a point 0.1 behind. The arguments to GetAngle are swapped
                        // so the angle still runs from the earlier to the later station.
                        alignment.PointLocation(haltepunkt - 0.1, 0.0, ref xOut2, ref yOut2);
                        p2 = new Point3d(xOut2, yOut2, 0.0);
                        angleTMP = MathFunctions.GetAngle(p2, p1);
                    }
                    catch
                    {
                        // Both tangent probes failed (for example, an alignment shorter than 0.1),
                        // so the user is told and the outputs stay unchanged.
                        ShowMessage(Resources.Konstruktionnicht);
                        tr.Commit();
                        return;
                    }
                }

                tr.Commit();
            }
            // The offset direction is the tangent angle turned a quarter turn clockwise. Example:
            // p1 = (100, 200), angleTMP = 0 and offset 2 give cos(-π/2)=0 and sin(-π/2)=-1, so the
            // result is (100, 198). A negative offset moves to the other side.
            rechtswert = Math.Round(p1.X + (Math.Cos(angleTMP - Math.PI / 2) * abstandachselinie), 3);
            hochwert = Math.Round(p1.Y + (Math.Sin(angleTMP - Math.PI / 2) * abstandachselinie), 3);
        }
             
        /// <summary>
        /// Gathers the stations of every corridor baseline whose alignment has the same name as
        /// align, then returns them as StationData sorted ascending. Matching is by name, not
        /// ObjectId. If there is no corridor collection, the list is empty.
        /// </summary>
        public static List<StationData> GetAllStationData(Alignment align)
        {
            List<StationData> listStationData = new List<StationData>();

            //Stationsliste bestimmen
            List<double> list = new List<double>();
            if (CivilApplication.ActiveDocument.CorridorCollection == null)
            {
                return listStationData;
            }
            using (Transaction tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId item in CivilApplication.ActiveDocument.CorridorCollection)
                {
                    Corridor cordTMP = tr.GetObject(item, OpenMode.ForRead) as Corridor;
                    foreach (Baseline item2 in cordTMP.Baselines)
                    {
                        // Baselines that follow a feature line have no alignment to compare, so
                        // they are skipped.
                        if (item2.IsFeatureLineBased())
                        {
                            continue;
                        }
                        Alignment alignTMP = tr.GetObject(item2.AlignmentId, OpenMode.ForRead) as Alignment;
                        if (alignTMP == null || !alignTMP.Name.Equals(align.Name))
                        {
                            continue;
                        }
                        foreach (double sta in item2.SortedStations())
                        {
                            // Removes duplicates across baselines by exact double equality.
                            // Stations that differ only by rounding noise are both kept.
                            if (!list.Contains(sta))
                            {
                                list.Add(sta);
                            }
                        }
                    }
                }
                tr.Commit();
            }
            // Sorting happens after collection because stations from several baselines arrive
            // interleaved.
            list.Sort();

            foreach (double sta in list)
            {
                listStationData.Add(new StationData(sta));
            }

            return listStationData;
        }
        /// <summary>
        /// Liest aus der Textdatei die Oberfläche Namen und fügt den Eintrag der ObservableCollection hinzu. 
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Oberfläche, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static string GetOberflaeche(ObservableCollection<string> aList, string datei, string compare)
        {
            // Reads surface names from the first column of a comma-separated file whose first line
            // is a header and is skipped. Returns compare if it is in the list, otherwise the
            // first name. The result is an empty string when the path is null or empty or the file
            // yields no names. Example: rows "DGM1,…" and "DGM2,…" with compare "DGM2" return
            // "DGM2"; with compare "X" they return "DGM1".
            string strRueck = "";
            aList.Clear();

            char[] delimiterChars = { ',' };

            string[] words;
            string conv2string;
            // zeile is true only for the first line read; it is cleared after every line, so only
            // that header line is ignored.
            Boolean zeile = true;

            if (!string.IsNullOrEmpty(datei))
            {
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        conv2string = sr.ReadLine();
                        if (!zeile)
                        {
                            words = conv2string.Split(delimiterChars);
                            try
                            {
                                // Rows with an empty first field are skipped. A row without any
                                // comma still counts, because Split then returns the whole line as
                                // words[0].
                                if ((words == null) || (words[0].Length <= 0))
                                { continue; }
                                aList.Add(words[0]);
                            }
                            catch
                            {
                            }
                        }
                        zeile = false;
                    }
                }

                if (aList.Count > 0)
                {
                    // An empty compare always falls through to the first entry, even if the list
                    // holds an empty-looking match.
                    if ((compare.Length > 0) && (aList.Contains(compare)))
                    {
                        strRueck = compare;
                    }
                    else
                    {
                        strRueck = aList[0];
                    }
                }
            }
            return strRueck;
        }

        /// <summary>
        /// Liest aus der Textdatei die Zusatzdateien ein
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Oberfläche, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static void GetZusatzdateien(ObservableCollection<Zusatzdateien> aList, string datei)
        {
            // Loads "name,path" rows, after a one-line header, into Zusatzdateien entries. Each
            // entry gets the directory of the list file and a running index.
            aList.Clear();

            char[] delimiterChars = { ',' };

            string[] words;
            string conv2string;
            Boolean zeile = true;
            // Index counts only accepted rows, so the first stored entry gets 1 and skipped rows
            // leave no gaps.
            int Index = 0;

            if (!string.IsNullOrEmpty(datei))
            {
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        conv2string = sr.ReadLine();
                        if (!zeile)
                        {
                            words = conv2string.Split(delimiterChars);
                            try
                            {
                                if ((words == null) && (words.Rank < 2) )
                                { continue; }
                                // A row without a comma has only one element, so words[1] throws
                                // and the catch drops the row. Rows with an empty name or path are
                                // skipped as well.
                                if ((words[0].Length <= 0) || (words[1].Length <= 0))
                                { continue; }
                                string pfad = words[1];
                                Index++;
                                // Path.GetDirectoryName(datei) passes the folder of the list file
                                // along with the path from the second column.
                                Zusatzdateien zus = new Zusatzdateien(words[0], Path.GetDirectoryName(datei), pfad, Index);
                                aList.Add(zus);
                            }
                            catch
                            {
                            }
                        }
                        zeile = false;
                    }
                }

            }
        }
        /// <summary>
        /// Copies the Data of the first six entries, by position, into the settings
        /// OptionaleEigenschaft1 through OptionaleEigenschaft6. Further entries are ignored. With
        /// fewer than six entries the remaining settings keep their earlier values.
        /// Settings.Default.Save is not called here.
        /// </summary>
        public static void SetPropertieZusatzdateien(ObservableCollection<Zusatzdateien> ListZusatzdateien)
        {
            for (int i = 0; i < ListZusatzdateien.Count; i++)
            {
                Zusatzdateien zus = ListZusatzdateien[i];
                switch (i)
                {
                    case 0:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft1= zus.Data;
                        break;
                    case 1:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft2 = zus.Data;
                        break;
                    case 2:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft3 = zus.Data;
                        break;
                    case 3:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft4 = zus.Data;
                        break;
                    case 4:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft5 = zus.Data;
                        break;
                    case 5:
                        global::RoadMarkings.Properties.Settings.Default.OptionaleEigenschaft6 = zus.Data;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Liest aus der Textdatei die Linien Namen und fügt den Eintrag der ObservableCollection hinzu. 
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Linien Namen, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static string GetLinien(ObservableCollection<string> aList, string datei)
        {
            // Same reading rules as GetOberflaeche: header line skipped, first column kept, empty
            // first fields dropped. The returned selection is always the first name, or an empty
            // string if none was read.
            string strRueck = "";
            aList.Clear();

            char[] delimiterChars = { ',' };

            string[] words;
            string conv2string;
            Boolean zeile = true;

            if (!string.IsNullOrEmpty(datei))
            {
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        conv2string = sr.ReadLine();
                        if (!zeile)
                        {
                            words = conv2string.Split(delimiterChars);
                            try
                            {
                                if ((words == null) || (words[0].Length <= 0))
                                { continue; }
                                aList.Add(words[0]);
                            }
                            catch
                            {
                            }
                        }
                        zeile = false;
                    }
                }

                if (aList.Count > 0)
                {
                    strRueck = aList[0];
                }
            }
            return strRueck;
        }

        /// <summary>
        /// Liest aus der Textdatei den Straßentyp ein und fügt den Eintrag der ObservableCollection hinzu. 
        /// Für Straßentypen Übersicht, Autobahn, Landstraße
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Linien, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static string GetStrassentyp(List<string> aList, string datei)
        {
            // Collects only lines whose first field starts with "##" and stores them without that
            // prefix; there is no header skip. Example: "##Autobahn,…" adds "Autobahn". Returns
            // the saved Strassentyp setting when it is in the list, otherwise the first type
            // found.
            string strRueck = "";
            aList.Clear();

            char[] delimiterChars = { ',' };

            if (!string.IsNullOrEmpty(datei))
            {
                string[] words;
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        // Peek >= 0 guarantees that another line exists, so ReadLine does not
                        // return null here.
                        words = sr.ReadLine().Split(delimiterChars);
                        try
                        {
                            if ((words != null) && (words[0].Length > 0) && (words[0].IndexOf("##") == 0))
                            {
                                aList.Add(words[0].Substring(2));
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (aList.Count > 0)
                {
                    if (aList.Contains(global::RoadMarkings.Properties.Settings.Default.Strassentyp))
                    {
                        strRueck = global::RoadMarkings.Properties.Settings.Default.Strassentyp;
                    }
                    else
                    {
                        strRueck = aList[0];
                    }
                }
            }
            return strRueck;
        }

        /// <summary>
        /// Ermittelt die Linientypen aus der Textdatei  und gibt die Container zurück. 
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Linien, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static LineClass GetLinien(ObservableCollection<LineClass> aList, string datei, String compare)
        {
            // The file is split into sections by "##" lines. This collects the rows of the first
            // section whose header contains compare and stops at the next "##" line. Each row
            // needs an image name in its second column, looked up in an ImagesLinien folder next
            // to the file. Rows whose image is missing are left out. Returns the first collected
            // LineClass, or null.
            aList.Clear();

            char[] delimiterChars = { ',' };

            string[] words;
            Boolean Typ = false;
            LineClass StartLine = null;

            if (!string.IsNullOrEmpty(datei))
            {
                String datName = Path.GetDirectoryName(datei);
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        words = sr.ReadLine().Split(delimiterChars);
                        {
                            if ((words != null) && (words[0].Length > 0))
                            {
                                if (Typ)
                                {
                                    if (words[0].IndexOf("##") >= 0) { break; }
                                    else
                                    {
                                        try
                                        {
                                            LineClass lClass = new LineClass();
                                            lClass.Linientyp = words[0];
                                            if ((words.Length > 1) && (words[1].Length > 0))
                                            {
                                                // Example: datei "C:\cfg\linien.txt" with
                                                // "Leitlinie,leit.png" resolves to
                                                // "C:\cfg\ImagesLinien\leit.png".
                                                String Imagename = datName + Path.DirectorySeparatorChar + "ImagesLinien" + Path.DirectorySeparatorChar + words[1];
                                                if (File.Exists(Imagename))
                                                {
                                                    // A file that exists but cannot be decoded throws
                                                    // here, and the catch drops that row.
                                                    BitmapImage bmp = new BitmapImage(new Uri(Imagename));
                                                    lClass.Img = bmp;
                                                    aList.Add(lClass);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                // IndexOf with an empty compare returns 0, so an empty compare
                                // selects the first "##" section.
                                if ((words[0].IndexOf("##") >= 0) && (words[0].IndexOf(compare) >= 0))
                                {
                                    Typ = true;
                                }
                            }
                        }
                    }
                }

                if (aList.Count > 0)
                {
                    StartLine = aList[0];
                }
            }
            return StartLine;
        }

        /// <summary>
        /// Liest aus der Textdatei die Namen der Querschnitte und fügt den Eintrag der ObservableCollection hinzu. 
        /// </summary>
        /// <param name="aList">ObservableCollection mit den erfassten Querschnitt Namen, Rückgabe</param>
        /// <param name="datei">Name der Datei mit Pfad</param>
        public static string QuermarkierungNamen(ObservableCollection<string> aList, string datei, string compare)
        {
            // Reads cross-marking names from the first column, starting at the third line, and
            // only from rows with at least two fields. Returns compare if present, otherwise the
            // first name, or an empty string.
            string strRueck = "";
            aList.Clear();

            char[] delimiterChars = { ',' };

            string[] words;
            int iMax = 0;

            if (!string.IsNullOrEmpty(datei))
            {
                using (StreamReader sr = new StreamReader(datei, Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        words = sr.ReadLine().Split(delimiterChars);
                        try
                        {
                            // iMax counts lines already read. Requiring iMax >= 2 skips the first
                            // two lines, since it is 0 and then 1 for them.
                            if ((words != null) && (words.Length > 1) && (words[0].Length > 0) && (iMax >= 2))
                            {
                                aList.Add(words[0]);
                            }
                        }
                        catch
                        {
                        }
                        iMax++;
                    }
                }

                if (aList.Count > 0)
                {
                    if ((compare.Length > 0) && (aList.Contains(compare)))
                    {
                        strRueck = compare;
                    }
                    else
                    {
                        strRueck = aList[0];
                    }
                }
            }
            return strRueck;
        }

        /// <summary>
        /// Löscht das Ident Ziel aus dem Autocad  
        /// </summary>
        /// <param name="blockident">Name des Blocks der gelöscht werden soll. </param>       
        public static void Delete_IDENT_Block(string blockident)
        {
            // Erases the block definition named blockident together with the references found for
            // it, in one transaction. Lookup is by exact, case-sensitive name. Any exception
            // before the commit disposes the transaction uncommitted, so nothing is erased.
            try
            {
                List<ObjectId> iDs = new List<ObjectId>();
                List<ObjectId> IdBlock = new List<ObjectId>();
                using (DocumentLock docLock = Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (Transaction ta = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        ObjectId btrId = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.BlockTableId;
                        BlockTable bt = btrId.GetObject(OpenMode.ForWrite) as BlockTable;
                        btrId = bt[BlockTableRecord.ModelSpace];
                        BlockTableRecord btr = btrId.GetObject(OpenMode.ForWrite) as BlockTableRecord;

                        foreach (ObjectId objID in bt)
                        {
                            // Every record is visited, including model and paper space. Each is
                            // opened for write because the matching definition is erased later in
                            // this transaction.
                            BlockTableRecord rec = (BlockTableRecord)ta.GetObject(objID, OpenMode.ForWrite);
                            if (rec != null)
                            {
                                if (rec.Name.Equals(blockident))
                                {
                                    IdBlock.Add(rec.ObjectId);
                                    // GetBlockReferenceIds(true, true) returns only direct
                                    // references; the loop stops at the first record with the
                                    // matching name.
                                    foreach (ObjectId refId in rec.GetBlockReferenceIds(true, true))
                                    {
                                        iDs.Add(refId);
                                    }
                                    break;
                                }
                                // For non-matching records, their references are checked by name
                                // as well. At most one id is taken per record because of the
                                // break.
                                ObjectIdCollection objIDBlockCollection = rec.GetBlockReferenceIds(true, true);
                                foreach (ObjectId objIDBlockREf in objIDBlockCollection)
                                {
                                    BlockReference Bloock = ((BlockReference)ta.GetObject(objIDBlockREf, OpenMode.ForWrite));
                                    if (Bloock.Name.Equals(blockident))
                                    {
                                        iDs.Add(objIDBlockREf);
                                        break;
                                    }
                                }
                            }
                        }
                        // References are erased before the definition, so the definition has no
                        // live references left when its own erase is attempted.
                        foreach (ObjectId id in iDs)
                        {
                            ((BlockReference)ta.GetObject(id, OpenMode.ForWrite)).Erase();
                        }
                        foreach (ObjectId id in IdBlock)
                        {
                            BlockTableRecord rec = (BlockTableRecord)ta.GetObject(id, OpenMode.ForWrite);
                            try
                            {
                                // A definition that cannot be erased is skipped by the catch,
                                // while the reference erasures above still take effect on commit.
                                if (rec.IsWriteEnabled)
                                { rec.Erase(); }
                            }
                            catch
                            { }
                        }
                        ta.Commit();
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Prüft ob der Blockname in der Zeichnung vorhanden ist. 
        /// </summary>
        /// <param name="sourceName">Name des gesuchten Blocks. </param>        
        /// <returns></returns>
        public static Boolean ExistBlock(string sourceName, Transaction trans)
        {
            // Runs inside the caller's transaction, which must be open on the active drawing's
            // database. Anonymous and layout records are ignored; the name must match exactly and
            // case-sensitively.
            Boolean bExistiert = false;
            BlockTable bt = (BlockTable)trans.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId objId in bt)
            {
                BlockTableRecord btRec = (BlockTableRecord)trans.GetObject(objId, OpenMode.ForRead, false);
                if (!btRec.IsAnonymous && !btRec.IsLayout && (btRec.Name.Equals(sourceName)))
                {
                    bExistiert = true;
                }
                btRec.Dispose();
                // Stops at the first match.
                if (bExistiert) { break; }
            }
            return bExistiert;
        }
        /// <summary>
        /// Ermittelt aus dem Mehrfachsurface den Höhenwert für die angegeben X und Y. 
        /// </summary>
        /// <param name="HoeheAuswahl">Name des Surface</param>    
        /// <param name="rechtswert">X-Wert    </param>
        /// <param name="hochwert">Y-Wert    </param>
        /// <returns></returns>
        public static double GetDGMHeight(string HoeheAuswahl, string manuell, string aligmentname,double hoehe, double rechtswert, double hochwert, double station)
        {
            // Returns an elevation for (rechtswert, hochwert). If HoeheAuswahl is null or equals
            // manuell, hoehe is returned as is. Otherwise the stages are tried in order: the named
            // TIN surface, rounded to 4 decimals; corridor surfaces of the named alignment whose
            // region contains the station, rounded to 3, with nudged retries; then any TIN
            // surface; then any corridor surface. If all fail, hoehe is returned.
            double Gelaendehoehe = hoehe;
            if (HoeheAuswahl == null) { return Gelaendehoehe; }
            if (HoeheAuswahl.Equals(manuell)) { return Gelaendehoehe; }

            Point3d punkt = new Point3d(rechtswert, hochwert, 0);
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    Autodesk.Civil.DatabaseServices.Surface surface = objId.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;
                    // Compares the exact runtime type name, so only objects whose type is exactly
                    // TinSurface qualify, not other surface types.
                    if (surface.GetType().ToString().Equals("Autodesk.Civil.DatabaseServices.TinSurface"))
                    {
                        TinSurface tinsurface = tr.GetObject(objId, OpenMode.ForRead) as TinSurface;
                        if (tinsurface != null)
                        {
                            if (tinsurface.Name.Equals(HoeheAuswahl))
                            {
                                tinsurface.GetTriangles(true);
                                try
                                {
                                    // FindElevationAtXY throws for points outside the surface.
                                    // That exception is caught and leads to the corridor stages,
                                    // not to a return.
                                    Gelaendehoehe = Math.Round(tinsurface.FindElevationAtXY(punkt.X, punkt.Y), 4);
                                }
                                catch
                                {
                                    // Leaves the surface loop once the named surface fails at this
                                    // point; further surfaces are not tried in this stage.
                                    break;
                                }
                                tr.Commit();
                                return Gelaendehoehe;
                            }
                        }
                    }
                }
                tr.Commit();
            }
            Boolean Weiter = false;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                if (CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId objId in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Corridor cordTMP = trans.GetObject(objId, OpenMode.ForRead) as Corridor;
                        //Align anhand Station finden
                        foreach (Baseline bits in cordTMP.Baselines)
                        {
                            if (!bits.IsFeatureLineBased())
                            {
                                Alignment alignTMP;
                                try
                                {
                                    alignTMP = trans.GetObject(bits.AlignmentId, OpenMode.ForRead) as Alignment;
                                }
                                catch { continue; }
                                // The corridor is matched to the requested alignment by name.
                                if ((alignTMP != null) && (alignTMP.Name.Equals(aligmentname)))
                                {
                                    foreach (BaselineRegion bitsReg in bits.BaselineRegions)
                                    {
                                        if (bitsReg == null) { continue; }
                                        // The region is skipped unless StartStation ≤ station ≤
                                        // EndStation, with both bounds inclusive.
                                        if ((station > bitsReg.EndStation) || (station < bitsReg.StartStation)) { continue; }
                                        foreach (CorridorSurface corrSurf in cordTMP.CorridorSurfaces)
                                        {
                                            TinSurface surface = trans.GetObject(corrSurf.SurfaceId, OpenMode.ForRead) as TinSurface;
                                            if (surface != null)
                                            {
                                                surface.GetTriangles(true);
                                                try
                                                {
                                                    Gelaendehoehe = Math.Round(surface.FindElevationAtXY(punkt.X, punkt.Y), 3);
                                                    Weiter = true;
                                                }
                                                catch
                                                {
                                                    // Retries 0.5 units away in the order +X, −X, +Y,
                                                    // −Y; the first success wins. Example: for (100,
                                                    // 200) the probes are (100.5, 200), (99.5, 200),
                                                    // (100, 200.5) and (100, 199.5). This helps points
                                                    // that lie just outside the surface boundary.
                                                    if (!(Weiter = SearchHoehe(punkt.X + 0.5, punkt.Y, ref Gelaendehoehe, surface)))
                                                    {
                                                        if (!(Weiter = SearchHoehe(punkt.X - 0.5, punkt.Y, ref Gelaendehoehe, surface)))
                                                        {
                                                            if (!(Weiter = SearchHoehe(punkt.X, punkt.Y + 0.5, ref Gelaendehoehe, surface)))
                                                            {
                                                                Weiter = SearchHoehe(punkt.X, punkt.Y - 0.5, ref Gelaendehoehe, surface);
                                                            }
                                                        }
                                                    }
                                                }
                                                if (Weiter)
                                                {
                                                    trans.Commit();
                                                    return Gelaendehoehe;
                                                }
                                            }
                                        }
                                        // Reached only when none of this corridor's surfaces gave
                                        // a height, even with nudging. Then the first drawing TIN
                                        // surface that has a value at the exact point is used.
                                        if (!Weiter)
                                        {
                                            using (Transaction tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                                            {
                                                foreach (ObjectId surfaceId in CivilApplication.ActiveDocument.GetSurfaceIds())
                                                {
                                                    Autodesk.Civil.DatabaseServices.Surface surface = surfaceId.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;
                                                    if (surface.GetType().ToString().Equals("Autodesk.Civil.DatabaseServices.TinSurface"))
                                                    {
                                                        TinSurface tinsurface = tr.GetObject(surfaceId, OpenMode.ForRead) as TinSurface;
                                                        tinsurface.GetTriangles(true);
                                                        try
                                                        {
                                                            Gelaendehoehe = Math.Round(tinsurface.FindElevationAtXY(punkt.X, punkt.Y), 4);
                                                            tr.Commit();
                                                            return Gelaendehoehe;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                tr.Commit();
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // Last resort: no station or alignment filter and no nudging. The first corridor
                // surface of any corridor that has a value at the exact point wins.
                if (CivilApplication.ActiveDocument.CorridorCollection != null)
                {
                    foreach (ObjectId objId in CivilApplication.ActiveDocument.CorridorCollection)
                    {
                        Corridor cordTMP = trans.GetObject(objId, OpenMode.ForRead) as Corridor;
                        foreach (CorridorSurface corrSurf in cordTMP.CorridorSurfaces)
                        {
                            try
                            {
                                TinSurface surface = trans.GetObject(corrSurf.SurfaceId, OpenMode.ForRead) as TinSurface;
                                if (surface != null)
                                {
                                    surface.GetTriangles(true);
                                    Gelaendehoehe = Math.Round(surface.FindElevationAtXY(punkt.X, punkt.Y), 3);
                                    trans.Commit();
                                    return Gelaendehoehe;
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
                trans.Commit();
            }
            return Gelaendehoehe;
        }

        /// <summary>
        /// Tries one position on the surface. It sets gelaendehoehe, rounded to 3 decimals, and
        /// returns true only if FindElevationAtXY succeeds; on failure the ref value keeps its
        /// previous content.
        /// </summary>
        public static Boolean SearchHoehe(double x, double y, ref double gelaendehoehe, TinSurface surface)
        {
            Boolean erfolgreich = false;
            try
            {
                gelaendehoehe = Math.Round(surface.FindElevationAtXY(x, y), 3);
                erfolgreich = true;

            }
            catch
            {
            }
            return erfolgreich;
        }
        /// <summary>
        /// Ermittelt die Namen aller FeatureLines in der Zeichnung
        /// </summary>
        /// <param name="list">Nimmt die Namen der FeatureLines aus ACAD auf</param>    
        public static void GetAllFeatureLine(ObservableCollection<string> list)
        {
            // Fills list with the names of all feature line entities that SelectAll returns.
            // Unnamed feature lines are given their handle text as name, and that change is
            // committed to the drawing. If nothing is selected, the list stays empty.
            list.Clear();
            SelectionSet ss = Application.DocumentManager.MdiActiveDocument.Editor.SelectAll().Value;
            if (ss != null)
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId objID in ss.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity ent = ta.GetObject(objID, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        // Feature lines are recognised by the text of the entity's type name, not
                        // by a type test.
                        if (ent.ToString().Contains("FeatureLine"))
                        {
                            // The object is reopened for write only because its Name may be
                            // assigned below.
                            FeatureLine line = ta.GetObject(ent.ObjectId, OpenMode.ForWrite) as FeatureLine;
                            if (String.IsNullOrEmpty(line.Name))
                            {
                                line.Name = line.Handle.ToString();
                            }
                            list.Add(line.Name);
                        }
                    }
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Makes sure the active drawing contains the block definition blkName. If a named,
        /// non-layout definition already exists, nothing happens. Otherwise the definition is
        /// copied from the DWG file sourceFileName. AutoCAD errors during the copy are written to
        /// the command line instead of being thrown.
        /// </summary>
        public static void ImportBlocks(string blkName, String sourceFileName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database destDb = doc.Database;

            Boolean existiert = false;
            using (doc.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = destDb.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(destDb.BlockTableId, OpenMode.ForRead);

                    //Check about Block
                    if (bt.Has(blkName))
                    {
                        foreach (ObjectId objId in bt)
                        {
                            BlockTableRecord btRec = (BlockTableRecord)tr.GetObject(objId, OpenMode.ForRead, false);
                            if (!btRec.IsAnonymous && !btRec.IsLayout && (btRec.Name.Equals(blkName)))
                            {
                                existiert = true;
                            }
                            btRec.Dispose();
                        }
                    }

                    //Import the block
                    if (!existiert)
                    {
                        Database curDb = Application.DocumentManager.MdiActiveDocument.Database;
                        // A side database with no default objects and no document, used only as
                        // the source of the copy.
                        Database sourceDb = new Database(false, true);
                        try
                        {
                            // The source file is opened read-only for sharing, with code-page
                            // conversion allowed and no password.
                            sourceDb.ReadDwgFile(sourceFileName, FileShare.Read, true, string.Empty);
                            // Create a variable to store the list of block identifiers
                            ObjectIdCollection blockIds = new ObjectIdCollection();

                            Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = sourceDb.TransactionManager;
                            using (Transaction myT = tm.StartTransaction())
                            {
                                // Open the block table
                                bt = (BlockTable)tm.GetObject(sourceDb.BlockTableId, OpenMode.ForRead, false);

                                // Only add named & non-layout blocks with the requested name to the copy list
                                foreach (ObjectId btrId in bt)
                                {
                                    BlockTableRecord btr = (BlockTableRecord)tm.GetObject(btrId, OpenMode.ForRead, false);
                                    // Only the non-anonymous, non-layout definition with exactly
                                    // the requested name is put on the copy list.
                                    if (!btr.IsAnonymous && !btr.IsLayout && (btr.Name.Equals(blkName)))
                                    {
                                        blockIds.Add(btrId);
                                    }
                                }
                                myT.Commit();
                            }
                            {
                                // Copy blocks from source to destination database
                                IdMapping mapping = new IdMapping();
                                // Cloning runs after the source transaction has ended. Replace
                                // overwrites any same-named record in the target block table.
                                sourceDb.WblockCloneObjects(blockIds, curDb.BlockTableId, mapping, DuplicateRecordCloning.Replace, false);
                            }
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception ex)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(("\nError during copy: " + ex.Message));
                        }
                        finally
                        {
                            // The side database is disposed on every path, so the source file is
                            // released whether or not the copy succeeded.
                            sourceDb.Dispose();
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Ermittelt die Alignment ID vom Corridor, von dem die FeatureLine stammt. 
        /// </summary>
        /// <param name="ta">Transaktion</param>    
        /// <param name="line">FeatureLine um die passende Alignment-ID zu ermitteln  </param>
        /// <returns></returns>
        public static ObjectId GetNextAlignment(Transaction ta, FeatureLine line, Point3d rPosition)
        {
            // Returns the alignment id of the alignment-based baseline whose main feature line
            // points lie nearest in 2D to rPosition. This is a brute-force search over every point
            // of every corridor. ObjectId.Null is returned if no point exists. The caller's
            // transaction is used.
            double minimaleEntferung = double.MaxValue;
            ObjectId alignID = ObjectId.Null;
            foreach (ObjectId objId in CivilApplication.ActiveDocument.CorridorCollection)
            {
                Corridor cordTMP = ta.GetObject(objId, OpenMode.ForRead) as Corridor;
                foreach (Baseline bits in cordTMP.Baselines)
                {
                    if (!bits.IsFeatureLineBased())
                    {
                        foreach (FeatureLineCollection bitsColl in bits.MainBaselineFeatureLines.FeatureLineCollectionMap)
                        {
                            foreach (CorridorFeatureLine corrFeat in bitsColl)
                            {
                                foreach (FeatureLinePoint corrPt in corrFeat.FeatureLinePoints)
                                {
                                    Point3d corrP = corrPt.XYZ;
                                    // Strict less-than keeps the first point found when two lie at
                                    // the same distance.
                                    if (MathFunctions.Distance2D(corrP, rPosition) < minimaleEntferung)
                                    {
                                        minimaleEntferung = MathFunctions.Distance2D(corrP, rPosition);
                                        alignID = bits.AlignmentId;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return alignID;
        }
        /// <summary>
        /// Ermittlung der Fläche vom BLockreference 
        /// </summary>
        /// <param name="pBR">BlockReference von dem die Fläche ermittelt werden soll </param>
        /// <returns></returns>
        public static double GetQuantity(BlockReference pBR)
        {
            // Explodes the reference into in-memory objects that are not added to the drawing, and
            // sums the areas of hatches at the first level and inside one level of nested blocks.
            // Deeper nesting is not counted. Example: two hatches of 1.5 and 2.0 plus a nested
            // block with a 0.5 hatch give 4.0.
            double dQuantity = 0.0;
            DBObjectCollection acDBObjColl = new DBObjectCollection();
            pBR.Explode(acDBObjColl);
            foreach (DBObject acEnts in acDBObjColl)
            {
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity hObj = (Autodesk.AutoCAD.DatabaseServices.Entity)acEnts;
                    hObj.ToString();
                    // Hatches and nested blocks are found by the text of the type name rather than
                    // by type tests.
                    if (hObj.ToString().Contains(".Hatch"))
                    {
                        Hatch hh = (Hatch)hObj;
                        // The hatch is evaluated before Area is read. A hatch whose Area throws is
                        // left out of the sum, and the other hatches still count.
                        hh.EvaluateHatch(true);
                        try
                        {
                            dQuantity = dQuantity + hh.Area;
                        }
                        catch { }
                    }
                    if (hObj.ToString().Contains("BlockReference"))
                    {
                        var newBR = (BlockReference)hObj;
                        DBObjectCollection acDBObjColl1 = new DBObjectCollection();
                        // The nested block is exploded once more, without recursion, so only its
                        // direct hatches are added.
                        newBR.Explode(acDBObjColl1);
                        foreach (var item in acDBObjColl1)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity hObj1 = (Autodesk.AutoCAD.DatabaseServices.Entity)item;
                            hObj1.ToString();
                            if (hObj1.ToString().Contains(".Hatch"))
                            {
                                Hatch hh = (Hatch)hObj1;
                                hh.EvaluateHatch(true);
                                try
                                {
                                    dQuantity = dQuantity + hh.Area;
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }
            }
            return dQuantity;
        }
    }
}
