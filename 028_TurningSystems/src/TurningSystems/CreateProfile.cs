/*
 * Builds a Civil 3D layout profile along a new alignment from the model's alignment and profile.
 * GetStationData samples the new alignment every 0.5 stations and reads the model profile at the
 * matching model station. When that read fails, it falls back to a cross slope from GetSlope.
 * CreateProfileFromModel joins the points with fixed tangents. Created profiles are recorded by id
 * and by name, and RestoreIds turns the names back into ids.
 */
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TurningSystems.Extensions;
using TurningSystems.Model;

namespace TurningSystems;

public partial class CreateProfile
{
    public List<string> TempProfiles;

    /// <summary>
    /// Known stations with their slopes. GetSlope reads this list and appends every value it
    /// interpolates.
    /// </summary>
    List<AlignmentProfileStationSlope> _stationDataList;

    public CreateProfile ()
    {
        TempObjects = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
        _stationDataList = new List<AlignmentProfileStationSlope>();
    }

    public ObjectId<Autodesk.Civil.DatabaseServices.Profile> CreateProfileFromModel (TurningSystemModel model, ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignmentId)
    {
        return (ObjectId<Autodesk.Civil.DatabaseServices.Profile>)
        TS.Document.LockAndExecute(
            ta =>
        {
            var al = model.IdAlignment.GetObject(OpenMode.ForRead);
            var alignment = alignmentId.GetObject(OpenMode.ForRead);
            var id = (ObjectId<Autodesk.Civil.DatabaseServices.Profile>)Autodesk.Civil.DatabaseServices.Profile.CreateByLayout(DWGObjects.GetNewName<Autodesk.Civil.DatabaseServices.Profile>($"Profile_{alignment.Name}_"), Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument, alignment.Name, model.NameLayerTurningSystem, model.NameProfileStyle, model.NameProfileLabelStyle);

            AddToTempIds(id);
            DWGObjects.ClearProfiles();
            var profile = id.GetObject(OpenMode.ForWrite);

            // add the fixed tangents to the profile
            var stations = GetStationData(model, alignmentId);
            // N points give N - 1 tangents, each joining point i to point i + 1 after entity i.
            // With fewer than two points, no tangent is added.
            for (int i = 0; i < stations.Count() - 1; i++)
            {
                profile.Entities.AddFixedTangentWithPreviousEntity((uint)i, stations.ElementAt(i), stations.ElementAt(i + 1));
            }
            return id;
        });
    }

    public IEnumerable<Point2d> GetStationData (TurningSystemModel model, ObjectId<Autodesk.Civil.DatabaseServices.Alignment> newAlignmentId)
    {
        var stations = new List<Point2d>();
        return TS.Document.LockAndExecute(
            ta =>
        {
            var am = model.IdAlignment;
            var axy = am.GetObject(OpenMode.ForRead);

            var newAlignment = newAlignmentId.GetObject(OpenMode.ForRead);
            var profileId = model.IdProfile;
            var profile = profileId.GetObject(OpenMode.ForRead);

            var x = 0.0;
            var y = 0.0;
            var sta = 0.0;
            var off = 0.0;
            var station = newAlignment.StartingStation;
            const double StationIncrement = 0.5;
            // A zero-length alignment yields an empty list.
            if (Math.Abs(newAlignment.EndingStation - station) <= Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                return stations;
            while (station <= newAlignment.EndingStation)
            {
                // The centre-line point (offset 0) of the new alignment becomes a station and
                // offset on the model alignment. The model profile is read at that station.
                newAlignment.PointLocation(station, 0, ref x, ref y);
                axy.StationOffset(x, y, ref sta, ref off);

                // get profile elevation at station
                double elevation = 0.0;
                try
                {
                    elevation = profile.ElevationAt(sta);
                }
                catch
                {
                    // Where the profile gives no elevation, the offset distance times the cross
                    // slope on that side is used. This is NaN when GetSlope finds no matching
                    // station.
                    var slope = GetSlope(sta, off);
                    elevation = Math.Abs(off) * slope;
                }
                // Points are rounded to five decimals, and one within EqualPoint of the last kept
                // point is skipped.
                var station2d = new Point2d(Math.Round(sta, 5), Math.Round(elevation, 5));
                // add the station and elevation to the list
                if(stations.Count() == 0 || stations.Last().GetDistanceTo(station2d) > Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                {
                    stations.Add(station2d);
                }
                // Steps are clamped to the end station, so the last sample lands on it. For
                // example, start 0 and end 1.2 sample 0, 0.5, 1.0 and 1.2, then stop.
                if (station == newAlignment.EndingStation)
                    break;

                // increment the station by 0.5 meters
                station += StationIncrement;
                station = Math.Min(newAlignment.EndingStation, station);
            }
            return stations.Distinct();
        });
    }

    /// <summary>
    /// An entry within EqualPoint gives its right slope for offset &gt;= 0 and its left slope
    /// otherwise. Failing that, the two neighbouring entries enclosing the station are blended
    /// linearly. For example, between 10 (left 0.02) and 20 (left 0.04), station 12.5 gives r =
    /// 0.25, l = 0.75 and 0.02 * 0.75 + 0.04 * 0.25 = 0.025.
    /// </summary>
    double GetSlope (double station, double offset)
    {
        var item = _stationDataList.FirstOrDefault(s => Math.Abs(s.Station - station) <= Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint);
        if (item != null)
        {
            return offset >= 0.0 ? item.SlopeRight : item.SlopeLeft;
        }
        for (int i = 0; i < _stationDataList.Count - 1; i++)
        {
            var first = _stationDataList[i];
            var last = _stationDataList[i + 1];
            // Getting the slope values.
            if (first.Station < station && last.Station > station)
            {
                var r = (station - first.Station) / (last.Station - first.Station);
                var l = (last.Station - station) / (last.Station - first.Station);

                var newLS = first.SlopeLeft * l + last.SlopeLeft * r;
                var newRS = first.SlopeRight * l + last.SlopeRight * r;
                // Caching the blended entry lets a later call at this station take the exact-match
                // path.
                _stationDataList.Add(new AlignmentProfileStationSlope(station, newRS, newLS, 0.0));
                return offset >= 0.0 ? newRS : newLS;
            }

        }
        return double.NaN;
    }

    void AddToTempIds (ObjectId<Autodesk.Civil.DatabaseServices.Profile> id)
    {
        TempObjects.Add((Autodesk.AutoCAD.DatabaseServices.ObjectId)id);
        if (TempProfiles == null)
        {
            TempProfiles = new List<string>();
        }
        TempProfiles.Add(id.GetEntityName<Autodesk.Civil.DatabaseServices.Profile>());
    }

    /// <summary>
    /// Does nothing if no profile was recorded. Names that are empty or no longer in
    /// DWGObjects.AllProfiles are skipped.
    /// </summary>
    public void RestoreIds ()
    {
        if (TempProfiles == null)
            return;
        foreach (var name in TempProfiles)
        {
            if (!String.IsNullOrEmpty(name) &&
                DWGObjects.AllProfiles.TryGetValue(name, out ObjectId<Autodesk.Civil.DatabaseServices.Profile> objectId))
            {
                TempObjects.Add((Autodesk.AutoCAD.DatabaseServices.ObjectId)objectId);
            }
        }
    }
}
