/*
 * Plain record of one station's left and right slopes and widths plus an elevation.
 */
namespace CentralIsland {
  public class CreateSlope {
    public double Station;
    public double SlopeL;
    public double SlopeR;
    public double WidthL;
    public double WidthR;
    public double Elevation;

    /// <summary>
    /// The right slope comes before the left in the arguments, unlike the widths.
    /// </summary>
    public CreateSlope(double station, double r, double l, double el, double bl, double br) {
      this.Station = station;
      this.SlopeL = l;
      this.SlopeR = r;
      this.WidthL = bl;
      this.WidthR = br;
      this.Elevation = el;
    }
  }
}
