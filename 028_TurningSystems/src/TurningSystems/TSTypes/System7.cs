/*
 * Models one turning-system layout as named parameters in metres and gon, and turns them into 2D
 * edge curves and a restricted-area outline. UpdateParameter keeps B2, B3, B4 and L1 consistent
 * after an edit. SetAlignmentPoints then turns the values into corner points for the right and
 * left edges. GetPolyline fillets those corners and derives the island and side alignments from
 * them. GenerateRestrictedArea joins the filleted right and left curves with their offsets into
 * one drawing entity.
 */
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.Properties;

namespace TurningSystems.TSTypes;

[Serializable]
public class System7 : TurningSystem
{
	public System7()
	{
		Name = Resources.TxtTSSystem7;
	}

	public override void SetDefaultParameters()
	{
		// The defaults already satisfy UpdateParameter's rules: B2 = 2·B3 = 25, B4 = B3 − R2 =
		// 7.2, and L1 = (25 − 6.5)·tan 50 gon = 18.5.
		Parameters =
		[
			new(this, "L1", 18.5, Resources.TxtMeter, 0.0, double.MaxValue, 0.0),
			new(this, "B1", 6.5, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "B2", 25.0, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "B3", 12.5, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "B4", 7.2, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "R1", 3.0, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "R2", 5.3, Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "R3", 20,  Resources.TxtMeter, 0.0, double.MaxValue, 0.01),
			new(this, "W", 50.0, Resources.TxtGon, 0.0, 90.0, 1.0),
			
		];
		UpdateParameter("L1");
	}

	public override void SetAlignmentPoints()
	{
		GetParameterValue("L1", out var l1);
		GetParameterValue("B1", out var b1);
		GetParameterValue("B2", out var b2);
		GetParameterValue("B3", out var b3);
		GetParameterValue("B4", out var b4);
		GetParameterValue("R1", out var r1);
		GetParameterValue("R2", out var r2);
		GetParameterValue("R3", out var r3);
		GetParameterValue("W", out var w);

		// With the defaults (W/2 = 22.5°), l2 ≈ 8.28 and l3 ≈ 5.18, so LengthAlongAxis ≈ 18.5 +
		// 8.28 + 5.18 + 12.5 = 44.46.
		var l2 = r3 * Math.Tan(w.GetAngleRadian() / 2);
		var l3 = b3 * Math.Tan(w.GetAngleRadian() / 2);

		AlignmentPoints.Clear();
		LengthAlongAxis = l1 + l2 + l3 + b3;
		// The right edge runs along y = −B1/2 to the origin, then turns up to y = B3 − B1/2; with
		// the defaults that is −3.25 up to 9.25.
		AlignmentPoints.Add(TSAlignmentSide.Right, [
			new(-LengthAlongAxis, -b1 / 2),
			new(0, -b1 / 2),
			new(0, b3 - b1 / 2)
		]);
		// The sloped leg between the second and third points spans exactly L1 along the axis and
		// B2 − B1 across.
		AlignmentPoints.Add(TSAlignmentSide.Left, [
			new(-LengthAlongAxis, b1 / 2),
			new(-LengthAlongAxis + l2, b1 / 2),
			new(-b3 - l3, b2 - b1 / 2),
			new(0, b2 - b1 / 2),
			new(0, b3 - b1 / 2)
		]);
		// These sides get no points; GetPolyline derives them from the left and right curves.
		AlignmentPoints.Add(TSAlignmentSide.AlignmentLeftSide, []);
		AlignmentPoints.Add(TSAlignmentSide.AlignmentRightSide, []);
		AlignmentPoints.Add(TSAlignmentSide.CentralIsland, []);
	}

	/// <summary>
	/// Возвращает точку касания на оси и линия касательная к осевой касательной.
	/// </summary>
	private (Line2d, Point2d) GetTangentAndIntersectionAtAlignment(double b1, double b3)
	{
		// A full circle of radius B3 centred at (−B3, B3 − B1/2) is cut with the x axis, and its
		// first crossing is used.
		var circle = new CircularArc2d(new(-b3, b3 - b1 / 2), b3);
		var axis = new Line2d(new Point2d(0, 0), new Point2d(-b3 / 2, 0));
		var point = circle.IntersectWith(axis).FirstOrDefault();
		var tangent = circle.GetTangent(point);
		return (tangent, point);
	}

	public override void SetImage()
	{
		SetViewbox(this);
	}

	public override bool UpdateParameter(string parameter)
	{
		if (Lock)
		{
			return false;
		}

		// The blocks run in order, so one edit cascades: B3 = 12.5 sets B2 = 25, then B4 = 7.2,
		// then L1 = 18.5. An early false return keeps values already set.
		if (parameter == "B3")
		{
			if (!GetParameterValue("B3", out var b3))
			{
				return false;
			}

			SetParameterValue("B2", 2 * b3);
		}

		if (parameter == "B2")
		{
			if (!GetParameterValue("B2", out var b2))
			{
				return false;
			}

			SetParameterValue("B3", b2 / 2);
		}

		if (parameter == "R2" || parameter == "B3" || parameter == "B2")
		{
			if (!GetParameterValue("R2", out var r2))
			{
				return false;
			}

			if (!GetParameterValue("B3", out var b3))
			{
				return false;
			}

			SetParameterValue("B4", b3 - r2);
		}

		// Editing B4 keeps R2 fixed and widens B3 and B2 instead.
		if (parameter == "B4")
		{
			if (!GetParameterValue("R2", out var r2))
			{
				return false;
			}

			if (!GetParameterValue("B4", out var b4))
			{
				return false;
			}

			SetParameterValue("B3", r2 + b4);
			SetParameterValue("B2", 2 * (r2 + b4));
		}

		if (parameter == "B2" || parameter == "B1" || parameter == "W" || parameter == "B3" || parameter == "B4")
		{
			if (!GetParameterValue("B2", out var b2))
			{
				return false;
			}

			if (!GetParameterValue("B1", out var b1))
			{
				return false;
			}

			if (!GetParameterValue("W", out var w))
			{
				return false;
			}
			// This ties L1 to the left edge's sloped leg, whose run per unit of rise is tan W.
			SetParameterValue("L1", (b2 - b1) * Math.Tan(w.GetAngleRadian()));
		}

		return true;
	}

	public override bool ValidateParameters(out List<ParameterValue> mismatchedParameters)
	{
		// No constraint is checked; every parameter set is accepted.
		mismatchedParameters = [];
		return true;
	}

	public override Polyline GetPolyline(TSAlignmentSide side)
	{
		// The derived sides have empty point arrays, so their pline starts empty and is replaced
		// below.
		if (!AlignmentPoints.TryGetValue(side, out var value))
		{
			return null;
		}

		var pline = new Polyline();
		for (var i = 0; i < value.Length; i++)
		{
			pline.AddVertexAt(i, value[i], 0.0, 0.0, 0.0);
		}

		if (side == TSAlignmentSide.Left)
		{
			GetParameterValue("R3", out var r3); //радиус закругления 
			GetParameterValue("B3", out var b3);
			// The two corners near the origin are rounded with radius B3, and the first corner
			// with R3.
			Fillet.FilletAndRemoveEnd(pline, 3, b3, false);
			Fillet.FilletAndRemoveEnd(pline, 2, b3);
			Fillet.FilletAndRemoveEnd(pline, 1, r3, true);
			return pline;
		}

		if (side == TSAlignmentSide.CentralIsland)
		{
			// The left curve is shifted by B4 and the right curve the other way. Both start at the
			// crossing of their first segments, extended as lines, so the pieces meet before being
			// joined, closed and rounded with R1.
			GetParameterValue("B4", out var b4);
			var getOffsetLeft = GetPolyline(TSAlignmentSide.Left).GetOffset(b4);
			getOffsetLeft.RemoveVertexAt(0);
			var getOffsetRight = GetPolyline(TSAlignmentSide.Right).GetOffset(-b4);
			var leftLine = getOffsetLeft.GetLineSegment2dAt(0).GetLine();
			var rightLine = getOffsetRight.GetLineSegment2dAt(0).GetLine();
			var pointIntersect = leftLine.IntersectWith(rightLine);
			// Parallel first segments give no crossing, and the starts stay unchanged.
			if (pointIntersect.Count() > 0)
			{
				getOffsetLeft.SetPointAt(0, pointIntersect.ElementAt(0));
				getOffsetRight.SetPointAt(0, pointIntersect.ElementAt(0));
			}

			getOffsetLeft.JoinEntity(getOffsetRight);
			getOffsetLeft.Closed = true;
			GetParameterValue("R1", out var r1);
			getOffsetLeft.FilletAll(r1);
			return getOffsetLeft;
		}

		if (side == TSAlignmentSide.Right)
		{
			GetParameterValue("B3", out var b3);
			Fillet.FilletAndRemoveEnd(pline, 1, b3);
			return pline;
		}

		if (side == TSAlignmentSide.AlignmentLeftSide)
		{
			GetParameterValue("B1", out var b1);
			// The side alignments are the filleted edges shifted by B1/2 in opposite directions.
			return GetPolyline(TSAlignmentSide.Left).GetOffset(b1 / 2);
		}

		if (side == TSAlignmentSide.AlignmentRightSide)
		{
			GetParameterValue("B1", out var b1);
			return GetPolyline(TSAlignmentSide.Right).GetOffset(-b1 / 2);
		}

		return pline;
	}

	public override ObjectId GenerateRestrictedArea(Dictionary<TSAlignmentSide, Polyline> restrictedArea,
		TurningSystemModel model, string name)
	{
		var offset = model.RestrictedAreaWidth;
		// A zero or negative width produces no area.
		if (offset <= 0.0)
		{
			return ObjectId.Null;
		}

		var curveRight = restrictedArea[TSAlignmentSide.Right];
		var curveLeftTmp = restrictedArea[TSAlignmentSide.Left];
		if (model.IsFlipSides)
		{
			offset *= -1;
		}

		var plineOffsetRight = (Polyline)curveRight.GetOffsetCurves(offset)[0];
		// The offset right curve restarts at the original right start, so the outline closes onto
		// it there.
		plineOffsetRight.SetPointAt(0, curveRight.GetPoint2dAt(0));

		// The left curve is offset the opposite way, and its first vertex is dropped, so that its
		// start can be moved onto the original left curve.
		var plineOffsetLeft = (Polyline)curveLeftTmp.GetOffsetCurves(-1 * offset)[0];
		plineOffsetLeft.RemoveVertexAt(0);

		var pointIntersect = new Point3dCollection();
		plineOffsetLeft.IntersectWith(curveLeftTmp, Intersect.ExtendThis, pointIntersect, 0, 0);
		// If the offset does not reach the left curve even when extended, a tangent dummy line twice
		// the width long is added and both are extended. This gives an intersection to trim to.
		if (pointIntersect.Count == 0)
		{
			curveLeftTmp.AddDummyLineInTangentDirection(2 * model.RestrictedAreaWidth);
			plineOffsetLeft.IntersectWith(curveLeftTmp, Intersect.ExtendBoth, pointIntersect, 0, 0);
		}

		if (pointIntersect.Count > 0)
		{
			var pointTanInIntersect = pointIntersect[0].ConvertTo2D();
			// Moving the start of a leading arc shortens it. Its bulge is recomputed as tan(θ/4),
			// where θ is the turn from the new start's tangent to the end tangent, and the old
			// sign is kept.
			if (curveLeftTmp.GetSegmentType(0) == SegmentType.Arc)
			{
				var arc = curveLeftTmp.GetArcSegment2dAt(0);
				var bulge =
					Math.Tan(arc.GetTangent(pointTanInIntersect).Direction.GetAngleTo(arc.GetTangent(arc.EndPoint)
						.Direction) / 4);

				if (curveLeftTmp.GetBulgeAt(0) < 0)
				{
					bulge *= -1;
				}

				curveLeftTmp.SetBulgeAt(0, bulge);
			}

			curveLeftTmp.SetPointAt(0, pointTanInIntersect);
			plineOffsetLeft.SetPointAt(0, pointTanInIntersect);
		}

		// Each offset curve is joined to the other, each original to the other, and then the two
		// results are merged and added to the drawing.
		plineOffsetRight.JoinEntity(plineOffsetLeft);
		curveRight.JoinEntity(curveLeftTmp);
		plineOffsetRight.JoinEntity(curveRight);

		return plineOffsetRight.AddToDataBase(model.NameLayerRestrictedArea, name,
			"TurningSystems", "RestrictedArea");
	}

	public override void SerializeTs()
	{
		// Any existing file at this path is overwritten.
		var file = GetFileName<System7>(this);
		var serializer = new XmlSerializer(typeof(System7));
		using var fs = File.Create(file.FullName);
		serializer.Serialize(fs, this);
	}

	public override void Reset()
	{
		// Deleting the saved file and storing a fresh default instance under this Name discards
		// saved values.
		var file = GetFileName<System7>(this);
		if (file.Exists)
		{
			file.Delete();
		}

		AllTypes[Name] = GetDefaultTurningSystem<System7>();
	}
}
