/*
 * Creates a road-sign assembly in an AutoCAD Civil 3D drawing from dialog data, with signs, an
 * optional sign-bridge mounting, and text and table blocks. The constructor reads the drawing's
 * angle and length units and fills the selection lists: layers, TIN surfaces, text styles and
 * mounting rows from a file. It then creates the first sign entry from the master dialog data and
 * shows the modal dialog. CreateSign imports each sign's DWG blocks through ImportBloecke, then
 * places the signs one after another inside a single document lock and transaction. Each sign is
 * anchored below, left or right of the one before, and the left and right groups are finally
 * shifted along the bridge beam. The helper methods all draw through the shared fields ta,
 * _blocktable and _modelTableRecord, so they must run while CreateSign or ImportBloecke holds that
 * transaction open. NewRoadSignBlockIdent derives the next free position ident from attributes
 * already in the drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using System.Windows;
using AutoCAD.Extensions.Civil.DatabaseServices;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

using Autodesk.Civil.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Surface = Autodesk.Civil.DatabaseServices.Surface;


namespace RoadSign
{
    public partial class CreateRoadSign:INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by OnPropertyChanged so that WPF bindings to this object refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given; the
        /// DialogListRoadSigns setter passes its name explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Master dialog data, created with the flag true. AddSign copies it into each new list
        /// entry. CreateSign reads its coordinates for free positioning, and every attribute
        /// written here uses its LayerAttribute.
        /// </summary>
        public DialogData_RoadSign dialogdata_roadsign; 
        /// <summary>
        /// Supplies the selection strings compared throughout, the attribute tag names, and the
        /// paths of the mounting file and the road-sign file.
        /// </summary>
        public RoadSignFile RoadSignFile;
        /// <summary>
        /// Set by NewRoadSignBlockIdent to the Position resource followed by a number. It is
        /// written as the BLOCKIDENT attribute on every reference created here and also ends the
        /// mounting block's name.
        /// </summary>
        public string RoadSignBlockIdent;
        public List<String> ListBefestigung { get; set; }
        public List<String> ListStatus { get; set; }
        public List<BefestigungClass> ListBefestigungClass { get; set; }
        public List<String> ListTextStyles { get; set; }
        /// <summary>
        /// Set to 1/12 in the constructor when the drawing's insertion units are feet, and to 1.0
        /// otherwise.
        /// </summary>
        double dScaleFuss = 1.0;
        /// <summary>
        /// Factor applied to the mounting's L1/L2 values in the table, 1000 normally and 12 in feet
        /// drawings. For example, L1 = 0.076 with factor 1000 prints as 76.
        /// </summary>
        double dChangeToUnit = 1000.0;
        public List<String> ListLayer { get; set; }
        public List<double> ListDrehwinkel { get; set; }
        public enum AngleTyp { Grad,Gon, Rad, Undefined };
        /// <summary>
        /// Starts as Gon and changes only when the Civil ambient angle unit is degree or radian, so
        /// any other unit keeps Gon. It selects the rotation presets in ListDrehwinkel.
        /// </summary>
        public AngleTyp CivilAngleTyp = AngleTyp.Gon;
        public bool IsAdd = false;
        public bool IsGetVKZ = false;
        public List<String> ListAnordungsrichtung { get; set; }
        /// <summary>
        /// Running sign number: CreateSign sets it to 1 and adds one per placed sign, and each sign
        /// receives the current value before it is drawn. Text and table blocks then write it as
        /// the BLOCKMEMBER attribute.
        /// </summary>
        private int RoadSignBlockMember = 0;
        public ObservableCollection<String> ListHoehe { get; set; }
        public List<String> ListRichtungRiegel { get; set; }
        /// <summary>
        /// Set in CreateSign to the road-sign file's folder plus "DWG". ImportBloecke builds every
        /// block path from it, so it has to be set before that import runs.
        /// </summary>
        private string DWGDir;
                
        private ObservableCollection<DialogData_RoadSign> _DialogListRoadSigns;
        

        /// <summary>
        /// Bound list of per-sign entries. Replacing the collection raises PropertyChanged only
        /// when a different instance is assigned; adding or removing items is reported by the
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<DialogData_RoadSign> DialogListRoadSigns
        {
            get { return _DialogListRoadSigns; }
            set
            {
                if (value != _DialogListRoadSigns)
                {
                    _DialogListRoadSigns = value;
                    OnPropertyChanged("DialogListRoadSigns");
                }
            }
        }
        /// <summary>
        /// Index of the entry being worked on. It is -1 during construction and 0 just before the
        /// first AddSign, and AddSign then sets it to the index the new entry will take.
        /// </summary>
        public int ActRoadSignDataNumber { get; set; }
               

        /// <summary>
        /// Builds everything the dialog needs in a fixed order: units first, then RoadSignFile,
        /// then the lists that read its strings, then the master data and the first entry. The
        /// final ShowModalWindow blocks until the dialog closes, so the constructor returns only
        /// afterwards.
        /// </summary>
        public CreateRoadSign(Boolean IsOnlyDialog, Boolean bitmap)
        {
            // Reads the Civil 3D ambient angle setting of the active document to find the unit in
            // which users type rotation angles.
            Autodesk.Civil.Settings.SettingsAmbient.SettingsUnitFormatNumber<Autodesk.Civil.AngleUnitType, Autodesk.Civil.AngleFormatType> temp = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Angle;
            var test0 = temp.Unit;
            if (test0.Value.Equals( Autodesk.Civil.AngleUnitType.Degree))
            {
                CivilAngleTyp = AngleTyp.Grad;
            }
            if (test0.Value.Equals(Autodesk.Civil.AngleUnitType.Radian))
            {
                CivilAngleTyp = AngleTyp.Rad;
            }
            // Feet drawings get 1/12; every other unit keeps 1.0.
            dScaleFuss = 1.0;
            var test1 = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.Insunits;
            if (test1.Equals(UnitsValue.Feet))
            {
                dScaleFuss = 1.0 / 12.0;
            }

            // Same unit test as above: 1000 for non-feet drawings and 12 for feet, used when
            // printing mounting dimensions.
            dChangeToUnit = 1000;
            var test = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.Insunits;
            if (test.Equals(UnitsValue.Feet))
            {
                dChangeToUnit = 12;
            }

            IsAdd = false;
            IsGetVKZ = false;       //Haben wir schon eine VKZ
           
            // Assigned through the property so bound views receive a change notification for the
            // new empty collection.
            DialogListRoadSigns=new ObservableCollection<DialogData_RoadSign>();
            ActRoadSignDataNumber = -1;
            // Must be created before the lists below, because they take their entries, the
            // mounting file path and the manual-height choice from it.
            RoadSignFile = new RoadSignFile(IsOnlyDialog,bitmap);
          
            
            // Four placement directions for a further sign relative to the previous one, while the
            // beam direction list below offers only left and right.
            ListAnordungsrichtung = new List<string>();
            ListAnordungsrichtung.Add(RoadSignFile.Selection_nach_unten);
            ListAnordungsrichtung.Add(RoadSignFile.Selection_nach_links);
            ListAnordungsrichtung.Add(RoadSignFile.Selection_nach_rechts);
            ListAnordungsrichtung.Add(RoadSignFile.Selection_integriert);

            ListRichtungRiegel = new List<string>();
            ListRichtungRiegel.Add(RoadSignFile.Selection_nach_links);
            ListRichtungRiegel.Add(RoadSignFile.Selection_nach_rechts);
            
            // Rotation presets: zero, a quarter turn either way and a half turn in the active
            // unit. For example, Gon gives 0, 100, -100, 200, and radians use the rounded values
            // 1.57 and 3.14.
            ListDrehwinkel = new List<double>(); ;
            ListDrehwinkel.Add(0.0);
            switch (CivilAngleTyp)
            {
                case AngleTyp.Grad:
                    ListDrehwinkel.Add(90.0);
                    ListDrehwinkel.Add(-90);
                    ListDrehwinkel.Add(180.0);
                    break;
                case AngleTyp.Gon:
                    ListDrehwinkel.Add(100.0);
                    ListDrehwinkel.Add(-100);
                    ListDrehwinkel.Add(200.0);
                    break;
                default:
                    ListDrehwinkel.Add(1.57);
                    ListDrehwinkel.Add(-1.57);
                    ListDrehwinkel.Add(3.14);
                    break;
            }
     
            ListLayer =Autocad_Functions.GetAllLayers();
            // The height list starts with the manual choice followed by the drawing's TIN surface
            // names; see GetAllDGM.
            ListHoehe =GetAllDGM();
            ListTextStyles =Autocad_Functions.GetAllStyles();
            // Fills ListBefestigung and ListBefestigungClass from the mounting file named by
            // RoadSignFile.
            GetAllBefestigung();
           
           ActRoadSignDataNumber = 0;

            // The master entry is created with the flag true, unlike the per-sign entries that
            // AddSign creates with false.
            dialogdata_roadsign = new DialogData_RoadSign(this,RoadSignFile, true);

            // Creates list entry 0 as a copy of the master, so the dialog opens with one sign in
            // DialogListRoadSigns.
            AddSign(true);
            dialogdata_roadsign.SetZeichenunterkante();
            // Modal call: execution stays here until the dialog window is closed.
            Application.ShowModalWindow(new RoadSignDialog(dialogdata_roadsign, this));
        }
        /// <summary>
        /// Returns the manual choice first, then the name of every TIN surface in the active Civil
        /// document, each name once in enumeration order. The transaction is only read from and is
        /// never committed.
        /// </summary>
        public ObservableCollection<string> GetAllDGM()
        {
            ObservableCollection < string > TinSurfaceList = new ObservableCollection<string>();
            TinSurfaceList.Add( RoadSignFile.Selection_manuell);
            using (Transaction acTrans = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                
                // s.GetObject without a transaction argument resolves through the top transaction
                // started just above.
                foreach (ObjectId s in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    // The comparison uses the exact runtime type name, so only TIN surfaces pass;
                    // any other surface type is skipped.
                    if ((s.GetObject(OpenMode.ForRead) as Surface).GetType().ToString().Equals( "Autodesk.Civil.DatabaseServices.TinSurface"))
                    {
                        TinSurface surface = acTrans.GetObject(s, OpenMode.ForRead) as TinSurface;

                        // The Contains check keeps a surface name from appearing twice in the
                        // list.
                        if (surface != null && TinSurfaceList.Contains(surface.Name) == false)
                        {
                            TinSurfaceList.Add(surface.Name);
                        }
                    }
                }
            }
            return TinSurfaceList;
        }

        /// <summary>
        /// Rebuilds both mounting lists from the UTF-8 mounting file. The first line is treated as
        /// a header and skipped, and every later line is parsed by BefestigungClass.
        /// ListBefestigungClass keeps every row, while ListBefestigung keeps each distinct
        /// Befestigung value once, in first-seen order. An empty or null file path leaves both
        /// lists empty.
        /// </summary>
        public void GetAllBefestigung()
        {
            ListBefestigung = new List<String>();
            ListBefestigungClass = new List<BefestigungClass>();
            char[] charSeparators = new char[] { ';' };
            string s;
            Boolean isFirst = true;
            if (string.IsNullOrEmpty(RoadSignFile.Befestigungdatei) == false)
            {
                using (StreamReader reader = new
                  StreamReader(RoadSignFile.Befestigungdatei, System.Text.Encoding.UTF8))
                {
                    // Peek returns -1 at end of stream; blank lines before that are still passed
                    // to BefestigungClass.
                    while (reader.Peek() >= 0)
                    {
                        s = reader.ReadLine();
                        // isFirst is true only for the first line read, which is the header.
                        if (!isFirst)
                        {
                            BefestigungClass befestigungClass = new BefestigungClass(RoadSignFile, s);
                            ListBefestigungClass.Add(befestigungClass);
                            if (ListBefestigung.Contains(befestigungClass.Befestigung) == false)
                            {
                                ListBefestigung.Add(befestigungClass.Befestigung);
                            }
                        }
                        isFirst = false;
                    }

                }
            }
        }

        /// <summary>
        /// Appends a new per-sign entry built from the master's current values. Afterwards the
        /// master is reset to its standard values, its image blocks are recreated and direction
        /// visibility is refreshed.
        /// </summary>
        public void AddSign(Boolean first=true)
        {
            DialogData_RoadSign neuesZeichen = new DialogData_RoadSign(this,RoadSignFile, false);
            // Clears the fresh entry first so that only the values copied from the master below
            // end up in it.
            neuesZeichen.CopyClear();
            
            // Count is taken before the Add, so it equals the new entry's index; with two entries
            // in the list the new one becomes index 2.
            ActRoadSignDataNumber = DialogListRoadSigns.Count;
            
            neuesZeichen.CopyRoadSign(dialogdata_roadsign);
            
            // Attributes are cleared after the copy so the new sign starts without the master's
            // attribute list.
            neuesZeichen.RoadSignAttributs.Clear();
            DialogListRoadSigns.Add(neuesZeichen);
            // The master is reset only after it has been copied, so the next AddSign again starts
            // from standard values.
            dialogdata_roadsign.SetListStandard(neuesZeichen,false);
            dialogdata_roadsign.SetStandard(false);
            dialogdata_roadsign.CreateAllImageBlocks();

            dialogdata_roadsign.SetVisibilityRixhtung();
        }

        /// <summary>
        /// Computes the next position ident in two passes. The first pass reads every direct
        /// reference of every block definition and keeps the largest number found after the
        /// Position prefix in BLOCKIDENT. Only references whose TYP is 2D-EINZEL or 2D-BEFESTIGUNG
        /// count. The second pass erases an existing definition named Schilderbruecke plus the new
        /// ident, so that CreateBefestigungBlock builds that definition again.
        /// </summary>
        public void NewRoadSignBlockIdent()
        {
            
            int maxId = 0;
            
            using (Transaction acTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                
                BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                
                // If the block table cannot be read, the method returns and RoadSignBlockIdent
                // keeps its previous value.
                if (acBlkTbl == null)
                {
                    return;
                }
                
                
                IEnumerator enumTable = acBlkTbl.GetEnumerator();
                while (enumTable.MoveNext())
                {
                    ObjectId id = (ObjectId)enumTable.Current;
                    BlockTableRecord btr1 = (BlockTableRecord)acTrans.GetObject(id, OpenMode.ForRead);

                    if (btr1 != null)
                    {
                        

                        // Direct references only, and erased references are skipped by the call's
                        // second argument.
                        foreach (ObjectId item1 in btr1.GetBlockReferenceIds(true, false))
                        {
                            BlockReference br1 = (BlockReference)acTrans.GetObject(item1, OpenMode.ForRead);
                            

                            // test marks references of the two TYP values counted here; text
                            // blocks with TYP "Text" carry BLOCKIDENT too but are ignored.
                            bool test = false;
                            string pos = "";
                            
                            foreach (ObjectId item in br1.AttributeCollection)
                            {
                                AttributeReference attribute = (AttributeReference)acTrans.GetObject(item, OpenMode.ForRead);
                                if (attribute.Tag.Equals(RoadSignFile.Attribut_BLOCKIDENT))
                                {
                                    pos = attribute.TextString;
                                }
                                if (attribute.Tag.Equals(RoadSignFile.Attribut_TYP))
                                {
                                    if (attribute.TextString.Equals("2D-EINZEL"))
                                    {
                                        test = true;
                                    }
                                }
                                if (attribute.Tag.Equals(RoadSignFile.Attribut_TYP))
                                {
                                    if (attribute.TextString.Equals("2D-BEFESTIGUNG"))
                                    {
                                        test = true;
                                    }
                                }
                                
                            }

                            if (test && pos.Length > 0)
                            {
                                try
                                {
                                    // Strips as many characters as the Position resource has and
                                    // parses the rest. A shorter value or a non-numeric rest
                                    // throws, and the empty catch skips that reference.
                                    string ba = pos.Substring(Properties.Resources.Position.Length);
                                    if (ba != null && ba.Length > 0)
                                    {
                                        int id1 = System.Convert.ToInt32(ba);
                                        maxId = Math.Max(maxId, id1);
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                    
                
                // The pass is read-only; the commit simply ends the transaction.
                acTrans.Commit();
            }
            
            
            // With no counted references maxId stays 0, so the first ident ends in 1; with idents
            // ending in 3 and 7 the new one ends in 8.
            maxId++;
            RoadSignBlockIdent = Properties.Resources.Position + maxId.ToString();
            // Same name that CreateBefestigungBlock will use for the mounting definition.
            string blkname= Properties.Resources.Schilderbruecke + RoadSignBlockIdent;
            using (Transaction acTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {

                BlockTable acBlkTbl;
                
                acBlkTbl = acTrans.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;

                if (acBlkTbl == null)
                {
                    return;
                }


                IEnumerator enumTable = acBlkTbl.GetEnumerator();
                while (enumTable.MoveNext())
                {
                    ObjectId id = (ObjectId)enumTable.Current;
                    // Every record is opened for write here because the matching one may be
                    // erased.
                    BlockTableRecord btr1 = (BlockTableRecord)acTrans.GetObject(id, OpenMode.ForWrite);
                    
                    if (btr1 != null)
                    {
                        if (btr1.Name.Equals(blkname))
                        {
                            try
                            {
                                // The loop stops at the first record with the matching name,
                                // whether the erase ran, was skipped or threw.
                                if (btr1.IsWriteEnabled)
                                {
                                    btr1.Erase();
                                }
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }


                acTrans.Commit();
            }
        }

        /// <summary>
        /// Imports the DWG block of every sign in the list into the active drawing, inside one
        /// document lock and one transaction. Missing files produce a message per sign and do not
        /// stop the loop. It needs DWGDir, which CreateSign sets before calling it.
        /// </summary>
        public void ImportBloecke()
        {
            Document dwg_act = Application.DocumentManager.MdiActiveDocument;
            using (dwg_act.LockDocument())
            {
                // Stores the transaction and open tables in the shared fields, because CreateGrey
                // works through ta and _blocktable.
                using (ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    // The block table is opened for write since CreateGrey may add grey
                    // definitions to it.
                    _blocktable = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite)
                        as BlockTable;

                    _modelTableRecord = _blocktable[BlockTableRecord.ModelSpace]
                        .GetObject(OpenMode.ForWrite) as BlockTableRecord;


                    foreach (DialogData_RoadSign roadsign in dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns)
                    {
                        // Three locations are tried in turn: DWGDir itself, DWGDir/../de/DWG and
                        // DWGDir/../../DE/de/DWG, each followed by the sign's DWG file name.
                        var file = DWGDir + Path.DirectorySeparatorChar + roadsign.ImageBlock.RoadSignData.DWG;

                        if (!File.Exists(file))
                        {
                            file = DWGDir + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar + "DWG" + Path.DirectorySeparatorChar
                                       + roadsign.ImageBlock.RoadSignData.DWG;
                        }

                        if (!File.Exists(file))
                        {
                            file = DWGDir + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar + "DE" + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar + "DWG" 
                                + Path.DirectorySeparatorChar + roadsign.ImageBlock.RoadSignData.DWG;
                        }

                        if (!File.Exists(file))
                        {
                            // Reached only when none of the three paths exists; that sign gets no
                            // imported block.
                            System.Windows.MessageBox.Show(Properties.Resources.Blocknicht);
                        }
                        else
                        {
                            // Imports the block named in the sign's image block from the found
                            // file, passing the country part of the road-sign file.
                            Autocad_Functions.ImportBlocks(roadsign.ImageBlock.Block, file, dialogdata_roadsign.RoadSignFile.CountryPart);
                            // The grey variant is built after the import, because CreateGrey
                            // copies the block definition that has just arrived.
                            if (roadsign.StatusGrey)
                            {
                                CreateGrey(roadsign.ImageBlock.Block);
                            }
                        }
                    }
                    _modelTableRecord.UpdateAnonymousBlocks();
                    // One commit for all imports; an exception before it leaves the transaction
                    // uncommitted when it is disposed.
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Draws the whole assembly: it computes the orientation from the first entry and imports
        /// the blocks, then places each sign in a single transaction. Along the way it keeps anchor
        /// points for stacking, draws the mounting block for bridge types above 4 and finally
        /// shifts the left and right groups along the beam.
        /// </summary>
        public void CreateSign()
        {
            //************ ImportBlocks *******************
            DialogData_RoadSign roadSign = dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[0];

           
            // DWGDir must be set before ImportBloecke is called below.
            DWGDir = Path.GetDirectoryName(dialogdata_roadsign.RoadSignFile.RoadSigndatei)
                     + Path.DirectorySeparatorChar + "DWG";


            // Sign numbering restarts at 1 for each CreateSign run.
            RoadSignBlockMember = 1;


            Point3d center = Point3d.Origin;
            // angle orients the sign blocks and the group shift, and angle1 orients the mounting
            // block; they differ only when the beam points right.
            var angle = roadSign.PositionierungswinkelRadian;
            var angle1 = roadSign.PositionierungswinkelRadian;



            // The Winkel choice rotates both angles: unsichtbar adds π, gegenFahrbahnmitte
            // subtracts π/2 and zurFahrbahnmitte adds π/2, each wrapped by NormAngle. For example,
            // 0.5 rad with zurFahrbahnmitte becomes about 2.07 rad.
            if (roadSign.Winkel.Equals(RoadSignFile.Selection_unsichtbar))
            {
                angle = MathFunctions.NormAngle(angle + Math.PI);
                angle1 = MathFunctions.NormAngle(angle1 + Math.PI);
            }

            if (roadSign.Winkel.Equals(RoadSignFile.Selection_gegenFahrbahnmitte))
            {
                angle = MathFunctions.NormAngle(angle - Math.PI / 2);
                angle1 = MathFunctions.NormAngle(angle1 - Math.PI / 2);
            }

            if (roadSign.Winkel.Equals(RoadSignFile.Selection_zurFahrbahnmitte))
            {
                angle = MathFunctions.NormAngle(angle + Math.PI / 2);
                angle1 = MathFunctions.NormAngle(angle1 + Math.PI / 2);
            }

            // A beam pointing right only turns the mounting by π, so the bridge is drawn on the
            // other side while the signs keep their orientation.
            if (roadSign.RichtungRiegel != null && roadSign.RichtungRiegel.Equals(RoadSignFile.Selection_nach_rechts))
            {
                angle1 = MathFunctions.NormAngle(angle1 + Math.PI);
            }



            // Free positioning takes the coordinates from the master dialog data; otherwise the
            // first list entry's coordinates are used.
            if (roadSign.Positionierung.Equals(RoadSignFile.Selection_Frei))
            {
                dialogdata_roadsign.AlignmentName = "freiePosition"; //Nenne die Achse "freie Position"
                center = new Point3d(dialogdata_roadsign.Rechtswert,dialogdata_roadsign.Hochwert, dialogdata_roadsign.HoeheGelaende);
            }
            else
            {
                center = new Point3d(roadSign.Rechtswert, roadSign.Hochwert, roadSign.HoeheGelaende);
            }


            //Merkerpunkte
            Point3d act = new Point3d(center.X, center.Y, center.Z);
            // The three anchors for signs placed below, left and right of the previous one all
            // start at the base point. mitte is not reassigned later, so every sign facing the
            // road centre starts from this base point.
            Point3d left = new Point3d(center.X, center.Y, center.Z);
            Point3d right = new Point3d(center.X, center.Y, center.Z);
            Point3d mitte = new Point3d(center.X, center.Y, center.Z);
            // Filled by Get_B_H for each sign before it is drawn.
            double breite = 0;
            double hoehe = 0;


            // References and text/table object ids of the left and right branches are collected so
            // that Versetzen can move them after all signs exist.
            List<BlockReference> listrefunten = new List<BlockReference>();
            List<BlockReference> listrefnachlinks = new List<BlockReference>();
            List<BlockReference> listrefnachrechts = new List<BlockReference>();
            List<ObjectId> listattunten = new List<ObjectId>();
            List<ObjectId> listattnachlinks = new List<ObjectId>();
            List<ObjectId> listattnachrechts = new List<ObjectId>();
            // Running sums of the sign heights on each branch, used for the final shift.
            double versatznachlinks = 0.0;
            double versatznachrechts = 0.0;


            // Runs and commits its own transaction first, so the imported definitions exist before
            // references to them are created below.
            ImportBloecke();

            // The first entry's placed flag decides where the mounting goes and whether the final
            // group shift happens.
            Boolean isPlaced = dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[0].IsPlaced;
            
            
            Document dwg_act = Application.DocumentManager.MdiActiveDocument;
            using (dwg_act.LockDocument())
            {
                SignBridge signbridge = null;
                // Reassigns the shared transaction and tables; every helper called inside this
                // block draws through them.
                using (ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    _blocktable = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite)
                        as BlockTable;

                    _modelTableRecord = _blocktable[BlockTableRecord.ModelSpace]
                        .GetObject(OpenMode.ForWrite) as BlockTableRecord;

                    Boolean isLast = false;
                    for (int i = 0; i < dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns.Count; i++)
                    {
                        DialogData_RoadSign roadsign = dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[i];

                        // An already placed sign uses its stored draw origin with z = terrain
                        // height plus mounting height. An unplaced later sign takes the anchor for
                        // its direction, and signs facing the road centre use mitte instead. A
                        // direction matching none of these keeps center as the previous
                        // CreateSignBlock call left it.
                        if (roadsign.IsPlaced)
                        {
                            center = new Point3d(roadsign.OriginDrawPoint.X, roadsign.OriginDrawPoint.Y,
                                roadsign.HoeheGelaende + roadsign.Befestigunghoehe);
                        }
                        else if (i > 0)
                        {
                            //***Vector und act holen
                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_unten))
                            {
                                center = new Point3d(act.X, act.Y, act.Z);
                            }

                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_links))
                            {
                                center = new Point3d(left.X, left.Y, left.Z);
                            }

                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_rechts))
                            {
                                center = new Point3d(right.X, right.Y, right.Z);
                            }
                            if (roadsign.Winkel.Equals(RoadSignFile.Selection_zurFahrbahnmitte) || roadsign.Winkel.Equals(RoadSignFile.Selection_gegenFahrbahnmitte))
                            {
                                center = new Point3d(mitte.X, mitte.Y, mitte.Z);   
                            }
                        }


                        // Only the first entry creates the SignBridge, and mounting types above 4
                        // get a mounting block. When the first entry is placed, that block goes to
                        // its stored Rechtswert/Hochwert/terrain height; otherwise it goes to the
                        // current center.
                        if (i == 0)
                        {
                            signbridge = new SignBridge(roadsign, false);
                            if (signbridge.Typ > 4)
                            { 
                                Point3d point = new Point3d(center.X, center.Y, center.Z);
                                if (isPlaced)
                                {
                                    point = new Point3d(roadsign.Rechtswert, roadsign.Hochwert, roadsign.HoeheGelaende);
                                }
                                CreateBefestigungBlock(roadsign, point, angle1, signbridge);

                            }
                        }

                        // isLast becomes true only on the final iteration.
                        if (i == dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns.Count-1)
                        {
                            isLast = true;
                        }
                        
                        
                        // hoehe and breite are overwritten by reference for this sign.
                        roadsign.Get_B_H(ref hoehe,ref breite, true);
                        roadsign.RoadSignBlockMember = RoadSignBlockMember;
                        List<ObjectId> colRef = new List<ObjectId>();
                        // center is passed by reference, and the value it holds after the call
                        // becomes the anchor stored below.
                        BlockReference brf = CreateSignBlock(roadsign, ref center, angle,
                            roadsign.PositionierungswinkelRadian,breite, hoehe, isLast,colRef);



                        //Berechnung merkPunkt
                        if (roadsign.Winkel.Equals(RoadSignFile.Selection_zurFahrbahnmitte) || roadsign.Winkel.Equals(RoadSignFile.Selection_gegenFahrbahnmitte))
                        {
                        }
                        else
                        {

                            
                            // Only the anchor of the sign's own direction is moved, so for example
                            // a left sign does not change where the next sign below goes.
                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_unten))
                            {
                                act = new Point3d(center.X, center.Y, center.Z);
                            }

                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_links))
                            {
                                left = new Point3d(center.X, center.Y, center.Z);
                            }

                            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_rechts))
                            {
                                right = new Point3d(center.X, center.Y, center.Z);
                            }
                        }

                        if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_links))
                        {
                            // Only visible and invisible left signs count toward the left offset
                            // and join the group that gets shifted.
                            if (roadsign.Winkel.Equals(RoadSignFile.Selection_sichtbar) || roadsign.Winkel.Equals(RoadSignFile.Selection_unsichtbar))
                            {
                            versatznachlinks = versatznachlinks + hoehe;
                            listrefnachlinks.Add(brf);
                                    foreach (ObjectId o in colRef)
                                    {
                                        listattnachlinks.Add(o);
                                    }

                                }
                                
                        }

                        if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_rechts))
                        {
                            // The right branch follows the same rule as the left.
                            if (roadsign.Winkel.Equals(RoadSignFile.Selection_sichtbar) || roadsign.Winkel.Equals(RoadSignFile.Selection_unsichtbar))
                            {
                                versatznachrechts = versatznachrechts + hoehe;
                            listrefnachrechts.Add(brf);
                                foreach (ObjectId o in colRef)
                                {
                                    listattnachrechts.Add(o);
                                }

                            }
                        }
                            _modelTableRecord.UpdateAnonymousBlocks();
                        // The member counter advances once per list entry, placed or not.
                        RoadSignBlockMember++;
                    }

                    // For bridge types above 4 that were not placed earlier, each group is shifted
                    // to centre it on the beam. The left group moves by -(LaengeRiegel - left
                    // heights)/2: a 6-unit beam with 2 units of signs gives -2. The right group
                    // uses +(LaengeRiegel - right heights)/2, and a group whose value stays 0 does
                    // not move.
                    if (signbridge.Typ > 4 && !isPlaced )
                {
                    DialogData_RoadSign roadsign = dialogdata_roadsign.CreateRoadSign.DialogListRoadSigns[0];
                    double v1 = 0;
                    double v2 = 0;
                    if (roadsign.RichtungRiegel.Equals(RoadSignFile.Selection_nach_links))
                    {
                            v1 = -(signbridge.LaengeRiegel - versatznachlinks) / 2;
                    }
                        if (roadsign.RichtungRiegel.Equals(RoadSignFile.Selection_nach_rechts))
                        {
                            v2 = +(signbridge.LaengeRiegel - versatznachrechts) / 2;
                        }
                        Versetzen(listrefnachlinks, listattnachlinks, angle, v1);
                        Versetzen(listrefnachrechts, listattnachrechts, angle, v2);
                    }
                    // Single commit for all signs, the mounting and the shifts; an exception
                    // before it leaves everything uncommitted.
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Moves each reference and each extra object by versatz along the direction angleblock,
        /// that is by (cos·versatz, sin·versatz). For angle 0 and versatz -2, X decreases by 2. The
        /// OriginX/OriginY attribute texts are raised by the same amounts so they still match the
        /// new position.
        /// </summary>
        public void Versetzen(List<BlockReference> listrefnachlinks, List<ObjectId> listattnachlinks,
            double angleblock, double versatz)
        {
            foreach (BlockReference br in listrefnachlinks)
            {
                // Setting Position requires the reference to be open for write in the current
                // transaction.
                br.Position = new Point3d(br.Position.X + Math.Cos(angleblock)*versatz, br.Position.Y + Math.Sin(angleblock) * versatz, br.Position.Z);
                foreach (ObjectId item in br.AttributeCollection)
                {
                    // Attributes are opened through the shared transaction ta.
                    AttributeReference attribute = (AttributeReference)ta.GetObject(item, OpenMode.ForWrite);
                    if (RoadSignFile.Attribut_OriginY.Equals(attribute.Tag))
                    {
                        double di= Autocad_Functions.ToDouble(attribute.TextString);
                        di += Math.Sin(angleblock) * versatz;
                        // The value is written with a dot decimal separator whatever the current
                        // culture.
                        attribute.TextString = di.ToString().Replace(",",".");
                    }
                    if (RoadSignFile.Attribut_OriginX.Equals(attribute.Tag))
                    {
                        double di = Autocad_Functions.ToDouble(attribute.TextString);
                        di += Math.Cos(angleblock) * versatz;
                        attribute.TextString = di.ToString().Replace(",", ".");
                    }
                }
            }

            foreach (ObjectId item in listattnachlinks)
            {
                // Null ids in the list are skipped.
                if (item.Equals(ObjectId.Null) == false)
                {
                    Entity br = (Entity)ta.GetObject(item, OpenMode.ForWrite);

                    // The type is decided from the entity's ToString text: block references are
                    // moved through Position, and everything else is treated as an attribute
                    // reference and displaced by a matrix.
                    if (br.ToString().Contains("BlockReference"))
                    {
                        BlockReference j = (BlockReference)br;
                        j.Position = new Point3d(j.Position.X + Math.Cos(angleblock) * versatz,
                        j.Position.Y + Math.Sin(angleblock) * versatz, j.Position.Z);
                    }
                    else
                    {
                        AttributeReference attribute = (AttributeReference)br;

                        Vector3d vec = new Vector3d(Math.Cos(angleblock) * versatz, Math.Sin(angleblock) * versatz, 0);
                        attribute.TransformBy(Matrix3d.Displacement(vec));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the mounting definition once per name and inserts a reference to it. The
        /// definition holds the plan-view outlines of the beam plus base and post footprints at the
        /// origin, and optionally at p0 (second post, one beam length back along angle) and p02
        /// (third post). Types 8 and 9 add a third post and a second beam segment; types 7, 11 and
        /// 12 drop the second post; types 10 and 11 add a segment forward of the origin.
        /// </summary>
        public void CreateBefestigungBlock(DialogData_RoadSign roadsign, Point3d position,double angle, SignBridge signbridge)
        {
            string blkname = Properties.Resources.Schilderbruecke + RoadSignBlockIdent;
            Boolean is2 = true;
            Boolean is3 = false;

            switch (signbridge.Typ)
            {
                case 8:
                case 9:
                    is3 = true;
                    break;
                case 7:
                case 11:
                case 12:
                    is2 = false;
                    break;
                default:
                    break;
            }

            BlockTableRecord newBlockTableRecord;
            if (!_blocktable.Has(blkname))
            {
                newBlockTableRecord = new BlockTableRecord();
                newBlockTableRecord.Name = blkname;
                _blocktable.Add(newBlockTableRecord);
                ta.AddNewlyCreatedDBObject(newBlockTableRecord, added: true);
                // l is the beam length plus the post cross-section, and l2 adds the second beam
                // length as well.
                double l =signbridge.LaengeRiegel + signbridge.Querschnitt;
                double l2 = signbridge.LaengeRiegel + signbridge.LaengeRiegel2 + signbridge.Querschnitt;

                Point3d p0 = new Point3d(-Math.Cos(angle) * signbridge.LaengeRiegel, -Math.Sin(angle) * signbridge.LaengeRiegel, 0);
                Point3d p02 = new Point3d(-Math.Cos(angle) * (signbridge.LaengeRiegel + signbridge.LaengeRiegel2), -Math.Sin(angle) * (signbridge.LaengeRiegel + signbridge.LaengeRiegel2), 0);


                // p3 sits half a post cross-section forward of the origin along angle; the beam
                // outline starts there.
                Point3d p3 = new Point3d(Math.Cos(angle) * signbridge.Querschnitt / 2, Math.Sin(angle) * signbridge.Querschnitt / 2, 0);
                double b21 = signbridge.Querschnitt2;
                // Round posts use Querschnitt as the beam width too; the value is clamped to at
                // least 0.01 so the outline never collapses to a line.
                if (signbridge.QuerschnittTyp.Equals(RoadSignFile.Selection_rund))
                {
                    b21 = signbridge.Querschnitt;
                }
                if (b21 < 0.01)
                {
                    b21 = 0.01;
                }

                // Example with angle 0, LaengeRiegel 5, Querschnitt 0.2 and width 0.3: p3 = (0.1,
                // 0), p1 = (0.1, 0.15), p2 = (0.1, -0.15), l = 5.2, p11 = (-5.1, 0.15), p12 =
                // (-5.1, -0.15) and p0 = (-5, 0).
                Point3d p1 = new Point3d(p3.X + Math.Cos(angle + Math.PI / 2) * b21 / 2,
                    p3.Y + Math.Sin(angle + Math.PI / 2) * b21 / 2, 0);
                Point3d p2 = new Point3d(p3.X - Math.Cos(angle + Math.PI / 2) * b21 / 2,
                    p3.Y - Math.Sin(angle + Math.PI / 2) * b21 / 2, 0);
                Point3d p11 = new Point3d(p1.X - Math.Cos(angle) * l, p1.Y - Math.Sin(angle) * l, 0);
                Point3d p12 = new Point3d(p2.X - Math.Cos(angle) * l, p2.Y - Math.Sin(angle) * l, 0);
                CreateDraufsicht(newBlockTableRecord, p1, p2, p11, p12);

                // The second beam segment continues from the end of the first, out to length l2.
                if (signbridge.Typ == 8 ||
                    signbridge.Typ == 9)
                {
                    Point3d p21 = new Point3d(p1.X - Math.Cos(angle) * l2, p1.Y - Math.Sin(angle) * l2, 0);
                    Point3d p22 = new Point3d(p2.X - Math.Cos(angle) * l2, p2.Y - Math.Sin(angle) * l2, 0);
                    CreateDraufsicht(newBlockTableRecord, p11, p12, p21, p22);
                }

                // This segment runs forward from p1/p2 by LaengeRiegel2, on the opposite side from
                // the main beam.
                if (signbridge.Typ == 11 ||
                    signbridge.Typ == 10)
                {
                    Point3d p21 = new Point3d(p1.X + Math.Cos(angle) * signbridge.LaengeRiegel2,
                        p1.Y + Math.Sin(angle) * signbridge.LaengeRiegel2, 0);
                    Point3d p22 = new Point3d(p2.X + Math.Cos(angle) * signbridge.LaengeRiegel2,
                        p2.Y + Math.Sin(angle) * signbridge.LaengeRiegel2, 0);
                    CreateDraufsicht(newBlockTableRecord, p1, p2, p21, p22);
                }

                // Base footprints are drawn at each post position, either round with the base
                // cross-section as diameter or rectangular.
                if (signbridge.SockelTyp.Equals(RoadSignFile.Selection_rund))
                {
                    CreateSockelrund(newBlockTableRecord, new Point3d(0, 0, 0), signbridge.QuerschnittSockel / 2);

                    if (is2) CreateSockelrund(newBlockTableRecord, p0, signbridge.QuerschnittSockel / 2);
                    if (is3) CreateSockelrund(newBlockTableRecord, p02, signbridge.QuerschnittSockel / 2);
                }

                if (signbridge.SockelTyp.Equals(RoadSignFile.Selection_rechteckig))
                {
                    CreateRechteck(newBlockTableRecord, new Point3d(0, 0, 0), angle, signbridge.QuerschnittSockel, signbridge.QuerschnittSockel2);
                    if (is2) CreateRechteck(newBlockTableRecord, p0, angle, signbridge.QuerschnittSockel, signbridge.QuerschnittSockel2);
                    if (is3) CreateRechteck(newBlockTableRecord, p02, angle, signbridge.QuerschnittSockel, signbridge.QuerschnittSockel2);
                }

                // Post cross-sections are then drawn at the same positions, on top of the base
                // footprints.
                if (signbridge.QuerschnittTyp.Equals(RoadSignFile.Selection_rund))
                {

                    CreateSockelrund(newBlockTableRecord, new Point3d(0, 0, 0), signbridge.Querschnitt / 2);

                    if (is2) CreateSockelrund(newBlockTableRecord, p0, signbridge.Querschnitt / 2);
                    if (is3) CreateSockelrund(newBlockTableRecord, p02, signbridge.Querschnitt / 2);
                }

                if (signbridge.QuerschnittTyp.Equals(RoadSignFile.Selection_rechteckig))
                {
                    CreateRechteck(newBlockTableRecord, new Point3d(0, 0, 0), angle, signbridge.Querschnitt, signbridge.Querschnitt2);

                    if (is2) CreateRechteck(newBlockTableRecord, p0, angle, signbridge.Querschnitt, signbridge.Querschnitt2);
                    if (is3) CreateRechteck(newBlockTableRecord, p02, angle, signbridge.Querschnitt, signbridge.Querschnitt2);
                }

                newBlockTableRecord.UpdateAnonymousBlocks();
                // After these downgrades the block table and the new definition are only open for
                // read; the lookup below needs no more.
                _blocktable.DowngradeOpen();
                newBlockTableRecord.DowngradeOpen();
            }

            // Re-reads the definition by name, which also covers the case where it already existed
            // and nothing above ran.
            newBlockTableRecord = (BlockTableRecord)_blocktable[blkname].GetObject(OpenMode.ForRead);

            using (BlockReference blockRef = new BlockReference(position, newBlockTableRecord.ObjectId))
            {
                blockRef.SetDatabaseDefaults();
                blockRef.Visible = true;

                blockRef.Position = position;

                blockRef.Layer = roadsign.Layer;

                _modelTableRecord.AppendEntity(blockRef);
                ta.AddNewlyCreatedDBObject(blockRef, true);
                ObjectId txtid = Autocad_Functions.GetTextStyle(ta, "");
                // The BLOCKIDENT attribute together with TYP "2D-BEFESTIGUNG" is what
                // NewRoadSignBlockIdent reads back when it looks for the highest ident.
                SetNetAttributs(blockRef, position, RoadSignBlockIdent, RoadSignFile.Attribut_BLOCKIDENT, txtid,
                    dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, "2D-BEFESTIGUNG", RoadSignFile.Attribut_TYP, txtid,
                    dialogdata_roadsign.LayerAttribute);
                // Numbers are stored with a dot decimal separator; like all attributes from
                // SetNetAttributs they are hidden by default.
                SetNetAttributs(blockRef, position, roadsign.Befestigunghoehe.ToString().Replace(",", "."), RoadSignFile.Attribut_Befestigunghoehe, txtid,
                    dialogdata_roadsign.LayerAttribute);

                SetNetAttributs(blockRef, position, roadsign.BefestigungClass.Gesamtname,
                    RoadSignFile.Attribut_BefestigungClass, txtid, dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, roadsign.Befestigung, RoadSignFile.Attribut_Befestigung, txtid, dialogdata_roadsign.LayerAttribute);

                SetNetAttributs(blockRef, position, roadsign.HoeheGelaende.ToString().Replace(",", "."), RoadSignFile.Attribut_HoeheGelaende, txtid, dialogdata_roadsign.LayerAttribute);

                SetNetAttributs(blockRef, position, roadsign.Winkel.ToString(), RoadSignFile.Attribut_Winkel, txtid, dialogdata_roadsign.LayerAttribute);
                // The stored easting and northing are those of the insertion point, not of the
                // first sign.
                SetNetAttributs(blockRef, position, position.X.ToString().Replace(",", "."), RoadSignFile.Attribut_Rechtswert, txtid, dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, position.Y.ToString().Replace(",", "."), RoadSignFile.Attribut_Hochwert, txtid, dialogdata_roadsign.LayerAttribute);
            }
        }

        /// <summary>
        /// Appends four separate lines forming the closed outline p1→p2→p4→p3→p1, so p1/p2 form one
        /// short side and p3 lies opposite p1.
        /// </summary>
        public void CreateDraufsicht(BlockTableRecord blockDef, Point3d p1, Point3d p2, Point3d p3, Point3d p4)
        {
            Line line = new Line(p1, p2);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);

            line = new Line(p2, p4);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);

            line = new Line(p4, p3);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);

            line = new Line(p3, p1);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
        }

        /// <summary>
        /// Adds a circle with radius d in the XY plane; callers pass half a cross-section.
        /// </summary>
        public void CreateSockelrund(BlockTableRecord blockDef, Point3d p,double d)
        {

            
            Circle line = new Circle(p, new Vector3d(0, 0, 1), d);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
        }


        /// <summary>
        /// Adds four lines forming a rectangle centred on pA, with side b1 along angle and side b2
        /// across it. For pA at the origin, angle 0, b1 = 2 and b2 = 1, the corners are (1, ±0.5)
        /// and (-1, ±0.5).
        /// </summary>
        public void CreateRechteck(BlockTableRecord blockDef,Point3d pA, double angle, double b1, double b2)
        {
            Point3d midA = new Point3d(pA.X + Math.Cos(angle) * b1 / 2, pA.Y + Math.Sin(angle) * b1 / 2, 0);
            Point3d midE = new Point3d(pA.X - Math.Cos(angle) * b1 / 2, pA.Y - Math.Sin(angle) * b1 / 2, 0);

            Point3d A1 = new Point3d(midA.X + Math.Cos(angle + Math.PI / 2) * b2 / 2, midA.Y + Math.Sin(angle + Math.PI / 2) * b2 / 2, 0);
            Point3d A2 = new Point3d(midA.X - Math.Cos(angle + Math.PI / 2) * b2 / 2, midA.Y - Math.Sin(angle + Math.PI / 2) * b2 / 2, 0);

            Point3d E1 = new Point3d(midE.X - Math.Cos(angle + Math.PI / 2) * b2 / 2, midE.Y - Math.Sin(angle + Math.PI / 2) * b2 / 2, 0);
            Point3d E2 = new Point3d(midE.X + Math.Cos(angle + Math.PI / 2) * b2 / 2, midE.Y + Math.Sin(angle + Math.PI / 2) * b2 / 2, 0);

            Line line = new Line(A1, A2);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
            line = new Line(A2, E1);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
            line = new Line(E1, E2);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
            line = new Line(E2, A1);
            blockDef.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
        }

        /// <summary>
        /// Creates a grey copy of definition blkname under blkname plus the grey suffix, unless
        /// that copy exists already or the source is missing. Every valid, non-erased entity of the
        /// source is cloned, and its colour is converted by ConvertToGrey using the entity's layer.
        /// It uses the shared ta and _blocktable, which must be open for write.
        /// </summary>
        public void CreateGrey(string blkname)
        {
            

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            string blkname2 = blkname + RoadSignFile.Selection_grau;
            
            if (_blocktable.Has(blkname2) == false)
            {
                if (_blocktable.Has(blkname))
                {
                    foreach (var item in _blocktable)
                    {
                        BlockTableRecord btr = (BlockTableRecord)ta.GetObject(item, OpenMode.ForRead, false);
                        // check for Autocad's internal blocks, which have a *TBlockName
                        if (!btr.IsAnonymous && (btr.IsLayout == false))
                        {
                            if (btr.Name.Equals(blkname))
                            {
                                BlockTableRecord newBlockTableRecord=new BlockTableRecord();
                                newBlockTableRecord.Name = blkname2;
                                _blocktable.Add(newBlockTableRecord);
                                ta.AddNewlyCreatedDBObject(newBlockTableRecord, added: true);
                                foreach (ObjectId idEnt in btr)
                                {
                                    // A failure on one entity is swallowed, so the grey copy may
                                    // lack entities that could not be cloned.
                                    try
                                    {
                                        if (idEnt.IsValid && !idEnt.IsErased)
                                        {
                                            Entity entNew = ((Entity)ta.GetObject(idEnt, OpenMode.ForWrite).Clone());
                                            newBlockTableRecord.AppendEntity(entNew);
                                            ta.AddNewlyCreatedDBObject(entNew, true);
                                            entNew.Color = Autocad_Functions.ConvertToGrey(entNew.Color, entNew.Layer);
                                            ta.AddNewlyCreatedDBObject(entNew, true);
                                            newBlockTableRecord.UpdateAnonymousBlocks();
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                               // Returns after the first matching definition; the records already
                               // checked were disposed on the way.
                               return;
                            }
                        }

                        btr.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Builds a block named blkname holding the sign's text lines stacked from the top, inserts
        /// it at position plus vector rotated by angle, adds its id to colRef and returns a stack
        /// length. The first pass sums one line step per drawn line: text height
        /// (BeschriftungshoeheStatus/10, or BeschriftungshoeheVKZ/10 for the block name) plus
        /// dpoint. The second pass draws the lines from drawVector downward by the same steps.
        /// </summary>
        public double CreateVKZText(string blkname, Point3d position, Vector3d vector, DialogData_RoadSign roadsign, ObjectId idtext, double angle, Text_List text_list, List<ObjectId> colRef)
        {
            ObservableCollection<Text_Data> textList = text_list.TextList;
            ObservableCollection<Zusatzdateien> zusatzdateien = text_list.Zusatzdateien;

            BlockTable acBlkTbl;
            BlockTableRecord acBlkTblRec = null;
            ObjectId blkRecId = ObjectId.Null;
            BlockTableRecord destinationBlockTableRecord;
            
            // Requires an open top transaction; the block table and model space are opened for
            // write through it.
            acBlkTbl = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite)
                       as BlockTable;

            acBlkTblRec = acBlkTbl[BlockTableRecord.ModelSpace]
                .GetObject(OpenMode.ForWrite) as BlockTableRecord;

            

            destinationBlockTableRecord = new BlockTableRecord();
            destinationBlockTableRecord.Name = blkname;
            // BlockTable.Add throws when the name already exists. In that case the existing
            // definition with this name is erased and the new one is added again.
            try
            {
                acBlkTbl.Add(destinationBlockTableRecord);
            }
            catch
            {
                IEnumerator enumTable = acBlkTbl.GetEnumerator();
                while (enumTable.MoveNext())
                {
                    ObjectId id = (ObjectId)enumTable.Current;
                    BlockTableRecord btr1 = (BlockTableRecord)ta.GetObject(id, OpenMode.ForWrite);

                    if (btr1.Name.Equals(blkname))
                    {
                        try
                        {
                            if (btr1.IsWriteEnabled)
                            {
                                btr1.Erase();
                            }

                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
                acBlkTbl.Add(destinationBlockTableRecord);
            }



            ta.AddNewlyCreatedDBObject(destinationBlockTableRecord, added: true);

            // The sign's own text style replaces idtext only when a style id is found for it.
            ObjectId idt = Autocad_Functions.GetTextStyle(ta, roadsign.TextStyle);
            if (idt.Equals(ObjectId.Null) == false)
            {
                idtext = idt;
            }
            // Line gap: with BeschriftungshoeheStatus 2.5, dpoint = 0.1 and the text height is
            // 0.25, so each step is 0.35.
            double dpoint = 2 * roadsign.BeschriftungshoeheStatus / 50;

            double maxlength = 0;
            double vectorskip = 0;

            try
            {
                foreach (Text_Data d in textList)
                {
                    if (d.Drawing)
                    {
                        switch (d.InternalName)
                        {

                            case "Status":
                                if (d.Drawing)
                                {
                                    vectorskip += roadsign.BeschriftungshoeheStatus / 10 + dpoint;
                                }
                                break;
                            case "Groesse":
                                if (d.Drawing)
                                {
                                    vectorskip += roadsign.BeschriftungshoeheStatus / 10 + dpoint;

                                }
                                break;
                            case "Blockname":
                                if (d.Drawing)
                                {
                                    vectorskip += roadsign.BeschriftungshoeheVKZ / 10 + dpoint;

                                }
                                break;
                            default:
                                if (d.InBox == false && d.Drawing)
                                {
                                    if (d.InternalName.Length > 0)
                                    {
                                        vectorskip += roadsign.BeschriftungshoeheStatus / 10 + dpoint;
                                    }
                                }
                                break;
                        }
                    }
                }

            // For signs placed below, drawing starts half the stack above the insertion point and
            // half the stack is returned: three steps of 0.35 give 1.05 total, so drawVector
            // starts at 0.525. Left and right signs start at 0 and return the full stack.
            double startVector = vectorskip/2;
            maxlength = startVector;
            double drawVector = vectorskip/2;

            
            
            if (roadsign.Richtung.Equals(RoadSignFile.Selection_nach_links) || roadsign.Richtung.Equals(RoadSignFile.Selection_nach_rechts))
            { drawVector = 0.0;
            maxlength = vectorskip;
            }

                Point3d drawVector2 = new Point3d(0, 0, 0);


            vectorskip = 0;
            int i = 0;
                foreach (Text_Data d in textList)
                {
                    if (d.Drawing)
                    {
                        switch (d.InternalName)
                        {
                            case "Station":
                                break;
                            case "Status":
                                if (d.Drawing)
                                {
                                    // Texts are created at the block origin with top-left
                                    // justification and then moved down to the current drawVector.
                                    CreateVKZText(destinationBlockTableRecord,
                                    drawVector2, roadsign.LayerBeschriftung, roadsign.Status, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext, AttachmentPoint.TopLeft).TransformBy(Matrix3d.Displacement(new Vector3d(0, drawVector, 0)));
                                    drawVector = drawVector - (roadsign.BeschriftungshoeheStatus / 10 +
                                                       dpoint);
                                }

                                break;
                            case "Groesse":
                                if (d.Drawing)
                                {
                                    CreateVKZText(destinationBlockTableRecord,
                                        drawVector2, roadsign.LayerBeschriftung, roadsign.ZeichenGroesseString, roadsign.BeschriftungshoeheStatus / 10,
                                        idtext, AttachmentPoint.TopLeft).TransformBy(Matrix3d.Displacement(new Vector3d(0, drawVector, 0)));
                                    drawVector = drawVector - (roadsign.BeschriftungshoeheStatus / 10 +
                                                               dpoint);
                                }

                                break;
                            case "Blockname":
                                if (d.Drawing)
                                {
                                    // The drawn block name starts at the last character of the VKZ
                                    // marker when the marker is found; otherwise the whole name is
                                    // drawn.
                                    string text = roadsign.ImageBlock.Block;
                                    int index = text.IndexOf(Properties.Resources.VKZ);
                                    if (index >= 0)
                                    { text = text.Substring(index + Properties.Resources.VKZ.Length - 1); }
                                   CreateVKZText(destinationBlockTableRecord,
                                        drawVector2, roadsign.LayerBeschriftung,
                                        text, roadsign.BeschriftungshoeheVKZ / 10,
                                        idtext, AttachmentPoint.TopLeft).TransformBy(Matrix3d.Displacement(new Vector3d(0, drawVector, 0)));

                                    drawVector = drawVector - (roadsign.BeschriftungshoeheVKZ / 10 +
                                                               dpoint);
                                }

                                break;
                            default:
                                if (d.InBox == false)
                                {
                                    string text = "";
                                    if (d.Drawing)
                                    {
                                        if (d.InternalName.Length > 0)
                                        {
                                            // i counts every non-boxed default entry, drawn or
                                            // empty, and indexes Zusatzdateien in the same order.
                                            // An index past its end throws, and the catch below
                                            // ends the text output there.
                                            text = zusatzdateien[i].Data;
                                            CreateVKZText(destinationBlockTableRecord,
                                                drawVector2, roadsign.LayerBeschriftung,
                                                text, roadsign.BeschriftungshoeheStatus / 10,
                                                idtext, AttachmentPoint.TopLeft).TransformBy(Matrix3d.Displacement(new Vector3d(0, drawVector, 0)));
                                            drawVector = drawVector - (roadsign.BeschriftungshoeheStatus / 10 +
                                                                       dpoint);

                                        }
                                    }

                                    i++;
                                }

                                break;
                        }
                    }
                }
            }
            catch
            {

            }

            acBlkTblRec.UpdateAnonymousBlocks();
            acBlkTbl.DowngradeOpen();
            destinationBlockTableRecord.DowngradeOpen();
            // Only X and Y of the offset vector are applied.
            position = new Point3d(position.X+vector.X, position.Y+vector.Y, position.Z);


            BlockTableRecord newBlockTableRecord = (BlockTableRecord)acBlkTbl[blkname].GetObject(OpenMode.ForRead);

            using (BlockReference blockRef = new BlockReference(position, newBlockTableRecord.ObjectId))
            {
                blockRef.SetDatabaseDefaults();
                blockRef.Visible = true;

                blockRef.Position = position;
                blockRef.Rotation = angle;

                blockRef.Layer = roadsign.LayerBeschriftung;
                
                
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                // Annotative references receive every annotation scale defined in the drawing.
                if (blockRef.Annotative == AnnotativeStates.True)
                {
                    foreach (ObjectContext oc in db.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES"))
                    {
                        Autodesk.AutoCAD.Internal.ObjectContexts.AddContext(blockRef, oc);
                    }
                }

                acBlkTblRec.AppendEntity(blockRef);
                ta.AddNewlyCreatedDBObject(blockRef, true);
                SetNetAttributs(blockRef, position, RoadSignBlockIdent, RoadSignFile.Attribut_BLOCKIDENT, idtext,
                    dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, roadsign.RoadSignBlockMember.ToString(), RoadSignFile.Attribut_BlOCKMEMBER, idtext,
                dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, blkname, RoadSignFile.Attribut_ZEICHEN, idtext,
                    dialogdata_roadsign.LayerAttribute);

                // TYP "Text" marks this reference as a text block; NewRoadSignBlockIdent does not
                // count it.
                SetNetAttributs(blockRef, position, "Text", RoadSignFile.Attribut_TYP, idtext,
                dialogdata_roadsign.LayerAttribute);
                // Added to colRef so that Versetzen can move this block together with its sign.
                colRef.Add(blockRef.ObjectId);
                return maxlength;
            }
        }

        /// <summary>
        /// Builds a bordered table block with one row per entry counted by CountTable, inserts it
        /// at position rotated by angle and adds its id to colRef. With zero rows it returns before
        /// anything is created. Each drawn entry consumes one row, whether or not it prints text,
        /// in the order of TextList.
        /// </summary>
        public void CreateTableText(string blkname, Point3d position,
            DialogData_RoadSign roadsign, ObjectId idtext, double angle,Text_List text_list, List<ObjectId> colRef)
        {
            

            int rowcount = text_list.CountTable();
            if (rowcount <= 0)
            {
                return;
            }

            ObservableCollection<Text_Data> textList = text_list.TextList;

            BlockTable acBlkTbl;
            BlockTableRecord acBlkTblRec = null;
            
            acBlkTbl = HostApplicationServices.WorkingDatabase.BlockTableId.GetObject(OpenMode.ForWrite)
                       as BlockTable;

            acBlkTblRec = acBlkTbl[BlockTableRecord.ModelSpace]
                .GetObject(OpenMode.ForWrite) as BlockTableRecord;

            BlockTableRecord destinationBlockTableRecord;

            destinationBlockTableRecord = new BlockTableRecord();
            destinationBlockTableRecord.Name = blkname;
            try
            {
                // Same duplicate-name handling as the text block: an existing definition of this
                // name is erased and the new one added again.
                acBlkTbl.Add(destinationBlockTableRecord);
            }
            catch
            {
                IEnumerator enumTable = acBlkTbl.GetEnumerator();
                while (enumTable.MoveNext())
                {
                    ObjectId id = (ObjectId)enumTable.Current;
                    BlockTableRecord btr1 = (BlockTableRecord)ta.GetObject(id, OpenMode.ForWrite);

                    if (btr1.Name.Equals(blkname))
                    {
                        try
                        {
                            if (btr1.IsWriteEnabled)
                            {
                                btr1.Erase();
                            }

                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
                acBlkTbl.Add(destinationBlockTableRecord);
            }



            ta.AddNewlyCreatedDBObject(destinationBlockTableRecord, added: true);

            ObjectId idt = Autocad_Functions.GetTextStyle(ta, roadsign.TextStyle);
            if (idt.Equals(ObjectId.Null) == false)
            {
                idtext = idt;
            }



            try
            {

                // Each row is two text heights tall. With 3 rows and BeschriftungshoeheStatus 2.5
                // the table is 1.5 high; i = 1, 3, 5 places texts at y = -0.25, -0.75, -1.25, the
                // row centres, with a 0.125 left margin.
                double tableHeight = rowcount * 2 * roadsign.BeschriftungshoeheStatus / 10;

                Point3d drawVector2 = new Point3d(0, 0, 0);
                double maxlength = 0;

                int i = 1;
                foreach (Text_Data d in textList)
                {
                    if (d.Drawing)
                    {
                        switch (d.InternalName)
                        {


                            case "Station":
                                string pap = "Stat.";
                                if (roadsign.Positionierung.Equals(RoadSignFile.Selection_Achse))
                                {
                                    // Along an alignment the station is printed as
                                    // kilometre+remainder: 12345.678 becomes "Stat. 12+345.678".
                                    // Other positioning prints just "Stat.". HalteStation must
                                    // have a value, otherwise the catch ends the table content.
                                    int ia = (int)(roadsign.HalteStation.Value / 1000);
                                    pap = "Stat. " + ia.ToString() + "+";
                                    double test0 = (roadsign.HalteStation.Value - (ia * 1000));
                                    pap += (Math.Round(test0, 3)).ToString().Replace(",", ".");
                                }


                                var iemv = CreateVKZText(destinationBlockTableRecord,
                                    drawVector2, roadsign.LayerBeschriftung,
                                    pap, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext);
                                // Station sets maxlength directly, while every other row takes the
                                // maximum with it.
                                maxlength = (iemv.GeometricExtents.MaxPoint.X - iemv.GeometricExtents.MinPoint.X);
                                iemv.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus/20, -i * tableHeight/(2*rowcount), 0)));
                                i += 2;
                                break;
                            case "Bodenfreiheit":
                                // Ground clearance is rounded to two decimals and printed with a
                                // comma separator.
                                string valueb = Math.Round(roadsign.Zeichenunterkante, 2).ToString().Replace(".", ",");
                                var iemb = CreateVKZText(destinationBlockTableRecord,
                                    drawVector2, roadsign.LayerBeschriftung,
                                    valueb, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext, AttachmentPoint.MiddleLeft);
                                maxlength = Math.Max(iemb.GeometricExtents.MaxPoint.X - iemb.GeometricExtents.MinPoint.X, maxlength);
                                iemb.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus / 20, -i * tableHeight / (2 * rowcount), 0)));
                                i += 2;
                                break;
                            case "Rohrlänge":
                                string valuel = Math.Round(roadsign.BefestigungClass.Laenge,2).ToString().Replace(".",",");
                                var iemv0 = CreateVKZText(destinationBlockTableRecord,
                                    drawVector2, roadsign.LayerBeschriftung,
                                    valuel, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext, AttachmentPoint.MiddleLeft);
                                maxlength = Math.Max(iemv0.GeometricExtents.MaxPoint.X - iemv0.GeometricExtents.MinPoint.X, maxlength);
                                iemv0.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus / 20, -i * tableHeight / (2 * rowcount), 0)));
                                i += 2;
                                break;
                            case "Rohrdurchmesser":
                                
                                // Diameter rows convert L1 (and L2 for non-round sections) with
                                // dChangeToUnit: L1 = 0.0761 at factor 1000 prints 76,1, and a
                                // rectangular section prints as "L1 x L2".
                                string value = Math.Round(roadsign.BefestigungClass.L1*dChangeToUnit,2).ToString().Replace(".",",");

                                if (roadsign.BefestigungClass.BefestigungsQuerschnitt.Equals(RoadSignFile
                                    .Selection_rund) == false)
                                {
                                    value += " x " + (Math.Round(roadsign.BefestigungClass.L2 *dChangeToUnit,2)).ToString().Replace(".", ",");
                                }
                                var iem = CreateVKZText(destinationBlockTableRecord,
                                    drawVector2,roadsign.LayerBeschriftung,
                                    value, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext,AttachmentPoint.MiddleLeft);
                                maxlength = Math.Max(iem.GeometricExtents.MaxPoint.X - iem.GeometricExtents.MinPoint.X,maxlength);
                                iem.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus / 20, -i * tableHeight / (2 * rowcount), 0)));
                                i += 2;
                                break;
                            case "Rohrtyp":

                                string value2 = roadsign.BefestigungClass.Material;

                                var iem2 = CreateVKZText(destinationBlockTableRecord,
                                    drawVector2, roadsign.LayerBeschriftung,
                                    value2, roadsign.BeschriftungshoeheStatus / 10,
                                    idtext, AttachmentPoint.MiddleLeft);
                                maxlength = Math.Max(iem2.GeometricExtents.MaxPoint.X - iem2.GeometricExtents.MinPoint.X, maxlength);
                                iem2.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus / 20, -i * tableHeight / (2 * rowcount), 0)));
                                i += 2;
                                break;
                            case "Fundamenttyp":

                                
                                // Accessories mentioning SOCKEL give X, and HUELSE or HÜLSE give
                                // Y, which wins when both appear. With neither, no text is drawn
                                // but the row still consumes its slot.
                                string value3 = "";
                                if (roadsign.Zubehoer != null)
                                {
                                    if (roadsign.Zubehoer.ToUpper().Contains("SOCKEL"))
                                    {
                                        value3 = "X";
                                    }

                                    if (roadsign.Zubehoer.ToUpper().Contains("HUELSE") || roadsign.Zubehoer.ToUpper().Contains("HÜLSE"))
                                    {
                                        value3 = "Y";
                                    }
                                }

                                if (value3.Length > 0)
                                {
                                    var iem3 = CreateVKZText(destinationBlockTableRecord,
                                        drawVector2,roadsign.LayerBeschriftung,
                                        value3, roadsign.BeschriftungshoeheStatus / 10,
                                        idtext, AttachmentPoint.MiddleLeft);
                                    maxlength =Math.Max(iem3.GeometricExtents.MaxPoint.X - iem3.GeometricExtents.MinPoint.X, maxlength);
                                    iem3.TransformBy(Matrix3d.Displacement(new Vector3d(roadsign.BeschriftungshoeheStatus / 20, -i * tableHeight / (2 * rowcount), 0)));
                                }

                                i += 2;
                                break;
                        }
                    }
                }

                // Adds a margin of half a text height on each side of the widest text.
                maxlength += 2 * roadsign.BeschriftungshoeheStatus / 20;


                // s, e, w and n are the corners of the outer frame; the row lines below are copies
                // of the top edge moved down.
                Point3d s = new Point3d(0, 0, 0);
                Point3d e = new Point3d(0, -tableHeight, 0);
                Point3d n = new Point3d(maxlength, 0, 0);
                Point3d w = new Point3d(maxlength, -tableHeight, 0);
                CreateTableLine(destinationBlockTableRecord, s, e, roadsign.LayerBeschriftung);
                CreateTableLine(destinationBlockTableRecord, e, w, roadsign.LayerBeschriftung);
                CreateTableLine(destinationBlockTableRecord, w, n, roadsign.LayerBeschriftung);
                CreateTableLine(destinationBlockTableRecord, n, s, roadsign.LayerBeschriftung);

         

                // Separators are drawn at multiples of tableHeight/rowcount, at most five, so
                // tables with more than six rows get no further separator lines.
                if (rowcount > 1)
                {
                    CreateTableLine(destinationBlockTableRecord, s, n, roadsign.LayerBeschriftung).TransformBy(Matrix3d.Displacement(new Vector3d(0, -tableHeight / rowcount, 0)));
                }
                if (rowcount > 2)
                {
                    CreateTableLine(destinationBlockTableRecord, s, n, roadsign.LayerBeschriftung).TransformBy(Matrix3d.Displacement(new Vector3d(0, -(2*tableHeight / rowcount), 0)));
                }
                if (rowcount > 3)
                {
                    CreateTableLine(destinationBlockTableRecord, s, n, roadsign.LayerBeschriftung).TransformBy(Matrix3d.Displacement(new Vector3d(0, -(3*tableHeight / rowcount), 0)));
                }
                if (rowcount > 4)
                {
                    CreateTableLine(destinationBlockTableRecord, s, n, roadsign.LayerBeschriftung).TransformBy(Matrix3d.Displacement(new Vector3d(0, -(4*tableHeight / rowcount), 0)));
                }

                if (rowcount > 5)
                {
                    CreateTableLine(destinationBlockTableRecord, s, n, roadsign.LayerBeschriftung).TransformBy(Matrix3d.Displacement(new Vector3d(0, -(5*tableHeight / rowcount), 0)));
                }

            }
            catch
            {

            }


            acBlkTblRec.UpdateAnonymousBlocks();
            acBlkTbl.DowngradeOpen();
            destinationBlockTableRecord.DowngradeOpen();
            BlockTableRecord btrTable = (BlockTableRecord)acBlkTbl[blkname].GetObject(OpenMode.ForRead);

            using (BlockReference blockRef = new BlockReference(position, btrTable.ObjectId))
            {
                blockRef.SetDatabaseDefaults();
                blockRef.Visible = true;

                blockRef.Position = position;
                blockRef.Rotation = angle;
                blockRef.Layer = roadsign.LayerBeschriftung;
                
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                if (blockRef.Annotative == AnnotativeStates.True)
                {
                    foreach (ObjectContext oc in db.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES"))
                    {
                        Autodesk.AutoCAD.Internal.ObjectContexts.AddContext(blockRef, oc);
                    }
                }

                acBlkTblRec.AppendEntity(blockRef);
                ta.AddNewlyCreatedDBObject(blockRef, true);
                SetNetAttributs(blockRef, position, RoadSignBlockIdent, RoadSignFile.Attribut_BLOCKIDENT, idtext,
                    dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, roadsign.RoadSignBlockMember.ToString(), RoadSignFile.Attribut_BlOCKMEMBER, idtext,
                dialogdata_roadsign.LayerAttribute);
                SetNetAttributs(blockRef, position, blkname, RoadSignFile.Attribut_ZEICHEN, idtext,
                    dialogdata_roadsign.LayerAttribute);

                SetNetAttributs(blockRef, position, "Text", RoadSignFile.Attribut_TYP, idtext,
                dialogdata_roadsign.LayerAttribute);
                colRef.Add(blockRef.ObjectId);

            }
        }

        /// <summary>
        /// Creates an attribute reference at pos with the given tag, value, text style and layer,
        /// hidden unless visible is true, and appends it to the reference's attribute collection.
        /// It is static, so it does not use the shared transaction.
        /// </summary>
        public static void SetNetAttributs(BlockReference blockRef, Point3d pos, string sValue, string sTag,
            ObjectId txtid, string slayer, bool visible = false)
        {
            AttributeReference objAtrRef = new AttributeReference(pos, sValue, sTag, txtid);
            objAtrRef.TextString = sValue; // change Tag Here With Your TextString
            objAtrRef.Tag = sTag; // As Name Value Here With Your Value of the textstring for use
            objAtrRef.Layer = slayer;
            objAtrRef.Visible = visible;
            blockRef.AttributeCollection.AppendAttribute(objAtrRef);
        }

        /// <summary>
        /// Adds one single-line text to the given definition at pos, with rotation 0 because the
        /// block reference carries the rotation. It returns the text so callers can measure its
        /// extents and move it into place.
        /// </summary>
        public DBText CreateVKZText(BlockTableRecord newBlockTableRecord,
            Point3d pos,
            string layer, string text, double hoehe, ObjectId idtext,
            AttachmentPoint attach = AttachmentPoint.MiddleLeft)
        {
            
            

            DBText _Datenverzeichnis = new DBText();
            _Datenverzeichnis.SetDatabaseDefaults();
            _Datenverzeichnis.TextString = text;
            _Datenverzeichnis.Height = hoehe;
            _Datenverzeichnis.Position = pos;
            _Datenverzeichnis.TextStyleId = idtext;
            _Datenverzeichnis.Rotation = 0;
            _Datenverzeichnis.Layer = layer;
            _Datenverzeichnis.Justify = attach;


            
                newBlockTableRecord.AppendEntity(_Datenverzeichnis);
                ta.AddNewlyCreatedDBObject(_Datenverzeichnis, true);
           
            return _Datenverzeichnis;
        }

        /// <summary>
        /// Adds a line on the given layer to the definition and returns it so callers can move
        /// copies, such as the table row separators.
        /// </summary>
        public Line CreateTableLine(BlockTableRecord newBlockTableRecord, Point3d pos1,
            Point3d pos2,
            string layer)
        {
            Line line = new Line(pos1,pos2);
            line.SetDatabaseDefaults();
            line.Layer = layer;

            newBlockTableRecord.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);

            return line;
        }
    }
}
