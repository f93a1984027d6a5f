/*
 * Defines the System1 turning system: seven length parameters, the 2D alignment outlines derived
 * from them, filleted polylines built from those outlines, and an optional restricted-area
 * outline. UpdateParameter keeps L3 equal to B3 and holds L1 = B2 + B3 − B1. The type saves itself
 * as XML to the file given by GetFileName. Reset deletes that file and puts a default instance
 * into AllTypes under Name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions;
using TurningSystems.Extensions.GeometryObjects;
using TurningSystems.Model;
using TurningSystems.Properties;

namespace TurningSystems.TSTypes;

[Serializable]
public class System1 : TurningSystem
{
    public System1()
    {
        Name = Resources.TxtTSSystem1;
    }

    public override void SetDefaultParameters()
    {
        // All parameters are in meters, with a lower bound of 0 and no upper bound.
        Parameters = new List<ParameterValue>
        {
            new ParameterValue(this, "L1", 3.25, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "L2", 4.00, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "L3", 4.50, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "B1", 4.75, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "B2", 4.50, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "B3", 4.50, Resources.TxtMeter, 0.0),
            new ParameterValue(this, "R", 1.00, Resources.TxtMeter, 0.0)
        };
    }

    /// <summary>
    /// Points are local: the axis ends at the origin and the system runs toward negative x. With
    /// the defaults, LengthAlongAxis is 3.25 + 4 + 4.5 = 11.75 and B1/2 is 2.375, so Right runs
    /// from (−11.75, −2.375) to (0, −2.375). Left steps out to y 5.625 between x −8.5 and −4.5,
    /// then back to y 1.125 up to x 0. Each array ends with default(Point2d), the origin.
    /// </summary>
    public override void SetAlignmentPoints()
    {
        GetParameterValue("L1", out var value);
        GetParameterValue("L2", out var value2);
        GetParameterValue("L3", out var value3);
        GetParameterValue("B1", out var value4);
        GetParameterValue("B3", out var value5);
        LengthAlongAxis = value + value2 + value3;
        AlignmentPoints.Clear();
        AlignmentPoints.Add(TSAlignmentSide.Right, new Point2d[3]
        {
            new(0.0 - value - value2 - value3, 0.0 - value4 / 2.0),
            new(0.0, 0.0 - value4 / 2.0),
            default(Point2d)
        });
        AlignmentPoints.Add(TSAlignmentSide.Left, new Point2d[7]
        {
            new(0.0 - value - value2 - value3, value4 / 2.0),
            new(0.0 - value2 - value3, value4 / 2.0),
            new(0.0 - value2 - value3, value4 / 2.0 + value),
            new(0.0 - value3, value4 / 2.0 + value),
            new(0.0 - value3, value4 / 2.0 + value - value5),
            new(0.0, value4 / 2.0 + value - value5),
            default(Point2d)
        });
        AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, new Point2d[2]
        {
            new(0.0 - LengthAlongAxis, 0.0),
            default(Point2d)
        });
    }

    public override void SetImage()
    {
        SetViewbox<System1>(this);
    }

    /// <summary>
    /// Returns false when locked or when a needed value is missing. A B3 change is copied to L3 and
    /// an L3 change to B3. Any change of B1, B2 or B3 then sets L1 = B2 + B3 − B1, for example 4.5
    /// + 4.5 − 4.75 = 4.25. An L1 change sets B1 = B2 + B3 − L1.
    /// </summary>
    public override bool UpdateParameter(string parameter)
    {
        if (Lock)
        {
            return false;
        }

        if (parameter == "B3")
        {
            if (!GetParameterValue("B3", out var value))
            {
                return false;
            }

            SetParameterValue("L3", value);
        }

        if (parameter == "L3")
        {
            if (!GetParameterValue("L3", out var value2))
            {
                return false;
            }

            SetParameterValue("B3", value2);
        }

        if (parameter == "B1" || parameter == "B2" || parameter == "B3")
        {
            if (!GetParameterValue("B1", out var value3) || !GetParameterValue("B2", out var value4) || !GetParameterValue("B3", out var value5))
            {
                return false;
            }

            SetParameterValue("L1", value4 + value5 - value3);
        }

        if (parameter == "L1")
        {
            if (!GetParameterValue("L1", out var value6) || !GetParameterValue("B2", out var value7) || !GetParameterValue("B3", out var value8))
            {
                return false;
            }

            SetParameterValue("B1", value7 + value8 - value6);
        }

        return true;
    }

    /// <summary>
    /// Accepts every parameter set and reports no mismatches.
    /// </summary>
    public override bool ValidateParameters(out List<ParameterValue> mismatchedParameters)
    {
        mismatchedParameters = new List<ParameterValue>();
        return true;
    }

    /// <summary>
    /// Returns null for a side without points. Vertices are added with zero bulge and width. Left
    /// gets extra fillets at vertices 1 and 4 using L1 and L3, plus R-radius transitions, and every
    /// outline finally goes through FilletAll with R.
    /// </summary>
    public override Polyline GetPolyline(TSAlignmentSide side)
    {
        if (!AlignmentPoints.TryGetValue(side, out Point2d[] value))
        {
            return null;
        }

        Polyline polyline = new Polyline();
        for (int i = 0; i < value.Length; i++)
        {
            polyline.AddVertexAt(i, value[i], 0.0, 0.0, 0.0);
        }

        GetParameterValue("R", out var value2);
        if (side == TSAlignmentSide.Left)
        {
            GetParameterValue("L1", out var value3);
            polyline.FilletAt(1, value3);
            polyline.ApplyRFilletBetweenArcAndLine(1, value2);
            GetParameterValue("L3", out var value4);
            polyline.FilletAt(4, value4);
            polyline.ApplyRFilletBetweenLineAndArc(3, value2);
            polyline.ApplyRFilletBetweenArcAndLine(5, value2);
        }

        polyline.FilletAll(value2);
        return polyline;
    }

    /// <summary>
    /// Needs Right and Left entries in restrictedArea, and returns ObjectId.Null when the width is
    /// zero or less. The outlines are offset to opposite sides, with the sign flipped by
    /// IsFlipSides, and each offset keeps its source's first point. The offsets and the originals
    /// are then joined into one polyline on the restricted-area layer, and these joins change the
    /// input polylines.
    /// </summary>
    public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea, TurningSystemModel model, string name)
    {
        double restrictedAreaWidth = model.RestrictedAreaWidth;
        if (restrictedAreaWidth <= 0.0)
        {
            return ObjectId.Null;
        }

        Polyline polyline = restrictedArea[TSAlignmentSide.Right];
        Polyline newPolyline = restrictedArea[TSAlignmentSide.Left];
        if (model.IsFlipSides)
        {
            restrictedAreaWidth *= -1.0;
        }

        Polyline polyline2 = (Polyline)polyline.GetOffsetCurves(restrictedAreaWidth)[0];
        polyline2.SetPointAt(0, polyline.GetPoint2dAt(0));
        Polyline polyline3 = (Polyline)newPolyline.GetOffsetCurves(0.0 - restrictedAreaWidth)[0];
        polyline3.SetPointAt(0, newPolyline.GetPoint2dAt(0));
        polyline2.JoinEntity(polyline3);
        polyline.JoinEntity(newPolyline);
        polyline2.JoinEntity(polyline);
        return polyline2.AddToDataBase(model.NameLayerRestrictedArea, name, "TurningSystems", "RestrictedArea");
    }

    public override void SerializeTs()
    {
        FileInfo fileName = GetFileName<System1>(this);
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(System1));
        using FileStream stream = File.Create(fileName.FullName);
        xmlSerializer.Serialize(stream, this);
    }

    public override void Reset()
    {
        FileInfo fileName = GetFileName<System1>(this);
        if (fileName.Exists)
        {
            fileName.Delete();
        }

        AllTypes[Name] = GetDefaultTurningSystem<System1>();
    }
}
