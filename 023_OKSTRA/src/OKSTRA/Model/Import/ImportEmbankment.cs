/*
 * For each checked embankment entry, draws one embankment hatch per linked OKSTRA embankment
 * object, bounded by that object's upper and lower edges. Each edge is first created as a polyline
 * on the entry's layer, and the ids are collected per side. A hatch boundary is then built from
 * the two lists. The dialog model receives that boundary, the entry's layer and that layer's
 * colour, with lines switched off. An EmbankmentHatch tied to the current document's link manager
 * then draws the hatch.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using EmbankmentHatches.Core;
using C3D.EmbankmentHatches;
using OKSTRA.Model.CivilHelper;
using Oklabi.NET.Wrapper;
using System.Collections.Generic;


namespace OKSTRA.Model.Import
{
    public class ImportEmbankment
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            foreach (var embankment in importModel.EmbankmentToImport)
            {
                if (!embankment.IsChecked) continue;

                foreach (var linkedEmbankments in embankment.LinkedEmbankmentObjects)
                {
                    // A new list is built for each linked object, so each hatch uses only its own
                    // edges.
                    List<ObjectId<Curve>> upperEdges = new List<ObjectId<Autodesk.AutoCAD.DatabaseServices.Curve>>();
                    foreach (var upperEdge in linkedEmbankments.hat_Oberkante)
                    {
                        var line = GeometryConverter.GetPolyline(upperEdge.Liniengeometrie, embankment.layerID, ta, TableRecord);
                        // The boundary builder takes typed curve ids, so each polyline id is cast
                        // to ObjectId<Curve>.
                        upperEdges.Add((ObjectId<Curve>)line.Id);
                    }
                    List<ObjectId<Curve>> lowerEdges = new List<ObjectId<Autodesk.AutoCAD.DatabaseServices.Curve>>();
                    foreach (var lowerEdge in linkedEmbankments.hat_Unterkante)
                    {
                        var line = GeometryConverter.GetPolyline(lowerEdge.Liniengeometrie, embankment.layerID, ta, TableRecord);
                        lowerEdges.Add((ObjectId<Curve>)line.Id);
                    }
                    EditHatchDialogModel dialogModel = new EditHatchDialogModel(Application.DocumentManager.CurrentDocument);
                    dialogModel.Boundary = HatchBoundary.FromUpperAndLowerCurve(upperEdges, lowerEdges);
                    dialogModel.LinesOn = false;
                    // The hatch colour is read from the layer record, so the hatch matches the
                    // colour of the layer it is placed on.
                    dialogModel.HatchColor = GetLayerColor(embankment.layerID, ta);
                    dialogModel.HatchLayer = embankment.layerID;

                    EmbankmentHatch hatch = new EmbankmentHatch(dialogModel, DocumentEventHandlers.Get<EmbankmentHatchesLinkManager>(Application.DocumentManager.CurrentDocument));
                    hatch.Draw();
                }
            }
        }

        /// <summary>
        /// Opens the layer record read-only in the caller's transaction and returns its colour.
        /// layerid must refer to a LayerTableRecord, or the cast throws InvalidCastException.
        /// </summary>
        public static Color GetLayerColor(ObjectId layerid, Transaction ta)
        {
            var layerRecord = (LayerTableRecord)ta.GetObject(layerid, OpenMode.ForRead);
            return layerRecord.Color;
        }
    }
}
