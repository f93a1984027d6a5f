/*
 * Mutable per-station record of left and right cross values, a 2D point and Winkel.
 */
namespace CentralIsland {
  using Autodesk.AutoCAD.Geometry;

  public class StationData {
    public double Station { get; set; }
    public double CrossL { get; set; }
    public double CrossR { get; set; }
    public Point2d StationPoint2d { get; set; }
    public double Winkel { get; set; }

    /// <summary>
    /// StationPoint2d is left unset here, so it keeps its struct default.
    /// </summary>
    public StationData(double station) {
      this.Station = station;
      this.CrossL = 0;
      this.CrossR = 0;
      this.Winkel = 0;
    }
  }
}
