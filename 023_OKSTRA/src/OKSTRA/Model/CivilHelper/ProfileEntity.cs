/*
 * Data holder for one profile point: station, elevation and radius.
 */
namespace OKSTRA.Model.CivilHelper;
public class ProfileEntity
{
    public double Elevation {  get; set; }

    public double Station { get; set; }

    public double Radius { get; set; }
}
