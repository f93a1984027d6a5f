/*
 * Creates a Civil 3D alignment for each checked entry in importModel.AlignmentToImport and builds
 * it from the OKSTRA axis with the same name. It returns a map from the OKSTRA axis name to the
 * drawing name actually used. For each entry the axis is found, a unique name is reserved, and the
 * alignment is created on the alignment object layer. Geometry elements, profiles and the first
 * design speed band are then added in that order, inside the caller's transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using OKSTRA.Model.CivilHelper;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Import
{
    public class ImportAlignment
    {
        public static Dictionary<string, string> Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            Dictionary<string, string> AddedAlignments = new Dictionary<string, string>();
            foreach (var exAlig in importModel.AlignmentToImport)
            {
                if (exAlig.IsChecked)
                {
                    // First throws InvalidOperationException when no loaded axis has this
                    // Bezeichnung.
                    Achse Ak_AchseInstance = importModel.AllAlignmentObjects.First(a => a.Bezeichnung == exAlig.OkstraType);

                    SettingsObjectLayer layerSettings = importModel.civilDocument.Settings.DrawingSettings.ObjectLayerSettings.GetObjectLayerSetting(SettingsObjectLayerType.Alignment);
                    string nextAlignmentName = Alignment.GetNextUniqueName(exAlig.OkstraType);
                    // Dictionary.Add throws ArgumentException if two checked entries share the
                    // same OkstraType.
                    AddedAlignments.Add(exAlig.OkstraType, nextAlignmentName);


                    // Style must be the name of an AlignmentTypeGerman member. Its integer value
                    // is cast straight to AlignmentType, so both enums must list their members in
                    // the same order.
                    int pos = (int)(AlignmentTypeGerman)Enum.Parse(typeof(AlignmentTypeGerman), exAlig.Style);
                    ObjectId alignmentId = Alignment.Create(importModel.civilDocument, nextAlignmentName, ObjectId.Null, layerSettings.LayerId, exAlig.Style1, exAlig.Style2, (AlignmentType)pos);
                    AlignmentHelper.AddAlignmentEntitiesNew(ta, alignmentId, Ak_AchseInstance.hat_Achselement);
                    ProfileHelper.AddProfileEntities(ta, importModel, exAlig, Ak_AchseInstance, alignmentId);
                    AlignmentHelper.AddDesignSpeed(ta, alignmentId, Ak_AchseInstance.hat_Geschwindigkeitsband.FirstOrDefault());
                }
            }
            return AddedAlignments;
        }
    }
}
