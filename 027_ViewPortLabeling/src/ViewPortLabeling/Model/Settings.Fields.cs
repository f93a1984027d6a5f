/*
 * Private backing fields of Settings: layer, text style, viewport id and a map from text-style ids
 * to names.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Collections.Generic;

namespace ViewPortLabeling.Model
{
    public partial class Settings
    {
        ObjectId<LayerTableRecord> _Layer;
        ObjectId _textStyle;
        Dictionary<ObjectId, string> _textStyles;
        ObjectId _ViewPortID;
    }
}
