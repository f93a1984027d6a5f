/*
 * Extension methods that list Civil 3D alignments in the drawing and let the user pick alignments,
 * stations and offsets interactively. Alignment lists are gathered inside a transaction, filtered
 * against a flag set of alignment types through GetFlagged and IsAllowed, de-duplicated and sorted
 * by name, then handed to the editor's entity prompt by the pickers. PickStationOffset runs a
 * point prompt while a nested transient helper follows the cursor, shows the current station or
 * offset in a tooltip and draws a red perpendicular line from the alignment. Typed numbers come
 * back as keywords and are turned into a station or offset.
 */
using AutoCAD.Extensions.Civil.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.Geometry;
using AutoCAD.Extensions.UI.Controls;
using AutoCAD.Extensions.UI.EditorInput;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using Color = Autodesk.AutoCAD.Colors.Color;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public static class AlignmentExtensions
{
	/// <summary>
	/// With requiresCorridor, only alignments referenced by some corridor baseline are collected;
	/// otherwise every alignment of civilDoc is tested against allowedTypes. Objects are opened
	/// under a transaction on the working database.
	/// </summary>
	public static List<ObjectId<Alignment>> GetAllAlignments(this Autodesk.Civil.ApplicationServices.CivilDocument civilDoc, bool requiresCorridor, FlaggedAlignmentType allowedTypes)
	{
		List<ObjectId<Alignment>> alignmentIds = new List<ObjectId<Alignment>>();
		using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
		{
			if (requiresCorridor)
			{
				foreach (ObjectId corridorId in civilDoc.CorridorCollection)
				{
					foreach (Baseline baseline in ((Autodesk.Civil.DatabaseServices.Corridor)corridorId.GetObject(OpenMode.ForRead)).Baselines)
					{
						try
						{
							// Baselines without an alignment are skipped before the alignment is
							// opened to read its type.
							if (baseline.AlignmentId != ObjectId.Null && IsAllowed(((Alignment)baseline.AlignmentId.GetObject(OpenMode.ForRead)).AlignmentType, allowedTypes))
								alignmentIds.Add(baseline.AlignmentId);
						}
						catch (InvalidOperationException)
						{
							// This baseline can lead to a database inconsistency error, so we just step over it.
						}
					}
				}
			}
			else
			{
				foreach (ObjectId alignmentId in civilDoc.GetAlignmentIds())
					if (IsAllowed(((Alignment)alignmentId.GetObject(OpenMode.ForRead)).AlignmentType, allowedTypes))
						alignmentIds.Add(alignmentId);
			}
			// Distinct is needed because several baselines, even in different corridors, can
			// reference one alignment; two corridors on the same alignment yield one entry. ToList
			// forces the name lookups while ta is still open.
			alignmentIds = alignmentIds
				.Distinct()
				.OrderBy(alignmentId =>
				{
					using Alignment alignment = alignmentId.GetObject(ta, OpenMode.ForRead);
					return alignment.Name;
				})
				.ToList();
			ta.Commit();
		}
		return alignmentIds;
	}

	public static List<ObjectId<Alignment>> GetAllAlignmentsFromActiveDwg(bool requiresCorridor, FlaggedAlignmentType allowedTypes)
	{
		return GetAllAlignments(CivilApplication.ActiveDocument, requiresCorridor, allowedTypes);
	}

	/// <summary>
	/// ToArray materializes the ids inside the transaction, so the result does not depend on the
	/// alignment staying open.
	/// </summary>
	public static IEnumerable<ObjectId<Alignment>> GetChildOffsetAlignmentIds(this ObjectId<Alignment> alignmentId, bool onlyDynamicUpdate)
	{
		return TransactionHelper.Wrap(ta =>
		{
			using Alignment alignment = alignmentId.GetObject(ta, OpenMode.ForRead);
			return alignment.GetChildOffsetAlignmentIds(onlyDynamicUpdate).Cast<ObjectId>().Select(oId => new ObjectId<Alignment>(oId)).ToArray();
		});
	}

	/// <summary>
	/// Returns the first corridor in the active document with a baseline on this alignment, or the
	/// null id if none has one.
	/// </summary>
	public static ObjectId<Autodesk.Civil.DatabaseServices.Corridor> GetCorridor(this ObjectId<Alignment> alignmentId)
	{
		return alignmentId.TheId.Database.Wrap(ta =>
		{
			foreach (ObjectId corridorId in CivilApplication.ActiveDocument.CorridorCollection)
				foreach (Baseline baseline in ((Autodesk.Civil.DatabaseServices.Corridor)ta.GetObject(corridorId, OpenMode.ForRead)).Baselines)
					if (baseline.AlignmentId == alignmentId.TheId)
						return new ObjectId<Autodesk.Civil.DatabaseServices.Corridor>(corridorId);

			return ObjectId<Autodesk.Civil.DatabaseServices.Corridor>.Null;
		});
	}

	public static IEnumerable<AlignmentEntity> GetEntities(this Alignment alignment)
	{
		return alignment.Entities;
	}

	/// <summary>
	/// Types without a case map to All, so IsAllowed admits them only when allowedTypes contains
	/// every flag that All includes.
	/// </summary>
	public static FlaggedAlignmentType GetFlagged(this AlignmentType alignmentType)
	{
		switch (alignmentType)
		{
			case AlignmentType.Centerline:
				return FlaggedAlignmentType.Centerline;
			case AlignmentType.Offset:
				return FlaggedAlignmentType.Offset;
			case AlignmentType.CurbReturn:
				return FlaggedAlignmentType.CurbReturn;
			case AlignmentType.Utility:
				return FlaggedAlignmentType.Utility;
			case AlignmentType.Rail:
				return FlaggedAlignmentType.Rail;
			default:
				return FlaggedAlignmentType.All;
		}
	}

	/// <summary>
	/// A null alignment id yields an empty sequence without starting a transaction.
	/// </summary>
	public static IEnumerable<ObjectId<Profile>> GetProfiles(this ObjectId<Alignment> alignmentId)
	{
		if (alignmentId.IsNull)
			return Enumerable.Empty<ObjectId<Profile>>();
		return TransactionHelper.Wrap(ta =>
		{
			using Alignment alignment = alignmentId.GetObject(ta, OpenMode.ForRead);
			return alignment.GetProfileIds().Cast<ObjectId>().Select(id => new ObjectId<Profile>(id));
		});
	}

	/// <summary>
	/// Example: allowed = Centerline | Offset admits an Offset alignment, because HasFlag(Offset)
	/// is true, but rejects a Rail alignment.
	/// </summary>
	public static bool IsAllowed(this AlignmentType allowee, FlaggedAlignmentType allowed)
	{
		return allowed.HasFlag(allowee.GetFlagged());
	}

	public static IEnumerable<AlignmentSubEntity> GetSubEntities(this Alignment alignment)
	{
		return alignment.Entities.SelectMany(entity => entity.GetSubEntities());
	}

	/// <summary>
	/// Returns the sub-entities of one alignment entity in their listed order. For SCS, SSCSS and
	/// STS, each part is read separately, and a part whose getter throws InvalidOperationException
	/// is left out; the SSCSS arc is read without that guard. Entity types not matched here return
	/// an empty list.
	/// </summary>
	public static IEnumerable<AlignmentSubEntity> GetSubEntities(this AlignmentEntity alignment)
	{
		List<AlignmentSubEntity> alignmentSegments = new List<AlignmentSubEntity>();
		switch (alignment)
		{
			case AlignmentCCRC alignmentCCRC:
				return new AlignmentSubEntity[] { alignmentCCRC.Arc1, alignmentCCRC.Arc2, alignmentCCRC.Arc3 };
			case AlignmentCRC aligmentCRC:
				return new AlignmentSubEntity[] { aligmentCRC.Arc1, aligmentCRC.Arc2 };
			case AlignmentCTC alignmentCTC:
				return new AlignmentSubEntity[] { alignmentCTC.Arc1, alignmentCTC.Tangent, alignmentCTC.Arc2 };
			case AlignmentSCS alignmentSCS:
				try
				{
					alignmentSegments.Add(alignmentSCS.SpiralIn);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSCS.Arc);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSCS.SpiralOut);
				}
				catch (InvalidOperationException)
				{ }
				break;
			case AlignmentSCSCS alignmentSCSCS:
				return new AlignmentSubEntity[] { alignmentSCSCS.Spiral1, alignmentSCSCS.Arc1, alignmentSCSCS.Spiral2, alignmentSCSCS.Arc2, alignmentSCSCS.Spiral3 };
			case AlignmentSCSSCS alignmentSCSSCS:
				return new AlignmentSubEntity[] { alignmentSCSSCS.Spiral1, alignmentSCSSCS.Arc1, alignmentSCSSCS.Spiral2, alignmentSCSSCS.Spiral3, alignmentSCSSCS.Arc2, alignmentSCSSCS.Spiral4 };
			case AlignmentSSCSS alignmentSSCSS:
				try
				{
					alignmentSegments.Add(alignmentSSCSS.Spiral1);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSSCSS.Spiral2);
				}
				catch (InvalidOperationException)
				{ }
				alignmentSegments.Add(alignmentSSCSS.Arc);
				try
				{
					alignmentSegments.Add(alignmentSSCSS.Spiral3);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSSCSS.Spiral4);
				}
				catch (InvalidOperationException)
				{ }
				break;
			case AlignmentSTS alignmentSTS:
				try
				{
					alignmentSegments.Add(alignmentSTS.SpiralIn);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSTS.Tangent);
				}
				catch (InvalidOperationException)
				{ }
				try
				{
					alignmentSegments.Add(alignmentSTS.SpiralOut);
				}
				catch (InvalidOperationException)
				{ }
				break;
		}
		return alignmentSegments;
	}

	/// <summary>
	/// The candidate alignments are supplied to the editor prompt as a delegate over the same
	/// filtered, name-sorted list.
	/// </summary>
	public static PromptEntityIdResult<Alignment> PickAlignment(string message, bool requiresCorridor, FlaggedAlignmentType allowedTypes)
	{
		return Application.DocumentManager.CurrentDocument.Editor
			.GetEntityId<Alignment>(message, () => GetAllAlignmentsFromActiveDwg(requiresCorridor, allowedTypes), "Name");
	}

	public static PromptEntityIdResult<Alignment> PickOffsetAlignment(ObjectId<Alignment> baseAlignment, string message, bool onlyDynamicUpdate)
	{
		return Application.DocumentManager.CurrentDocument.Editor
			.GetEntityId<Alignment>(message, () => GetChildOffsetAlignmentIds(baseAlignment, onlyDynamicUpdate), "Name");
	}

	/// <summary>
	/// The reference station fixes the perpendicular's start, so only its end moves with the picked
	/// offset.
	/// </summary>
	public static PromptStationOffsetResult PickOffset(this Alignment alignment, string message, Station referenceStation)
	{
		return alignment.PickStationOffset(message, PickOnAlignment.Offset, referenceStation);
	}

	public static PromptStationOffsetResult PickStation(this Alignment alignment, string message)
	{
		return alignment.PickStationOffset(message, PickOnAlignment.Station);
	}

	/// <summary>
	/// A typed number is accepted as a station or an offset, depending on pickOnAlignment. A picked
	/// point is projected onto the alignment. Any other prompt status is passed back unchanged.
	/// </summary>
	public static PromptStationOffsetResult PickStationOffset(this Alignment alignment, string message, PickOnAlignment pickOnAlignment, Station? referenceStation = null)
	{
		Editor editor = Application.DocumentManager.CurrentDocument.Editor;
		using PickStationOffsetTransient transient = new PickStationOffsetTransient(alignment, editor, pickOnAlignment, referenceStation);
		// Arbitrary input makes typed text return with Keyword status instead of being rejected.
		PromptPointOptions pointOptions = new PromptPointOptions(message) { AllowArbitraryInput = true };
		PromptPointResult pointResult = editor.GetPoint(pointOptions);
		switch (pointResult.Status)
		{
			case PromptStatus.Keyword:
				// Example: typing 125.5 in Station mode gives station 125.5 with offset 0; in
				// Offset mode it gives station 0 with offset 125.5. Text that does not parse
				// returns Error carrying that text.
				if (double.TryParse(pointResult.StringResult, out double doubleValue))
				{
					switch (pickOnAlignment)
					{
						case PickOnAlignment.Station:
							return new PromptStationOffsetResult(new Station(doubleValue), new Distance(0), pointResult.Value, PromptStatus.OK);
						case PickOnAlignment.Offset:
							return new PromptStationOffsetResult(new Station(0), new Distance(doubleValue), pointResult.Value, PromptStatus.OK);
						default:
							throw new ArgumentException();
					}
				}
				else
					return new PromptStationOffsetResult(PromptStatus.Error, pointResult.StringResult);

			case PromptStatus.OK:
				try
				{
					double pickStation = 0d;
					double offset = 0d;
					// Points that lie outside the alignment's station range throw
					// PointNotOnEntityException.
					alignment.StationOffset(pointResult.Value.X, pointResult.Value.Y, ref pickStation, ref offset);
					return new PromptStationOffsetResult((Station)pickStation, (Distance)offset, pointResult.Value, PromptStatus.OK);
				}
				catch (PointNotOnEntityException)
				{
					editor.WriteMessage("Der gewählte Punkt befindet sich an keiner Achse.");
					return new PromptStationOffsetResult(PromptStatus.Error, "Der gewählte Punkt befindet sich an keiner Achse.");
				}

			default:
				return new PromptStationOffsetResult(pointResult.Status, pointResult.StringResult);
		}
	}

	/// <summary>
	/// Ties a cursor monitor, a tooltip and a perpendicular line together for the duration of one
	/// point prompt; it is created before the prompt and disposed after it.
	/// </summary>
	private class PickStationOffsetTransient : IDisposable
	{
		private readonly Alignment _alignment;
		private readonly AlignmentPerpendicular _alignmentPerpendicular;
		private readonly Station? _referenceStation;
		private readonly PickOnAlignment _pickOnAlignment;

		private readonly ToolTip _toolTip = new ToolTip();

		private readonly TransientPointMonitor _transientPointMonitor;

		public PickStationOffsetTransient(Alignment alignment, Editor editor, PickOnAlignment pickOnAlignment, Station? referenceStation)
		{
			_alignment = alignment;
			_pickOnAlignment = pickOnAlignment;
			_referenceStation = referenceStation;
			// Without a reference station, the line starts anchored at the alignment's starting
			// station until the cursor moves.
			_alignmentPerpendicular = new AlignmentPerpendicular(alignment, referenceStation ?? (Station)_alignment.StartingStation);
			// The monitor receives the perpendicular line and Update as its cursor callback.
			_transientPointMonitor = new TransientPointMonitor(editor, _alignmentPerpendicular.Perpendicular, Update);
		}

		/// <summary>
		/// With a reference station, the line stays anchored at that station and only its end moves
		/// to the cursor's offset; otherwise both ends follow the cursor. A cursor beyond the
		/// alignment throws, and the exception is swallowed, so the tooltip and line keep their
		/// last state.
		/// </summary>
		private void Update(Point3d mousePoint)
		{
			try
			{
				(Station station, Distance offset) = _alignment.StationOffset(mousePoint.To2d());

				_toolTip.UpdateContent(_pickOnAlignment == PickOnAlignment.Station ? station.ToString() : offset.ToString());

				if (_referenceStation.HasValue)
					_alignmentPerpendicular.Update(offset);
				else
					_alignmentPerpendicular.Update(mousePoint);
			}
			catch (PointNotOnEntityException)
			{ }
		}

		/// <summary>
		/// Disposes the tooltip, the monitor and then the line the monitor was given.
		/// </summary>
		public void Dispose()
		{
			_toolTip.Dispose();
			_transientPointMonitor.Dispose();
			_alignmentPerpendicular.Dispose();
		}
	}

	/// <summary>
	/// Holds a line whose start point lies on the alignment (StationPoint) and whose end point is
	/// the offset location (OffsetPoint).
	/// </summary>
	private class AlignmentPerpendicular : IDisposable
	{
		private readonly Alignment _alignment;
		private readonly Station _referenceStation;

		public Line Perpendicular { get; }
		public Point3d OffsetPoint { get => Perpendicular.EndPoint; set => Perpendicular.EndPoint = value; }
		public Point3d StationPoint { get => Perpendicular.StartPoint; set => Perpendicular.StartPoint = value; }

		/// <summary>
		/// This constructor leaves both endpoints at their defaults and _referenceStation at
		/// default(Station).
		/// </summary>
		public AlignmentPerpendicular(Alignment alignment)
		{
			_alignment = alignment;
			Perpendicular = new Line();
			Perpendicular.SetDatabaseDefaults();
			Perpendicular.ColorIndex = 1;
		}

		/// <summary>
		/// The line's start is placed on the alignment at the reference station with zero offset.
		/// </summary>
		public AlignmentPerpendicular(Alignment alignment, Station referenceStation) : this(alignment)
		{
			_referenceStation = referenceStation;
			StationPoint = _alignment.PointLocation(_referenceStation, new Distance(0)).To3d();
		}

		/// <summary>
		/// GetClosestPointTo is called with extend false, so the start stays on the alignment
		/// itself.
		/// </summary>
		public void Update(Point3d mousePoint)
		{
			StationPoint = _alignment.GetClosestPointTo(mousePoint, false);
			OffsetPoint = mousePoint;
		}

		/// <summary>
		/// Relies on _referenceStation, so it gives a meaningful point only after the two-argument
		/// constructor.
		/// </summary>
		public void Update(Distance offset)
		{
			OffsetPoint = _alignment.PointLocation(_referenceStation, offset).To3d();
		}

		public void Dispose()
		{
			Perpendicular.Dispose();
		}
	}

	/// <summary>
	/// Turns the API's ref outputs into a Point2d, for example station 100 and offset 5 give the
	/// point 5 units to the side at station 100.
	/// </summary>
	public static Point2d PointLocation(this Alignment alignment, Station station, Distance offset)
	{
		double x = 0d;
		double y = 0d;
		alignment.PointLocation(station.Value, offset.Value, ref x, ref y);
		return new Point2d(x, y);
	}

	/// <summary>
	/// Fills station and offset through the refs and returns the foot point on the alignment at
	/// that station with zero offset.
	/// </summary>
	public static Point2d StationOffset(this Alignment alignment, Point2d point, ref double station, ref double offset)
	{
		alignment.StationOffset(point.X, point.Y, ref station, ref offset);
		return alignment.PointLocation((Station)station, (Distance)0d);
	}

	/// <summary>
	/// Same projection as the ref overload, but returns the station and offset as a typed tuple
	/// without the foot point.
	/// </summary>
	public static (Station station, Distance offset) StationOffset(this Alignment alignment, Point2d point)
	{
		double station = 0d;
		double offset = 0d;
		alignment.StationOffset(point.X, point.Y, ref station, ref offset);
		return (new Station(station), new Distance(offset));
	}
}
