/*
 * Describes one pipe run between two structures as a straight or arc segment, and turns two
 * consecutive structure records into such a segment for profile generation. The CreateProfilesPipe
 * constructor loads network data for the profiles dialog, shows that dialog modally, and runs
 * GenerateProfiles only when the user accepts. SetProfilData reads the geometry from the pipe that
 * arrives at the second structure and copies names, sizes and layer thicknesses into a ProfilData.
 * The GetDM helpers read structure and pipe dimensions inside the caller's transaction and return
 * 0 when the read throws. ProfilData.Split gives the 3D point at a horizontal distance along a
 * segment, following either the line or the arc.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.Geometry;
using TELNERIO.ModifyPipeNetwork.Helpers;
using TELNERIO.ModifyPipeNetwork.Properties;
using TELNERIO.ModifyPipeNetwork.UI;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Civil;
using Autodesk.AutoCAD.Windows;

using Autodesk.AutoCAD.Windows.Data;
using TELNERIO.ModifyPipeNetwork;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class ProfilData
    {
        /// <summary>
        /// Neither constructor nor Copy sets StartStation or EndStation, so they stay 0 until
        /// assigned elsewhere.
        /// </summary>
        public double StartStation;
        public double EndStation;
        public double Radius;
        public Boolean Clockwise;
        public LineType LineType;
        public string Haltung;
        public string Schacht1;
        public string Schacht2;
        public Boolean Schacht1Auschnitt;
        public Boolean Schacht2Auschnitt;
        public bool IsAusschnitt;
        public bool Abrunden;
        public double HaltungDM;
        public double HaltungDicke;
        public double Schacht1DM;
        public double Schacht2DM;
        /// <summary>
        /// For a straight segment this is the 2D distance between the end points. For an arc the
        /// caller passes it in, because the chord distance is shorter than the arc. Split divides
        /// by it when interpolating Z on arcs.
        /// </summary>
        public double Laenge;
        /// <summary>
        /// SetProfilData fills this as pipe wall thickness + pipe inner diameter +
        /// DialogData.Arbeitsraumbreite.
        /// </summary>
        public double Bodenbreite;
        public string Name_Querschnitt;
        public double Dicke_Abdeckung;
        public double Dicke_Bodenverbesserungsschicht;
        public bool Bodenverbesserungsschicht;
        public double Dicke_Obere_Bettungsschicht;
        public double Dicke_Untere_Bettungsschicht;
        public double Hoehe_Stassenaufbau;
        public string PartDesciption = "";
        public string Desciption = "";
        /// <summary>
        /// Builds a straight segment: LineType Line, Radius 0, CenterPoint equal to the end point,
        /// and Laenge as the horizontal distance, so any Z difference does not count toward the
        /// length.
        /// </summary>
        public ProfilData(Point3d start, Point3d end)
        {
            this.StartPoint = start;
            this.EndPoint = end;
            this.CenterPoint = end;
            this.Laenge = StartPoint.Distance2dTo(EndPoint);
            this.Radius = 0;
            this.Clockwise = true;
            this.LineType = LineType.Line;
            this.Haltung = "";
            this.Schacht1 = "";
            this.Schacht2 = "";
            this.Schacht1ID = ObjectId.Null;
            this.Schacht2ID = ObjectId.Null;
            this.Schacht1Auschnitt = false;
            this.Schacht2Auschnitt = false;
            this.Schacht1DM = 0;
            this.Schacht2DM = 0;
            this.HaltungDM = 0;
            this.HaltungDicke = 0;
            IsAusschnitt = false;
            Abrunden = false;
            Bodenbreite = 0.0;
            this.Name_Querschnitt = "";
            this.Dicke_Abdeckung = 0.0;
            this.Dicke_Bodenverbesserungsschicht = 0.0;
            // This flag defaults to true even though its thickness defaults to 0.0, and the arc
            // constructor uses the same defaults.
            this.Bodenverbesserungsschicht = true;
            this.Dicke_Obere_Bettungsschicht = 0.0;
            this.Dicke_Untere_Bettungsschicht = 0.0;
            this.Hoehe_Stassenaufbau = 0.0;

        }
        /// <summary>
        /// Builds an arc segment. Center, radius and direction come from the pipe's 2D circular
        /// arc, and laenge is the arc's own length rather than the chord.
        /// </summary>
        public ProfilData(Point3d start, Point3d end, Point3d center, double radius, Boolean clockwise, double laenge)
        {
            this.StartPoint = start;
            this.EndPoint = end;
            this.CenterPoint = center;
            this.LineType = LineType.Arc;
            this.Radius = radius;
            this.Laenge = laenge;
            this.Clockwise = clockwise;
            this.Haltung = "";
            this.Schacht1 = "";
            this.Schacht2 = "";
            this.HaltungDM = 0;
            this.HaltungDicke = 0;
            this.Schacht1DM = 0;
            this.Schacht2DM = 0;
            this.Schacht1ID = ObjectId.Null;
            this.Schacht2ID = ObjectId.Null;
            this.Schacht1Auschnitt = false;
            this.Schacht2Auschnitt = false;
            IsAusschnitt = false;
            Abrunden = false;
            Bodenbreite = 0.0;
            this.Name_Querschnitt = "";
            this.Dicke_Abdeckung = 0.0;
            this.Dicke_Bodenverbesserungsschicht = 0.0;
            this.Bodenverbesserungsschicht = true;
            this.Dicke_Obere_Bettungsschicht = 0.0;
            this.Dicke_Untere_Bettungsschicht = 0.0;
            this.Hoehe_Stassenaufbau = 0.0;

        }
        /// <summary>
        /// Makes a field-by-field copy, with two differences: Schacht1Auschnitt and
        /// Schacht2Auschnitt are always false in the copy, and StartStation and EndStation are not
        /// carried over, so they stay 0.
        /// </summary>
        public ProfilData Copy()
        {
            return new ProfilData(StartPoint, EndPoint)
            {
                CenterPoint = CenterPoint,
                LineType = this.LineType,
                Radius = Radius,
                Clockwise = Clockwise,
                Haltung = Haltung,
                HaltungDicke = HaltungDicke,
                Schacht1 = Schacht1,
                Schacht2 = Schacht2,
                HaltungDM = HaltungDM,
                Schacht1ID = Schacht1ID,
                Schacht2ID = Schacht2ID,
                Schacht1DM = Schacht1DM,
                Schacht2DM = Schacht2DM,
                Schacht1Auschnitt = false,
                Schacht2Auschnitt = false,
                IsAusschnitt = IsAusschnitt,
                Laenge = Laenge,
                Abrunden = Abrunden,
                Bodenbreite = Bodenbreite,
                Name_Querschnitt = Name_Querschnitt,
                Dicke_Abdeckung = Dicke_Abdeckung,
                Dicke_Bodenverbesserungsschicht = Dicke_Bodenverbesserungsschicht,
                Bodenverbesserungsschicht = Bodenverbesserungsschicht,
                Dicke_Obere_Bettungsschicht = Dicke_Obere_Bettungsschicht,
                Dicke_Untere_Bettungsschicht = Dicke_Untere_Bettungsschicht,
                Hoehe_Stassenaufbau= Hoehe_Stassenaufbau,
                PartDesciption = PartDesciption,
                Desciption = Desciption
            };
        }
        /// <summary>
        /// Returns the point reached after moving versatz horizontally from StartPoint along the
        /// segment. Z is interpolated linearly by versatz / length between the start and end
        /// elevations.
        /// </summary>
        public Point3d Split(double versatz)
        {
            Point3d punkt = StartPoint;
            if (this.LineType.Equals(LineType.Line))
            {
                // Example: start (0,0,10) and end (3,4,12) give length 5. With versatz 2.5,
                // verindex is 0.5, so the point is (1.5, 2, 11).
                double angle = StartPoint.GetVectorTo(EndPoint).GetAngle2d();
                double verschwinkel = EndPoint.Z - StartPoint.Z;
                double length = StartPoint.Distance2dTo(EndPoint);
                // A zero-length segment makes this division produce infinity, or NaN when versatz
                // is also 0.
                double verindex = versatz / length;
                double z = StartPoint.Z + verschwinkel * verindex;
                punkt = new Point3d(StartPoint.X + Math.Cos(angle) * versatz, StartPoint.Y + Math.Sin(angle) * versatz, z);
            }
            else
            {
                // For an arc, the walk starts from the angle of the radius vector from the center
                // to the start point.
                double angle = CenterPoint.GetVectorTo(StartPoint).GetAngle2d();
                double verschwinkel = EndPoint.Z - StartPoint.Z;
                double length = Laenge;
                double verindex = versatz / length;
                double z = StartPoint.Z + verschwinkel * verindex;
                // Reduces to versatz / Radius in radians, which is the central angle for an arc
                // length of versatz. Example: Radius 10 and versatz 5π give π/2, a quarter turn.
                var winkel = (versatz) * 360 / 3.141592653589793 / (2 * Radius) / 180 * 3.141592653589793;
                // A clockwise arc runs toward decreasing polar angle, so the swept angle is
                // subtracted; a counter-clockwise arc adds it.
                if (Clockwise)
                {
                    angle -= winkel;
                }
                else
                {
                    angle += winkel;
                }
                // The result lies on the circle at Radius from the center. Its Z comes from the
                // linear interpolation, not from CenterPoint.Z.
                punkt = new Point3d(CenterPoint.X + Math.Cos(angle) * Radius, CenterPoint.Y + Math.Sin(angle) * Radius, z);

            }
            return punkt;
        }
    }
    public partial class CreateProfilesPipe
    {
        /// <summary>
        /// Stays null when no Civil document is active. The dialog receives this same object, and
        /// SetProfilData reads Arbeitsraumbreite from it.
        /// </summary>
        public NetWorkData DialogData = null;
        public CreateProfilesPipe()
        {
            CivilDocument civilDoc = CivilApplication.ActiveDocument;
            if (civilDoc == null)
            {
                return;
            }
            DialogData = new NetWorkData(ModifyDialogType.Profiles);
            // Without assemblies or structure ids there is nothing to build profiles from, so no
            // dialog is shown.
            if (DialogData.List_Assembly == null || DialogData.List_Assembly.Count <= 0
                || DialogData.ListNetworkStructureIds == null)
            {
                return;
            }
            // ShowModalWindow returns a nullable bool, and only an explicit true result triggers
            // generation. The dialog also receives this instance.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new CreateProfilesDialog(DialogData,this)) == true)
            {
                // The wait cursor covers the whole GenerateProfiles run and is reset afterwards.
                // It is not reset if GenerateProfiles throws.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                GenerateProfiles();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// data is the upstream structure and data2 the downstream one; data2.PrevPipeId is the
        /// pipe between them. The start elevation is data.PrePipeH and the end elevation is
        /// data2.PrePipeHLast. The method returns null when data2's LineType is neither Straight
        /// nor Arc.
        /// </summary>
        public ProfilData SetProfilData(StructureData data,StructureData data2, Transaction ta)
        {
            ProfilData oprofildata = null;
            if (data2.LineType.Equals(PipeSubEntityType.Straight))
            {
                oprofildata = new ProfilData(new Point3d(data.StructurePoint.X, data.StructurePoint.Y, data.PrePipeH),
                    new Point3d(data2.StructurePoint.X, data2.StructurePoint.Y, data2.PrePipeHLast));
            }
            else if (data2.LineType.Equals(PipeSubEntityType.Arc))
            {
                // The arc geometry is read from the pipe itself, because the structure records
                // hold only end points.
                Pipe curPipe = ta.GetObject(data2.PrevPipeId, OpenMode.ForRead) as Pipe;
                CircularArc2d circular = curPipe.Curve2d as CircularArc2d;
                // The center's Z is the average of both structures' PrePipeHLast values. Split
                // never uses it for elevation.
                oprofildata = new ProfilData(new Point3d(data.StructurePoint.X, data.StructurePoint.Y, data.PrePipeH),
                    new Point3d(data2.StructurePoint.X, data2.StructurePoint.Y, data2.PrePipeHLast), 
                    new Point3d(circular.Center.X, circular.Center.Y, (data.PrePipeHLast+ data2.PrePipeHLast)/2)
                    , circular.Radius, circular.IsClockWise,curPipe.Length2DCenterToCenter);
            }
            if (oprofildata != null)
            {
                oprofildata.PartDesciption = data2.PartDescription;
                oprofildata.Desciption = data2.Description;
                oprofildata.Schacht2ID = data2.StructureId;
                oprofildata.Schacht1ID = data.StructureId;
                oprofildata.Haltung = data2.PipeName;
                oprofildata.HaltungDM = GetDMHaltung(data2, ta);
                oprofildata.HaltungDicke = GetDickeHaltung(data2, ta);
                oprofildata.Schacht1 = data.StructureDataName;
                oprofildata.Schacht1Auschnitt = data.Change_Schacht;
                oprofildata.Schacht2 = data2.StructureDataName;
                oprofildata.Schacht2Auschnitt = data2.Change_Schacht;
                oprofildata.Schacht1DM = GetDM(data, ta);
                oprofildata.Schacht2DM = GetDM(data2, ta);
                // Example: wall thickness 0.05, inner diameter 0.30 and Arbeitsraumbreite 0.50
                // give 0.85.
                oprofildata.Bodenbreite = oprofildata.HaltungDicke + oprofildata.HaltungDM + DialogData.Arbeitsraumbreite;
                oprofildata.Name_Querschnitt = data2.Name_Querschnitt;
                oprofildata.Dicke_Abdeckung = data2.Dicke_Abdeckung;
                oprofildata.Dicke_Bodenverbesserungsschicht = data2.Dicke_Bodenverbesserungsschicht;
                oprofildata.Bodenverbesserungsschicht = data2.Bodenverbesserungsschicht;
                oprofildata.Dicke_Obere_Bettungsschicht = data2.Dicke_Obere_Bettungsschicht;
                oprofildata.Dicke_Untere_Bettungsschicht = data2.Dicke_Untere_Bettungsschicht;
                oprofildata.Hoehe_Stassenaufbau = data2.Hoehe_Stassenaufbau;
            }
            return oprofildata;
        }
        /// <summary>
        /// Adds one wall thickness to DiameterOrWidth. The empty catch turns any failure into 0,
        /// including a null reference when the id does not open as a Structure.
        /// </summary>
        public double GetDM(StructureData data,Transaction ta)
        {
            double dicke = 0;
            Structure structure = ta.GetObject(data.StructureId, OpenMode.ForRead) as Structure;
            try
            {
                dicke = structure.DiameterOrWidth + structure.WallThickness;
            }
            catch
            {
            }

            return dicke;
        }
        /// <summary>
        /// Returns the inner diameter or width of the pipe ending at this structure (PrevPipeId),
        /// or 0 if reading it throws.
        /// </summary>
        public double GetDMHaltung(StructureData data, Transaction ta)
        {
            double dicke = 0;
            Pipe pipe = ta.GetObject(data.PrevPipeId, OpenMode.ForRead) as Pipe;
            try
            {
                dicke = pipe.InnerDiameterOrWidth;
            }
            catch
            {
            }

            return dicke;
        }
        /// <summary>
        /// Returns the wall thickness of the same incoming pipe, or 0 on failure. SetProfilData
        /// adds it to the inner diameter for Bodenbreite.
        /// </summary>
        public double GetDickeHaltung(StructureData data, Transaction ta)
        {
            double dicke = 0;
            Pipe pipe = ta.GetObject(data.PrevPipeId, OpenMode.ForRead) as Pipe;
            try
            {
                dicke = pipe.WallThickness;
            }
            catch
            {
            }

            return dicke;
        }
    }
}
