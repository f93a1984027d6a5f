/*
 * Holds the editable state of one pipe-network row: a Civil 3D structure, optionally the pipe
 * connected to it, and the catalog, material, size, elevation and slope values offered for both
 * through data binding. SetData fills a row from drawing objects. GetAllPartDimension2Material and
 * the two SetDimensions methods read the drawing's parts lists inside short read-only transactions
 * to fill the choice lists. Setters raise PropertyChanged so bound controls refresh. All rows
 * share one NetWorkData: its ModifyDialogType selects the height, slope or profile behaviour, its
 * AlleAendern flag pushes edits to every row in StructureList, and its IsCopy flag mutes side
 * effects while Copy builds a detached row.
 */
using AutoCAD.Extensions.Geometry;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using NLog;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using civilApp = Autodesk.Civil.ApplicationServices.CivilApplication;
using TELNERIO.ModifyPipeNetwork.Helpers;
using Autodesk.AutoCAD.Runtime;

namespace TELNERIO.ModifyPipeNetwork
{
    /// <summary>
    /// One row of the network dialog; DimVisible and DimVisible_Schacht only ever receive the
    /// strings "Visible" or "Collapsed" here, and they decide whether the pipe-side and
    /// structure-side size pickers are shown.
    /// </summary>
    public class StructureData : INotifyPropertyChanged
    {
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Leaves NetWorkData null and PipeList unassigned, so setters that read NetWorkData
        /// (slope, pipe invert, cross-section and layer values) need NetWorkData set before they
        /// are used.
        /// </summary>
        public StructureData()
        {
            NetWorkData = null;
        }
        /// <summary>
        /// PipeList starts as an empty list; every other value keeps its default until SetData or
        /// Copy fills it.
        /// </summary>
        public StructureData(NetWorkData networkdata)
        {
            NetWorkData = networkdata;
            PipeList = new List<ObjectId>();
        }
        /// <summary>
        /// Quell Daten
        /// </summary>
        public NetWorkData NetWorkData { get; set; }
        /// <summary>
        /// Schachtname der aktuellen Struktur
        /// </summary>
        public string StructureDataName { get; set; }
        /// <summary>
        /// Schachtname der Struktur auf der gegenüber liegenden Seite des aktuellen Objektes
        /// </summary>
        public string StructurePrevName { get; set; }
        /// <summary>
        /// Punkt der Struktur
        /// </summary>
        public Point3d StructurePoint { get; set; }
        /// <summary>
        /// Linien Typ der Haltung dieser Struktur
        /// Lauf oder Anstichrohr
        /// </summary>
        public PipeSubEntityType LineType { get; set; }
        /// <summary>
        /// Backing fields for properties declared further down; the two height strings are
        /// refreshed by the PrePipeH and PrePipeHLast setters rather than parsed back.
        /// </summary>
        private bool isAbzweig;
        private string stringprePipeH;
        private string stringprePipeHLast;
        private double prePipeH;
        private ObjectId structureid;
        private ObjectId prevStructureId;
        private ObjectId prevpipeid;
        private string pipeName;
        /// <summary>
        /// These simple setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged; only the elevation, rotation and slope properties further down compare before
        /// notifying.
        /// </summary>
        public string PipeName { get => pipeName; set { pipeName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PipeName")); } }
        private string partDescription;
        public string PartDescription { get => partDescription; set { partDescription = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PartDescription")); } }
        private ObservableCollection<string> dimensions;
        /// <summary>
        /// Dimensions and Materials belong to this row and are cleared and refilled by
        /// SetDimensions and GetAllPartDimension2Material.
        /// </summary>
        public ObservableCollection<string> Dimensions { get => dimensions; set { dimensions = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dimensions")); } }
        private ObservableCollection<string> katalogs;
        /// <summary>
        /// SetData assigns NetWorkData.Katalogs itself, not a copy, so rows filled that way and
        /// their copies share one catalog list.
        /// </summary>
        public ObservableCollection<string> Katalogs { get => katalogs; set { katalogs = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Katalogs")); } }
        private ObservableCollection<string> materials;
        public ObservableCollection<string> Materials { get => materials; set { materials = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Materials")); } }
        private string material;
        /// <summary>
        /// Name des verwendeten Materials
        /// </summary>
        public string Material
        {
            get => material;
            set
            {
                material = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Material"));
            }
        }
        private string dimension;
        public string Dimension { get => dimension; set { dimension = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dimension")); } }
        private string visibleSchacht;
        public string VisibleSchacht { get => visibleSchacht; set { visibleSchacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VisibleSchacht")); } }
        private string visibleSohlhoehe;
        public string VisibleSohlhoehe { get => visibleSohlhoehe; set { visibleSohlhoehe = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VisibleSohlhoehe")); } }
        private string dimVisible;
        public string DimVisible { get => dimVisible; set { dimVisible = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DimVisible")); } }
        private string katalog_Schacht;
        /// <summary>
        /// The _Schacht properties mirror the pipe-side ones for the structure: their lists hold
        /// structure-type part families and their sizes instead of pipe-type ones.
        /// </summary>
        public string Katalog_Schacht { get => katalog_Schacht; set { katalog_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Katalog_Schacht")); } }
        private ObservableCollection<string> dimensions_Schacht;
        public ObservableCollection<string> Dimensions_Schacht { get => dimensions_Schacht; set { dimensions_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dimensions_Schacht")); } }
        private ObservableCollection<string> katalogs_Schacht;
        public ObservableCollection<string> Katalogs_Schacht { get => katalogs_Schacht; set { katalogs_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Katalogs_Schacht")); } }
        private ObservableCollection<string> materials_Schacht;
        public ObservableCollection<string> Materials_Schacht { get => materials_Schacht; set { materials_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Materials_Schacht")); } }
        private string material_Schacht;
        public string Material_Schacht { get => material_Schacht; set { material_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Material_Schacht")); } }
        private string dimension_Schacht;
        public string Dimension_Schacht { get => dimension_Schacht; set { dimension_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dimension_Schacht")); } }
        private string dimVisible_Schacht;
        public string DimVisible_Schacht { get => dimVisible_Schacht; set { dimVisible_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DimVisible_Schacht")); } }
        private bool changeslope;
        /// <summary>
        /// ChangeSlope marks rows that take part when a slope edit is pushed to all rows; SetData
        /// sets it from its change argument.
        /// </summary>
        public bool ChangeSlope { get => changeslope; set { changeslope = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ChangeSlope")); } }
        private bool change_Schacht;
        /// <summary>
        /// SetData copies its change argument here except in Profiles mode, and forces it to true
        /// for a row without a pipe.
        /// </summary>
        public bool Change_Schacht { get => change_Schacht; set { change_Schacht = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Change_Schacht")); } }
        private double sohlhoehe;
        public double Sohlhoehe
        {
            get => sohlhoehe;
            set
            {
                // Only a change beyond the fifth decimal is taken. Setting the value also writes
                // its three-decimal text, whose setter parses it back, so the stored number ends
                // rounded: 12.3456 becomes text "12.346", which sets 12.346, whose text is
                // unchanged, so the loop stops there.
                if (Math.Round(value, 5) != Math.Round(sohlhoehe, 5))
                {
                    sohlhoehe = value;
                    StringSohlhoehe = Convert.ToString(Math.Round(sohlhoehe, 3));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sohlhoehe"));
                }
            }
        }
        private string stringsohlhoehe;
        public string StringSohlhoehe { get => stringsohlhoehe; set { if (value != stringsohlhoehe) { stringsohlhoehe = value; Sohlhoehe = Convert.ToDouble(stringsohlhoehe); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringSohlhoehe")); } } }
        /// <summary>
        /// Writing these public fields directly skips the notification, the text sync and the slope
        /// update that the SohlhoehePipe properties perform.
        /// </summary>
        public double sohlhoehePipe;
        public string stringsohlhoehePipe;
        public double SohlhoehePipe
        {
            get => sohlhoehePipe; set
            {
                // Holds the pipe invert at the end SetData picked. As with Sohlhoehe, the nested
                // text round trip leaves the field rounded to three decimals before the lines
                // below read it.
                if (Math.Round(value, 5) != Math.Round(sohlhoehePipe, 5))
                {
                    sohlhoehePipe = value;
                    StringSohlhoehePipe = Convert.ToString(Math.Round(sohlhoehePipe, 3));
                    if (NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
                    {
                        // In Hoehe mode the pipe height at that end is the invert plus half the
                        // inner height: invert 99.85 with inner height 0.30 gives PrePipeH 100.00.
                        if (PrevPipeId != ObjectId.Null)
                        {
                            PrePipeH = sohlhoehePipe + Getdm();
                        }
                    }
                    // Runs in every mode, but recalculates the slope only in Hoehe mode with a
                    // pipe; in other modes it only raises the Sohlhoehe notification.
                    ChangeSlopeFromSohl(sohlhoehePipe);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SohlhoehePipe"));
                }
            }
        }
        /// <summary>
        /// Typing "99.8512" stores that text, sets SohlhoehePipe to 99.8512, whose setter rewrites
        /// the text as "99.851" and sets 99.851; the slope is then computed twice, both times from
        /// 99.851.
        /// </summary>
        public string StringSohlhoehePipe { get => stringsohlhoehePipe; set { if (value != stringsohlhoehePipe) { stringsohlhoehePipe = value; SohlhoehePipe = Convert.ToDouble(stringsohlhoehePipe); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringSohlhoehePipe")); } } }
        public string stringRotation;
        /// <summary>
        /// Plain text with no link to a numeric rotation.
        /// </summary>
        public string StringRotation { get => stringRotation; set { if (value != stringRotation) { stringRotation = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringRotation")); } } }
        private double newrotation;
        public double Newrotation
        {
            get => newrotation;
            set
            {
                // Writes the rounded text to StringNewrotation; that setter does not parse back,
                // so the text-to-number direction does not exist for rotation.
                if (Math.Round(value, 5) != Math.Round(newrotation, 5))
                {
                    newrotation = value;
                    StringNewrotation = Convert.ToString(Math.Round(newrotation, 3));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Newrotation"));
                }
            }
        }
        private string stringnewrotation;
        public string StringNewrotation { get => stringnewrotation; set { if (value != stringnewrotation) { stringnewrotation = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringNewrotation")); } } }

        private ObservableCollection<string> list_Querschnitte;
        /// <summary>
        /// Liste der zur Verfügung stehenden Querschnitte
        /// </summary>
        public ObservableCollection<string> List_Querschnitte
        {
            get => list_Querschnitte; set
            {
                list_Querschnitte = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("List_Querschnitte"));
            }
        }
        private string name_Querschnitt;
        /// <summary>
        /// Name des aktuell gewählten Querschnittes
        /// </summary>
        public string Name_Querschnitt
        {
            get => name_Querschnitt; set
            {
                name_Querschnitt = value;
                // With AlleAendern on, the flag is cleared so that each row's nested setter only
                // stores the value instead of looping over all rows again, then restored; each row
                // raises its own notification, and this row is assigned twice if it is in
                // StructureList.
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Name_Querschnitt = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name_Querschnitt"));
            }
        }
        private double dicke_Obere_Bettungsschicht;
        /// <summary>
        /// Dicke der oberen Bettungsschicht
        /// </summary>
        public double Dicke_Obere_Bettungsschicht
        {
            get => dicke_Obere_Bettungsschicht; set
            {
                dicke_Obere_Bettungsschicht = value;
                // Same broadcast pattern as Name_Querschnitt; the setter stores the value even
                // when it is unchanged.
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Dicke_Obere_Bettungsschicht = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dicke_Obere_Bettungsschicht"));
            }
        }
        private double dicke_Untere_Bettungsschicht;
        /// <summary>
        /// Dicke der unteren Bettungsschicht
        /// </summary>
        public double Dicke_Untere_Bettungsschicht
        {
            get => dicke_Untere_Bettungsschicht; set
            {
                dicke_Untere_Bettungsschicht = value;
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Dicke_Untere_Bettungsschicht = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dicke_Untere_Bettungsschicht"));
            }
        }
        private double dicke_Abdeckung;
        /// <summary>
        /// Dicke der Abdeckung / Überdeckung
        /// </summary>
        public double Dicke_Abdeckung
        {
            get => dicke_Abdeckung; set
            {
                dicke_Abdeckung = value;
                // Same broadcast pattern as Name_Querschnitt.
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Dicke_Abdeckung = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dicke_Abdeckung"));
            }
        }
        private double hoehe_Stassenaufbau;
        /// <summary>
        /// Höhe des Straßenaufbaues
        /// </summary>
        public double Hoehe_Stassenaufbau
        {
            get => hoehe_Stassenaufbau; set
            {
                hoehe_Stassenaufbau = value;
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Hoehe_Stassenaufbau = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Hoehe_Stassenaufbau"));
            }
        }
        private bool bodenverbesserungsschicht;
        /// <summary>
        /// Zusätzliche Bodenverbesserungsschicht Ja / Nein
        /// </summary>
        public bool Bodenverbesserungsschicht
        {
            get => bodenverbesserungsschicht; set
            {
                bodenverbesserungsschicht = value;
                // Same broadcast pattern; the thickness property below is stored whatever this
                // flag holds.
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Bodenverbesserungsschicht = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bodenverbesserungsschicht"));
            }
        }
        private double dicke_Bodenverbesserungsschicht;
        /// <summary>
        /// Wenn "Bodenverbesserungsschicht" == true dann wird die Dicke gespeichert 
        /// </summary>
        public double Dicke_Bodenverbesserungsschicht
        {
            get => dicke_Bodenverbesserungsschicht; set
            {
                dicke_Bodenverbesserungsschicht = value;
                if (NetWorkData.AlleAendern)
                {
                    NetWorkData.AlleAendern = false;
                    foreach (StructureData sd in NetWorkData.StructureList)
                    {
                        sd.Dicke_Bodenverbesserungsschicht = value;
                    }
                    NetWorkData.AlleAendern = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dicke_Bodenverbesserungsschicht"));
            }
        }
        /// <summary>
        /// Recomputes the pipe slope after the invert at one end changes, keeping PrePipeHLast as
        /// the fixed height at the other end and using the pipe's horizontal length from its opened
        /// database object.
        /// </summary>
        public void ChangeSlopeFromSohl(double sohlhoehePipe)
        {
            if (NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
            {
                if (PrevPipeId != ObjectId.Null)
                {
                    using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        // Getdm opens its own transaction on the active document's database while
                        // this one is still open.
                        double dm = Getdm();
                        PrePipeH = sohlhoehePipe + dm;
                        double procent = 1.0;
                        // The sign is negative when the edited end lies higher than the other end.
                        // Example: PrePipeH 101.0, PrePipeHLast 100.5, length 50 gives ratio 0.01
                        // and sign -1.
                        if (PrePipeH > PrePipeHLast)
                        {
                            procent = -1.0;
                        }
                        Pipe pipe = tr.GetObject(PrevPipeId, OpenMode.ForRead) as Pipe;
                        // This first assignment always uses percent; for "%" the switch repeats
                        // the same value and the equality check in Slope makes it a no-op, but for
                        // other units this transient value runs the Slope setter's side effects
                        // before being replaced.
                        Slope = Math.Abs((PrePipeH - prePipeHLast) / pipe.StartPoint.Distance2dTo(pipe.EndPoint)) * 100.0 * procent;
                        switch (Slopeunit)
                        {
                            case "%":
                                Slope = procent * Math.Abs((PrePipeH - prePipeHLast) / pipe.StartPoint.Distance2dTo(pipe.EndPoint)) * 100.0;
                                break;
                            case "‰":
                                // With the example above this gives -10 per mille, against -1.0
                                // percent.
                                Slope = procent * Math.Abs((PrePipeH - prePipeHLast) / pipe.StartPoint.Distance2dTo(pipe.EndPoint)) * 1000.0;
                                break;
                            default:
                                // Any other unit means the 1:n form, the reciprocal of the ratio:
                                // the example gives -100. A ratio at or below 0.00001 stores 0
                                // instead of a huge n.
                                if (Math.Abs(Math.Abs((PrePipeH - prePipeHLast) / pipe.StartPoint.Distance2dTo(pipe.EndPoint))) > 0.00001)
                                {
                                    Slope = procent / Math.Abs((PrePipeH - prePipeHLast) / pipe.StartPoint.Distance2dTo(pipe.EndPoint));
                                }
                                else
                                {
                                    Slope = 0.0;
                                }
                                break;
                        }

                        // The transaction only read the pipe, so committing changes nothing in the
                        // drawing.
                        tr.Commit();
                    }
                }
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sohlhoehe"));
        }
        private double slope;
        /// <summary>
        /// Gefälle Wert
        /// </summary>
        public double Slope
        {
            // Exact comparison: any difference, however small, runs the full update below.
            get => slope; set
            {
                if (value != slope)
                {
                    slope = value;
                    // RoundSlope's setter may push the rounded value back into Slope, so by the
                    // next line the field can already hold the three-decimal value.
                    RoundSlope = Math.Round(slope, 3);
                    // While Copy builds a row, only the value, RoundSlope and the notification are
                    // updated; text, propagation and network updates are skipped.
                    if (!this.NetWorkData.IsCopy)
                    {
                        SlopeText = Math.Round(slope, 3).ToString() + Slopeunit;
                        if (NetWorkData != null)
                        {
                            // AlleAendern is not cleared here, so each updated row repeats this
                            // loop; the cascade stops because rows that already hold the value
                            // fail the equality check. Only rows with ChangeSlope set follow.
                            if (NetWorkData.AlleAendern)
                            {
                                if (NetWorkData.StructureList != null)
                                {
                                    foreach (StructureData sd in NetWorkData.StructureList)
                                    {
                                        if (sd.ChangeSlope)
                                        {
                                            sd.Slope = slope;
                                        }
                                    }
                                }
                            }
                        }
                        if (NetWorkData != null)
                        {
                            // In Gefaelle mode a slope change also updates the structures through
                            // NetWorkData; the descriptions are refreshed in every mode.
                            if (NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
                            {
                                NetWorkData.SetSchacht();
                            }
                            NetWorkData.SetDescription();
                        }
                    }
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Slope"));
                }
            }
        }
        private double roundslope;
        /// <summary>
        /// Annäherung des Gefälle Wertes als Double
        /// </summary>
        public double RoundSlope
        {
            get => roundslope; set
            {
                // Compares at three decimals. Once NetWorkData.AlleDatenGesammelt is set, the
                // rounded value is written back into Slope, so Slope 2.34567 ends as 2.346; before
                // that, the rounded copy only feeds the display.
                if (Math.Round(value, 3) != Math.Round(roundslope, 3))
                {
                    roundslope = value;
                    if (NetWorkData.AlleDatenGesammelt)
                    {
                        Slope = roundslope;
                    }
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RoundSlope"));
                }
            }
        }
        private string slopetext;
        /// <summary>
        /// Gefälle Wert mit Einheit als String
        /// </summary>
        public string SlopeText
        {
            get => slopetext; set
            {
                if (value != slopetext)
                {
                    slopetext = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SlopeText"));
                }
            }
        }
        /// <summary>
        /// "%" and "‰" scale by 100 and 1000; any other value is read as the 1:n form by GetAngle
        /// and ChangeSlopeFromSohl.
        /// </summary>
        private string slopeunit;
        /// <summary>
        /// Einheit des Gefälles
        /// </summary>
        public string Slopeunit { get => slopeunit; set { slopeunit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Slopeunit")); } }
        private string katalog;
        /// <summary>
        /// Name des verwendeten Katalog
        /// </summary>
        public string Katalog { get => katalog; set { katalog = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Katalog")); } }
        private string description;
        /// <summary>
        /// Beschreibung der Struktur und Entwässerungselemente
        /// </summary>
        public string Description { get => description; set { description = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Description")); } }
        /// <summary>
        /// Verlinkte Haltungen
        /// </summary>
        public List<ObjectId> PipeList { get; set; }
        /// <summary>
        /// ID der Struktur auf der selben Seite des aktuellen Objektes
        /// </summary>
        public ObjectId StructureId
        {
            // ObjectId.Null here makes GetAllPartDimension2Material skip both lookups.
            get => structureid;
            set
            {
                structureid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StructureId"));
            }
        }
        /// <summary>
        /// ID der Struktur auf der gegenüber liegenden Seite des aktuellen Objektes
        /// </summary>
        public ObjectId PrevStructureId { get => prevStructureId; set { prevStructureId = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PrevStructureId")); } }
        /// <summary>
        /// Vorliegende Struktur auf der selben Seite
        /// </summary>
        public bool IsAbzweig { get => isAbzweig; set { isAbzweig = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsAbzweig")); } }
        /// <summary>
        /// ID der verlinkten Haltung auf der gegenüber liegenden Seite der Struktur
        /// </summary>
        public ObjectId PrevPipeId { get => prevpipeid; set { prevpipeid = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PrevPipeId")); } }
        /// <summary>
        /// Höhe des Rohreingang auf der gegenüber liegenden Seite
        /// </summary>
        public string StringPrePipeH { get => stringprePipeH; set { stringprePipeH = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringPrePipeH")); } }
        /// <summary>
        /// Höhe des Rohreingang auf der aktuellen Seite
        /// </summary>
        public string StringPrePipeHLast { get => stringprePipeHLast; set { stringprePipeHLast = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringPrePipeHLast")); } }
        /// <summary>
        /// Höhe des Rohreingang auf der gegenüber liegenden Seite
        /// </summary>
        public double PrePipeH
        {
            get => prePipeH;
            set
            {
                // Always notifies and rewrites StringPrePipeH with three decimals; the string is
                // never parsed back.
                prePipeH = value;
                StringPrePipeH = Convert.ToString(Math.Round(prePipeH, 3));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PrePipeH"));
            }
        }
        private double prePipeHLast;
        /// <summary>
        /// Höhe des Rohreingang auf der gegenüber liegenden Seite
        /// </summary>
        public double PrePipeHLast
        {
            get => prePipeHLast;
            set
            {
                // In Hoehe mode SetData makes this the pipe end nearest the structure, the fixed
                // reference for ChangeSlopeFromSohl.
                prePipeHLast = value;
                StringPrePipeHLast = Convert.ToString(Math.Round(prePipeHLast, 3));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PrePipeHLast"));
            }
        }
        /// <summary>
        /// Ändere den Wert Gefälle des aktuellen Objektes 
        /// </summary>
        /// <param name="structure">Bearbeite Struktur</param>
        /// <param name="pipe">Bearbeite Haltung</param>
        /// <param name="change">Ja Nein Ändere den Wert Gefälle</param>
        /// <param name="desc">Beschreibung der Struktur und Entwässerungselemente</param>
        public void SetData(Structure structure, Pipe pipe, bool change = true, string desc = "")
        {
            // Fills the row from a structure and, when pipe is not null, the pipe through which it
            // is reached. PrevPipeId must be set before Getdm and the SohlhoehePipe setter run
            // below, since both read it.
            ChangeSlope = change;
            if (!NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Profiles))
            {
                Change_Schacht = change;
            }
            PrevPipeId = ObjectId.Null;
            if (pipe != null)
            {
                PrevPipeId = pipe.Id;
            }
            DimVisible_Schacht = "Collapsed";
            Description = desc;
            IsAbzweig = false;
            StructureId = structure.Id;
            // Because Sohlhoehe compares at five decimals, setting 0 on a fresh row changes
            // nothing; inlet/outlet structures keep 0, other types take the sump elevation.
            Sohlhoehe = 0;
            if (!structure.PartType.Equals(PartType.StructInletOutlet))
            {
                Sohlhoehe = structure.SumpElevation;
            }
            DimVisible = "Visible";
            PrePipeH = 0.0;
            PrePipeHLast = 0.0;
            if (pipe != null)
            {
                PipeName = pipe.Name;
                string slu = string.Empty;
                // Slope is assigned before Slopeunit, so the setter builds SlopeText with the old
                // unit; the text is rebuilt with the returned unit further down.
                Slope = CivilHelper.GetSlope(pipe, 3, ref slu);
                Slopeunit = slu;
                if (!NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                {
                    PartDescription = pipe.PartSizeName;
                }
                DimVisible = "Visible";

                // Start and end heights are provisional; the next block may swap them depending on
                // mode and on which end lies nearer the structure in plan.
                PrePipeH = pipe.StartPoint.Z;
                PrePipeHLast = pipe.EndPoint.Z;
                double dm = Getdm();
                if (NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
                {
                    // In Hoehe mode PrePipeH becomes the end farther from the structure and
                    // PrePipeHLast the nearer one; on a tie the start point counts as PrePipeH.
                    if (structure.Position.Distance2dTo(pipe.EndPoint) > structure.Position.Distance2dTo(pipe.StartPoint))
                    {
                        PrePipeH = pipe.EndPoint.Z;
                        PrePipeHLast = pipe.StartPoint.Z;
                    }
                }
                else
                {
                    // In the other modes the order flips: PrePipeH is the nearer end, again with
                    // the start point on a tie.
                    if (structure.Position.Distance2dTo(pipe.EndPoint) < structure.Position.Distance2dTo(pipe.StartPoint))
                    {
                        PrePipeH = pipe.EndPoint.Z;
                        PrePipeHLast = pipe.StartPoint.Z;
                    }
                }
                // Outside Gefaelle mode the invert is taken at the far end, in Gefaelle mode at
                // the near end, both as Z minus half the inner height; ties pick the start point.
                // In Hoehe mode this setter also recomputes PrePipeH and the slope.
                if (!NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
                {
                    if (structure.Position.Distance2dTo(pipe.EndPoint) > structure.Position.Distance2dTo(pipe.StartPoint))
                    {
                        SohlhoehePipe = pipe.EndPoint.Z - dm;
                    }
                    else
                    {
                        SohlhoehePipe = pipe.StartPoint.Z - dm;
                    }
                }
                else
                {
                    if (structure.Position.Distance2dTo(pipe.EndPoint) < structure.Position.Distance2dTo(pipe.StartPoint))
                    {
                        SohlhoehePipe = pipe.EndPoint.Z - dm;
                    }
                    else
                    {
                        SohlhoehePipe = pipe.StartPoint.Z - dm;
                    }
                }
                if (NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
                {
                    // Forces a negative slope when the far end lies higher than the near end,
                    // matching the sign rule of ChangeSlopeFromSohl.
                    if (PrePipeH > PrePipeHLast)
                    {
                        Slope = -Math.Abs(Slope);
                    }
                }
                SlopeText = Math.Round(slope, 3).ToString() + slu;
                // The lists are loaded only if the pipe's name is among the names the structure
                // reports as connected; otherwise the row keeps its current lists.
                foreach (string pipeName in structure.GetConnectedPipeNames())
                {
                    if (pipeName.Equals(pipe.Name))
                    {
                        Katalogs = this.NetWorkData.Katalogs;
                        Katalogs_Schacht = this.NetWorkData.Katalogs_Schacht;
                        GetAllPartDimension2Material();
                        NetWorkData.SetDescription();
                        break;
                    }
                }
            }
            else
            {
                // A row without a pipe shows only the structure side: the structure size picker is
                // made visible and the structure catalogs are loaded.
                DimVisible_Schacht = "Visible";
                if (!NetWorkData.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                {
                    Change_Schacht = true;
                }
                Katalogs_Schacht = this.NetWorkData.Katalogs_Schacht;
                GetAllPartDimension2Material();
                NetWorkData.SetDescription();
            }
        }

        /// <summary> 
        /// Erhalte das Gefälle
        /// </summary>
        /// <returns></returns>
        public double GetAngle()
        {
            // Converts the stored slope back to a rise-over-run ratio: 2.5 with "%" gives 0.025,
            // 25 with "‰" gives 0.025, and 40 in the 1:n form gives 0.025; a 1:n value at or below
            // 0.00001 gives 0.
            double result = 0.0;
            switch (Slopeunit)
            {
                case "%":
                    result = Slope / 100.0;
                    break;
                case "‰":
                    result = Slope / 1000.0;
                    break;
                default:
                    result = 0.0;
                    if (Math.Abs(Slope) > 0.00001)
                    {
                        result = 1.0 / Slope;
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Erhalte den Rohrdurchmesser
        /// </summary>
        /// <returns></returns>
        public double Getdm()
        {
            // Returns half the inner height of the linked pipe, or 0 when there is no pipe.
            double dmStart = 0.0;
            if (PrevPipeId != ObjectId.Null)
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Pipe prevPipe = tr.GetObject(PrevPipeId, OpenMode.ForRead) as Pipe;
                        try
                        {
                            // If reading InnerHeight throws, half of InnerDiameterOrWidth is used;
                            // any failure while opening the pipe is swallowed and leaves 0.
                            dmStart = prevPipe.InnerHeight / 2.0;
                        }
                        catch
                        {
                            dmStart = prevPipe.InnerDiameterOrWidth / 2.0;
                        }
                    }
                    catch { }
                    tr.Commit();
                }
            }
            return dmStart;
        }

        /// <summary>
        /// Abgerufene alle verfügbare Dimensionen
        /// </summary>
        /// <param name="newkatalog"></param>
        /// <param name="newmaterial"></param>
        /// <param name="newdimension"></param>
        public void SetDimensions(string newkatalog, string newmaterial, string newdimension)
        {
            // Rebuilds the pipe-side choices for a chosen catalog, material and size. The
            // collections are created on first use so Clear and Add below always have a target.
            if (Dimensions == null)
            {
                Dimensions = new ObservableCollection<string>();
            }
            if (Materials == null)
            {
                Materials = new ObservableCollection<string>();
            }
            DimVisible = "Collapsed";
            bool cleared = false;
            // Materials are rebuilt only when the material argument differs from the current one,
            // and sizes only when the size argument differs; otherwise the existing entries stay.
            if (!newmaterial.Equals(Material))
            {
                Materials.Clear();
                cleared = true;
            }
            bool cleard = false;
            if (!newdimension.Equals(Dimension))
            {
                Dimensions.Clear();
                cleard = true;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                PartsListCollection pLists = civilApp.ActiveDocument.Styles.PartsListSet;
                foreach (ObjectId pL in pLists)
                {
                    PartsList pList = tr.GetObject(pL, OpenMode.ForRead) as PartsList;
                    // Parts lists are matched by name; when none matches, Katalog, Material and
                    // Dimension stay as they were, DimVisible stays "Collapsed" and any list
                    // cleared above remains empty.
                    if (newkatalog.Equals(pList.Name))
                    {
                        for (int j = 0; j < pList.PartFamilyCount; j++)
                        {
                            PartFamily pF = tr.GetObject(pList[j], OpenMode.ForRead) as PartFamily;
                            if (cleared)
                            {
                                if (!Materials.Contains(pF.Name))
                                {
                                    // Only pipe-like families (Pipe, Conduit, Wire, Channel,
                                    // Undefined) are offered as materials; duplicate names are
                                    // added once.
                                    if (pF.PartType.Equals(PartType.Pipe) ||
                                        pF.PartType.Equals(PartType.Conduit) ||
                                        pF.PartType.Equals(PartType.Wire) ||
                                        pF.PartType.Equals(PartType.Undefined) ||
                                        pF.PartType.Equals(PartType.Channel))
                                    {
                                        Materials.Add(pF.Name);
                                    }
                                }
                            }
                            // Sizes come only from the family whose name equals the requested
                            // material.
                            if (newmaterial.Equals(pF.Name))
                            {
                                if (cleard)
                                {
                                    for (int f = 0; f < pF.PartSizeCount; f++)
                                    {
                                        PartSize pS = tr.GetObject(pF[f], OpenMode.ForRead) as PartSize;
                                        if (!Dimensions.Contains(pS.Name))
                                        {
                                            Dimensions.Add(pS.Name);
                                        }
                                    }
                                }
                            }
                        }

                        tr.Commit();
                        Katalog = newkatalog;
                        Material = newmaterial;
                        Dimension = newdimension;
                        if (Dimensions.Count > 0)
                        {
                            DimVisible = "Visible";
                            // An empty size argument selects the first listed size, so choosing a
                            // new material with no size picks a default.
                            if (newdimension.Length <= 0)
                            {
                                Dimension = Dimensions[0];
                            }
                        }
                        return;
                    }
                }
                tr.Commit();
            }
        }
        /// <summary>
        /// Abgerufene alle verfügbare Dimensionen
        /// </summary>
        /// <param name="newkatalog"></param>
        /// <param name="newmaterial"></param>
        /// <param name="newdimension"></param>
        public void SetDimensions_Schacht(string newkatalog, string newmaterial, string newdimension)
        {
            // Structure-side twin of SetDimensions with the same clearing and default rules,
            // writing the _Schacht properties.
            if (Dimensions_Schacht == null)
            {
                Dimensions_Schacht = new ObservableCollection<string>();
            }
            if (Materials_Schacht == null)
            {
                Materials_Schacht = new ObservableCollection<string>();
            }
            DimVisible_Schacht = "Collapsed";
            bool cleared = false;
            if (!newmaterial.Equals(Material_Schacht))
            {
                Materials_Schacht.Clear();
                cleared = true;
            }
            bool cleard = false;
            if (!newdimension.Equals(Dimension_Schacht))
            {
                Dimensions_Schacht.Clear();
                cleard = true;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                PartsListCollection pLists = civilApp.ActiveDocument.Styles.PartsListSet;
                foreach (ObjectId pL in pLists)
                {
                    PartsList pList = tr.GetObject(pL, OpenMode.ForRead) as PartsList;
                    if (newkatalog.Equals(pList.Name))
                    {
                        for (int j = 0; j < pList.PartFamilyCount; j++)
                        {
                            PartFamily pF = tr.GetObject(pList[j], OpenMode.ForRead) as PartFamily;
                            if (cleared)
                            {
                                if (!Materials_Schacht.Contains(pF.Name))
                                {
                                    // Only structure-type families are offered here.
                                    if (pF.PartType.Equals(PartType.StructGeneral)
                                        || pF.PartType.Equals(PartType.StructEquipment)
                                        || pF.PartType.Equals(PartType.StructNull)
                                        || pF.PartType.Equals(PartType.StructJunction)
                                        || pF.PartType.Equals(PartType.Undefined)
                                        || pF.PartType.Equals(PartType.StructInletOutlet))
                                    {
                                        Materials_Schacht.Add(pF.Name);
                                    }
                                }
                            }
                            if (newmaterial.Equals(pF.Name))
                            {
                                if (cleard)
                                {
                                    for (int f = 0; f < pF.PartSizeCount; f++)
                                    {
                                        PartSize pS = tr.GetObject(pF[f], OpenMode.ForRead) as PartSize;
                                        if (!Dimensions_Schacht.Contains(pS.Name))
                                        {
                                            Dimensions_Schacht.Add(pS.Name);
                                        }
                                    }
                                }
                            }
                        }

                        tr.Commit();
                        Katalog_Schacht = newkatalog;
                        Material_Schacht = newmaterial;
                        Dimension_Schacht = newdimension;
                        if (Dimensions_Schacht.Count > 0)
                        {
                            DimVisible_Schacht = "Visible";
                            if (newdimension.Length <= 0)
                            {
                                Dimension_Schacht = Dimensions_Schacht[0];
                            }
                        }
                        return;
                    }
                }
                tr.Commit();
            }
        }
        /// <summary>
        /// Lade alle verfügbare Dimensions Informationen zu der ausgewählten Haltung
        /// </summary>
        public void GetAllPartDimension2Material()
        {
            // Resets both sides, then picks the catalog, family and size that match the drawing
            // objects; every list and selection is emptied first so stale entries never survive a
            // reload.
            if (Materials == null)
            {
                Materials = new ObservableCollection<string>();
            }
            Materials.Clear();
            Material = string.Empty;
            if (Dimensions == null)
            {
                Dimensions = new ObservableCollection<string>();
            }
            Dimensions.Clear();
            Dimension = string.Empty;
            Katalog = string.Empty;
            DimVisible = "Collapsed";
            if (Materials_Schacht == null)
            {
                Materials_Schacht = new ObservableCollection<string>();
            }
            Materials_Schacht.Clear();
            Material_Schacht = string.Empty;
            if (Dimensions_Schacht == null)
            {
                Dimensions_Schacht = new ObservableCollection<string>();
            }
            Dimensions_Schacht.Clear();
            Dimension_Schacht = string.Empty;
            Katalog_Schacht = string.Empty;
            DimVisible_Schacht = "Collapsed";
            bool foundfam = false;
            bool foundfam_s = false;
            Pipe prevPipe = null;
            // Structure pass: searches only the parts list named by the structure's network for
            // the structure's own family.
            if (!StructureId.Equals(ObjectId.Null))
            {
                {
                    Document doc2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Database db2 = doc2.Database;
                    using (Transaction tr = db2.TransactionManager.StartTransaction())
                    {
                        Structure s = tr.GetObject(StructureId, OpenMode.ForRead) as Structure;
                        ObjectId parentPartFamilyId = s.PartFamilyId;
                        Network pipeNetwork = tr.GetObject(s.NetworkId, OpenMode.ForRead) as Network;
                        PartsListCollection pLists = civilApp.ActiveDocument.Styles.PartsListSet;
                        foreach (ObjectId pL in pLists)
                        {
                            PartsList pList = tr.GetObject(pL, OpenMode.ForRead) as PartsList;
                            if (pList.Name.Equals(pipeNetwork.PartsListName))
                            {
                                for (int j = 0; j < pList.PartFamilyCount; j++)
                                {
                                    PartFamily pF = tr.GetObject(pList[j], OpenMode.ForRead) as PartFamily;
                                    if (pF.ObjectId.Equals(parentPartFamilyId))
                                    {
                                        for (int f = 0; f < pF.PartSizeCount; f++)
                                        {
                                            PartSize pS = tr.GetObject(pF[f], OpenMode.ForRead) as PartSize;
                                            PartDataRecord pDR = pS.SizeDataRecord;
                                            if (!foundfam_s)
                                            {
                                                if (StructureId != ObjectId.Null)
                                                {
                                                    bool found = true;
                                                    // For inlet/outlet structures no fields are
                                                    // compared, so the first size of the family is
                                                    // taken. For other types a size matches when every
                                                    // listed dimension present in both records has the
                                                    // same text.
                                                    if (!s.PartType.Equals(PartType.StructInletOutlet))
                                                    {
                                                        PartDataRecord prec = s.PartData;
                                                        IsNotEqual(PartContextType.H, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.OD, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.ID, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.L, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.H1, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.A, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.W, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.B, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.W1, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.B1, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.V, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.RinF, pDR, prec, ref found);
                                                        IsNotEqual(PartContextType.Di, pDR, prec, ref found);
                                                    }
                                                    // On the first matching size the family's sizes and
                                                    // all structure-type families of the list are
                                                    // loaded; unlike SetDimensions_Schacht, no duplicate
                                                    // check is made on family names.
                                                    if (found)
                                                    {
                                                        Dimension_Schacht = pS.Name;
                                                        Katalog_Schacht = pList.Name;
                                                        Material_Schacht = pF.Name;
                                                        for (int k = 0; k < pF.PartSizeCount; k++)
                                                        {
                                                            pS = tr.GetObject(pF[k], OpenMode.ForRead) as PartSize;
                                                            if (!Dimensions_Schacht.Contains(pS.Name))
                                                            {
                                                                Dimensions_Schacht.Add(pS.Name);
                                                            }
                                                        }
                                                        for (int i = 0; i < pList.PartFamilyCount; i++)
                                                        {
                                                            pF = tr.GetObject(pList[i], OpenMode.ForRead) as PartFamily;
                                                            if (pF.PartType.Equals(PartType.StructGeneral)
                                                            || pF.PartType.Equals(PartType.StructEquipment)
                                                            || pF.PartType.Equals(PartType.StructNull)
                                                            || pF.PartType.Equals(PartType.StructJunction)
                                                            || pF.PartType.Equals(PartType.Undefined)
                                                            || pF.PartType.Equals(PartType.StructInletOutlet))
                                                            {
                                                                Materials_Schacht.Add(pF.Name);
                                                            }
                                                        }
                                                        if (Dimensions_Schacht.Count > 0)
                                                        {
                                                            DimVisible_Schacht = "Visible";
                                                        }
                                                        foundfam_s = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The flag breaks out of the size, family and parts-list loops
                                    // at once.
                                    if (foundfam_s)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (foundfam_s)
                            {
                                break;
                            }
                        }

                        tr.Commit();
                    }
                }
            }
            // Pipe pass: runs only when a pipe is linked, looking for the pipe's family in the
            // same parts list as the structure's network.
            if (!StructureId.Equals(ObjectId.Null))
            {
                Document doc2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db2 = doc2.Database;
                using (Transaction tr = db2.TransactionManager.StartTransaction())
                {
                    Structure s = tr.GetObject(StructureId, OpenMode.ForRead) as Structure;
                    ObjectId parentPartFamilyId = s.PartFamilyId;
                    ObjectId childpartFamilyid = ObjectId.Null;
                    if (PrevPipeId != ObjectId.Null)
                    {
                        prevPipe = tr.GetObject(PrevPipeId, OpenMode.ForRead) as Pipe;
                        childpartFamilyid = prevPipe.PartFamilyId;
                    }
                    Network pipeNetwork = tr.GetObject(s.NetworkId, OpenMode.ForRead) as Network;
                    PartsListCollection pLists = civilApp.ActiveDocument.Styles.PartsListSet;
                    if (prevPipe != null)
                    {
                        foreach (ObjectId pL in pLists)
                        {
                            PartsList pList = tr.GetObject(pL, OpenMode.ForRead) as PartsList;
                            if (pList.Name.Equals(pipeNetwork.PartsListName))
                            {
                                for (int j = 0; j < pList.PartFamilyCount; j++)
                                {
                                    PartFamily pF = tr.GetObject(pList[j], OpenMode.ForRead) as PartFamily;
                                    PartFamily pF2 = tr.GetObject(childpartFamilyid, OpenMode.ForRead) as PartFamily;
                                    string pp = pF.Name;
                                    string ww = pF2.Name;
                                    // If the pipe's family is not in that list, no pipe size is
                                    // chosen and DimVisible stays "Collapsed".
                                    if (pF.ObjectId.Equals(childpartFamilyid))
                                    {
                                        // Checked once per family so the name-containment fallback
                                        // below is used only when no size has exactly the pipe's
                                        // size name.
                                        bool hasExactSize = HasExactSize(tr, pF, prevPipe.PartSizeName);
                                        for (int f = 0; f < pF.PartSizeCount; f++)
                                        {
                                            PartSize pS = tr.GetObject(pF[f], OpenMode.ForRead) as PartSize;
                                            if (!foundfam)
                                            {
                                                // A size with exactly the pipe's size name wins.
                                                // Only if the family has none are sizes matched by
                                                // substring in either direction, so the first size
                                                // whose name contains the pipe's size name, or is
                                                // contained in it, wins.
                                                if (pS.Name.Equals(prevPipe.PartSizeName) || (!hasExactSize && (pS.Name.Contains(prevPipe.PartSizeName) || prevPipe.PartSizeName.Contains(pS.Name))))
                                                {
                                                    Dimension = pS.Name;
                                                    Katalog = pList.Name;
                                                    Material = pF.Name;
                                                    for (int k = 0; k < pF.PartSizeCount; k++)
                                                    {
                                                        pS = tr.GetObject(pF[k], OpenMode.ForRead) as PartSize;
                                                        if (!Dimensions.Contains(pS.Name))
                                                        {
                                                            Dimensions.Add(pS.Name);
                                                        }
                                                    }
                                                    // Materials offered are all pipe-like families of
                                                    // the list, added without a duplicate check.
                                                    for (int i = 0; i < pList.PartFamilyCount; i++)
                                                    {
                                                        pF = tr.GetObject(pList[i], OpenMode.ForRead) as PartFamily;
                                                        if (pF.PartType.Equals(PartType.Pipe)
                                                        || pF.PartType.Equals(PartType.Conduit)
                                                        || pF.PartType.Equals(PartType.Wire)
                                                        || pF.PartType.Equals(PartType.Undefined)
                                                        || pF.PartType.Equals(PartType.Channel))
                                                        {
                                                            Materials.Add(pF.Name);
                                                        }
                                                    }
                                                    if (Dimensions.Count > 0)
                                                    {
                                                        DimVisible = "Visible";
                                                    }
                                                    foundfam = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (foundfam)
                                    {
                                        // Returning here disposes the transaction without Commit;
                                        // only objects opened for reading were touched, so nothing
                                        // is lost, and DimVisible has already been set inside the
                                        // loop.
                                        return;
                                    }
                                }
                            }
                            if (foundfam)
                            {
                                return;
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            // Reached when no pipe size was matched or no pipe is linked; shows each picker that
            // ended up with entries.
            if (Dimensions.Count > 0)
            {
                DimVisible = "Visible";
            }
            if (Dimensions_Schacht.Count > 0)
            {
                DimVisible_Schacht = "Visible";
            }
        }
        /// <summary>
        /// Vergleiche die zu bearbeiteten Teildatensätze des Designparts aus der Haltung und Schacht
        /// </summary>
        /// <param name="enu"></param>
        /// <param name="rec"></param>
        /// <param name="recv"></param>
        /// <param name="found"></param>

        public void IsNotEqual(PartContextType enu, PartDataRecord rec, PartDataRecord recv, ref bool found)
        {
            // Once found is false the call does nothing, so a chain of calls stops comparing at
            // the first mismatch.
            if (found)
            {
                try
                {
                    // Values are compared as strings from Convert.ToString; a field missing from
                    // either record throws, and the catch leaves found unchanged, so only fields
                    // present in both can reject a size.
                    string str1 = Convert.ToString(rec.GetDataFieldBy(enu).Value);
                    string str2 = Convert.ToString(recv.GetDataFieldBy(enu).Value);
                    if (!str1.Equals(str2))
                    {
                        found = false;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Returns true when any size of the family has exactly the given name; entries that do not
        /// open as PartSize are skipped.
        /// </summary>
        private static bool HasExactSize(Transaction tr, PartFamily pF, string sizeName)
        {
            for (int f = 0; f < pF.PartSizeCount; f++)
            {
                PartSize pS = tr.GetObject(pF[f], OpenMode.ForRead) as PartSize;
                if (pS != null && pS.Name.Equals(sizeName))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Erstellt eine Kopie des aktuell ausgewählten Objektes
        /// </summary>
        /// <returns></returns>
        public StructureData Copy()
        {
            // IsCopy mutes the Slope setter's text, propagation and network updates on the new
            // row, and clearing AlleAendern stops the cross-section and layer setters from writing
            // to every row; both flags live on the shared NetWorkData and are restored before
            // returning.
            NetWorkData.IsCopy = true;
            bool memorybool = NetWorkData.AlleAendern;
            NetWorkData.AlleAendern = false;
            // The copy shares the same NetWorkData; PipeList comes from the constructor as a new
            // empty list.
            StructureData structureData = new StructureData(this.NetWorkData);
            structureData.StructureDataName = StructureDataName;
            structureData.StructurePrevName = StructurePrevName;
            structureData.StructureId = StructureId;
            structureData.IsAbzweig = IsAbzweig;
            structureData.PrevPipeId = PrevPipeId;
            structureData.PipeName = PipeName;
            structureData.PartDescription = PartDescription;
            // Size and material lists are copied into new collections so editing the copy's lists
            // leaves the original's intact; Katalogs and Katalogs_Schacht stay shared instances.
            structureData.Dimensions = Dimensions == null ? null : new ObservableCollection<string>(Dimensions);
            structureData.Katalogs = Katalogs;
            structureData.Materials = Materials == null ? null : new ObservableCollection<string>(Materials);
            structureData.Material = Material;
            structureData.Dimension = Dimension;
            structureData.DimVisible = DimVisible;
            structureData.VisibleSchacht = VisibleSchacht;
            structureData.VisibleSohlhoehe = VisibleSohlhoehe;
            structureData.Katalog_Schacht = Katalog_Schacht;
            structureData.Dimensions_Schacht = Dimensions_Schacht == null ? null : new ObservableCollection<string>(Dimensions_Schacht);
            structureData.Katalogs_Schacht = Katalogs_Schacht;
            structureData.Materials_Schacht = Materials_Schacht == null ? null : new ObservableCollection<string>(Materials_Schacht);
            structureData.Material_Schacht = Material_Schacht;
            structureData.Dimension_Schacht = Dimension_Schacht;
            structureData.DimVisible_Schacht = DimVisible_Schacht;
            structureData.ChangeSlope = ChangeSlope;
            structureData.Change_Schacht = Change_Schacht;
            structureData.Sohlhoehe = Sohlhoehe;
            // PrevPipeId was copied above, so in Hoehe mode this setter recomputes PrePipeH and
            // the slope from the drawing; the Slope and height assignments below then overwrite
            // those results with the original's values.
            structureData.SohlhoehePipe = SohlhoehePipe;
            structureData.Slope = Slope;
            structureData.Slopeunit = Slopeunit;
            structureData.Katalog = Katalog;
            // Copied explicitly because IsCopy kept the Slope setter from building the text.
            structureData.SlopeText = SlopeText;
            structureData.PrePipeH = PrePipeH;
            structureData.PrePipeHLast = PrePipeHLast;
            structureData.Description = Description;
            structureData.StringRotation = StringRotation;
            structureData.Newrotation = Newrotation;
            structureData.StringNewrotation = StringNewrotation;
            structureData.Bodenverbesserungsschicht = Bodenverbesserungsschicht;
            structureData.Name_Querschnitt = Name_Querschnitt;
            structureData.Dicke_Abdeckung = Dicke_Abdeckung;
            structureData.Dicke_Bodenverbesserungsschicht = Dicke_Bodenverbesserungsschicht;
            structureData.Dicke_Obere_Bettungsschicht = Dicke_Obere_Bettungsschicht;
            structureData.Dicke_Untere_Bettungsschicht = Dicke_Untere_Bettungsschicht;
            structureData.Hoehe_Stassenaufbau = Hoehe_Stassenaufbau;
            // AlleAendern returns to its saved value, while IsCopy is always reset to false.
            NetWorkData.AlleAendern = memorybool;
            NetWorkData.IsCopy = false;
            return structureData;
        }
    }
}
