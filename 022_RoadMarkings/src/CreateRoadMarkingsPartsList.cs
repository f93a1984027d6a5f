/*
 * Creates the data for a parts list and shows the Stueckliste dialog modally, so the constructor
 * returns only after the dialog closes. PartsCount holds one row of that list, keeping each area
 * and quantity both as rounded display text and as its unrounded number.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadMarkings
{
    public class CreateRoadMarkingsPartsList
    {
        public PartsList_Data PartsList_Data;
        public CreateRoadMarkingsPartsList()
        {
            PartsList_Data = new();
            var dlg = new Stueckliste(PartsList_Data);
            Application.ShowModalWindow(dlg);
        }
    }
    public class PartsCount
    {
        public int Count;
        public string Typ = "";
        public string Zeichen = "";
        public string Motivgroesse = "";
        public string Oberflaeche = "";
        public string Flaeche = "";
        public double ddFlaeche;
        public string Dicke = "";
        public string Menge = "";
        public double ddMenge;
        public int Anzahl = 1;
        public PartsCount(string typ, string zeichen, string motiv, string oberflaeche,
            double flaeche, string dicke, double menge, int anzahl)
        {
            // Count always starts at zero and is independent of anzahl.
            Count = 0;
            this.Typ = typ;
            Zeichen = zeichen;
            Motivgroesse = motiv;
            Oberflaeche = oberflaeche;
            // Rounded to two places and formatted with the current culture, so 3.14159 becomes
            // "3.14" and ddFlaeche keeps 3.14159.
            this.Flaeche = Math.Round(flaeche, 2).ToString();
            Dicke = dicke;
            this.Menge = Math.Round(menge, 2).ToString();
            ddFlaeche = flaeche;
            ddMenge = menge;
            this.Anzahl = anzahl;
        }
    }
}
