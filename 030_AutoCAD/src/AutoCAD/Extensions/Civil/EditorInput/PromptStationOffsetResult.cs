using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.EditorInput;

/// <summary>
/// Result of picking a station or an offset on an alignment: the station, the offset and the picked point.
/// </summary>
public class PromptStationOffsetResult
{
  public PromptStationOffsetResult(Station station, Distance offset, Point3d point, PromptStatus status)
  {
    Station = station;
    Offset = offset;
    Point = point;
    Status = status;
  }

  public PromptStationOffsetResult(PromptStatus status, string stringResult)
  {
    Status = status;
    StringResult = stringResult;
  }

  public PromptStatus Status { get; }
  public string StringResult { get; }
  public Station Station { get; }
  public Distance Offset { get; }
  public Point3d Point { get; }
}
