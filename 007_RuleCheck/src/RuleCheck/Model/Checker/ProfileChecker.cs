/*
 * Checks a Civil 3D profile of an alignment against numeric limits from a rule category: minimum
 * and maximum tangent grade, minimum crest and sag curve radius, and minimum tangent length. The
 * constructor resolves the alignment, profile and profile view once, and these properties are
 * shared by all the checks. CheckAllRules calls each check whose rule is enabled. Each check scans
 * the matching profile entities, builds a Result for every entity that breaks the limit, and
 * returns a Test with headings and results sorted by start station. If station or highlight data
 * cannot be filled for an entity, its result is still kept, with "NaN" as the station.
 */
using System.Globalization;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using RuleCheck.Model.Properties;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace RuleCheck.Model.Checker;

public class ProfileChecker
{
    /// <summary>
    /// Set to null in the constructor when CivilExplorer reports that the profile is not part of
    /// the alignment; every check returns null while it is null.
    /// </summary>
    public Profile? Profile { get; }
    public Alignment? Alignment { get; }
    /// <summary>
    /// Used to turn station and elevation into drawing coordinates for the highlight points.
    /// </summary>
    public ProfileView? ProfileView { get; }

    public ProfileChecker(ObjectId<Profile> profile, ObjectId<Alignment> alignment)
    {
        Alignment = CivilExplorer.GetAlignment(alignment);
        Profile = CivilExplorer.GetProfile(profile);
        
        // Must run before the profile view lookup, so that a profile from another alignment
        // reaches GetProfileView as null.
        if (!CivilExplorer.IsProfileInAlignment(Alignment, Profile))
        {
            Profile = null;
        }

        ProfileView = CivilExplorer.GetProfileView(Alignment, Profile);
    }

    /// <summary>
    /// Each rule is fetched from the category by name, and its check runs only when the rule is to
    /// be performed and a profile exists. Tests are appended in a fixed order: grades, then radii,
    /// then tangent length.
    /// </summary>
    public void CheckAllRules(Category category, ICollection<Test> Results)
    {
        var minimumGrade = category.GetRule("MinimumGrade");
        if (minimumGrade.IsPerformTest() && Profile != null)
        {
            Results.Add(CheckMinimumGrade(minimumGrade));
        }
        var maximumGrade = category.GetRule("MaximumGrade");
        if (maximumGrade.IsPerformTest() && Profile != null)
        {
            Results.Add(CheckMaximumGrade(maximumGrade));
        }

        var minimumCrestRadius = category.GetRule("MinimumCrestRadius");
        if (minimumCrestRadius.IsPerformTest() && Profile != null)
        {
            Results.Add(CheckMinimumCrestRadius(minimumCrestRadius));
        }
        var minimumSagRadius = category.GetRule("MinimumSagRadius");
        if (minimumSagRadius.IsPerformTest() && Profile != null)
        {
            Results.Add(CheckMinimumSagRadius(minimumSagRadius));
        }

        var minimumTangentLength = category.GetRule("MinimumTangentLength");
        if (minimumTangentLength.IsPerformTest() && Profile != null)
        {
            Results.Add(CheckMinimmumTangentLength(minimumTangentLength));
        }
        Results = Results.Where(t => t != null).ToList();
    }

    #region Groupe "Gradiente"

    /// <summary>
    /// Prüft die Mindestlängsneigung.
    /// </summary>
    /// <returns>Netz-Objekt</returns>
    public Test? CheckMinimumGrade(Rule rule)
    {
        // The Test object is built up step by step below; for a missing profile the method returns
        // null instead.
        var netz = new Test();
        if (Profile == null)
        {
            return null;
        }
        // Only tangent entities are kept here, which is what allows the Cast to ProfileTangent
        // further down.
        var allTangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);

        netz.ElementCategory = ElementCategory.Profile;
        netz.TestName = rule.Name;
        netz.TestDescription = "- " + rule.Description;
        netz.Heading1 =
            $"{Resources.TestParameter}{rule.Elementart} s > s-min; s-min = {rule.Value}{rule.Unit}";
        netz.Heading2 = Resources.DetectedDeviation;
        netz.Heading2Colour = "Black";

        // The limit is parsed with the invariant culture, so the rule text must use a dot as the
        // decimal separator. It is compared as a percent.
        var s_min = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

        List<Result> originResults = new List<Result>();
        foreach (var tangent in allTangents.Cast<ProfileTangent>())
        {
            //Aground auf 2 runden
            var grade = Math.Abs(Math.Round(tangent.Grade * 100, 2));
            // Grade is a ratio: it is multiplied by 100 to give a percent, rounded to two decimals
            // and made absolute, so rising and falling tangents are judged alike. Example: Grade
            // -0.00312 becomes -0.312, then -0.31, then 0.31, which fails a limit of 0.5.
            if (grade < s_min)
            {
                var result = new Result();
                // The deviation is shown as a percent of the limit. Example: (0.5 - 0.31) / 0.5 *
                // 100 = 38.
                var differenz = Math.Round(100 * ((s_min - grade) / s_min), 2);
                result.ID = "ID " + tangent.EntityId;
                // A failure anywhere in the station conversion, corner points or highlight leaves
                // Station as "NaN" and StationValue as NaN. The result is still added afterwards
                // with its deviation and value.
                try
                {
                    var station = (Station)tangent.StartStation;
                    result.Station = station.ToString();
                    result.StationValue = tangent.StartStation;
                    result.SetMinAndMaxPointForProfile(ProfileView, tangent);
                    // The highlight uses MinPoint and MaxPoint, which are only set by the call on
                    // the previous line, so the order of these two lines matters.
                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                }
                catch
                {
                    result.Station = "NaN";
                    result.StationValue = double.NaN;
                }

                result.Difference = $"{Resources.Deviation}{differenz.ToString(CultureInfo.InvariantCulture)} %";
                result.Value = "s= " + Math.Round(grade, 2).ToString(CultureInfo.InvariantCulture) + "%";
                result.GraphicalZoomValue = result.Value;
                result.GraphicalZoomValue1 = "s > " + rule.Value + rule.Unit;
                originResults.Add(result);
            }
        }

        // When nothing fails, the heading changes from the black DetectedDeviation text to the
        // green NoDeviation text.
        if (originResults.Count == 0)
        {
            netz.Heading2 = Resources.NoDeviation ;
            netz.Heading2Colour = "Green";
        }

        // OrderBy is deferred, so the sort happens when Results is enumerated. Double comparison
        // puts NaN before every number, so results with no station come first.
        netz.Results = originResults.OrderBy(r => r.StationValue);
        return netz;
    }

    /// <summary>
    /// Prüft die maximale Längsneigung.
    /// </summary>
    /// <returns>Netz-Objekt</returns>
    public Test? CheckMaximumGrade(Rule rule)
    {
        var netz = new Test();
        if (Profile == null)
        {
            return null;
        }
        var allTangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);

        netz.ElementCategory = ElementCategory.Profile;
        netz.TestName = rule.Name;
        netz.TestDescription = "- " + rule.Description;
        netz.Heading1 =
            $"{Resources.TestParameter}{rule.Elementart} s < s-max; s-max = {rule.Value}{rule.Unit}";
        netz.Heading2 = Resources.DetectedDeviation;
        netz.Heading2Colour = "Black";

        // The limit is parsed the same way as in the minimum grade check, and is also a percent.
        var s_max = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

        var originResults = new List<Result>();
        foreach (var tangent in allTangents.Cast<ProfileTangent>())
        {
            //Aground auf 2 runden
            var grade = Math.Abs(Math.Round(tangent.Grade * 100, 2));
            // Uses the same absolute, rounded percent grade as the minimum check, but flags
            // tangents steeper than the limit.
            if (grade > s_max)
            {
                var result = new Result();
                // Example: with s-max 6 and a grade of 7.5, (7.5 - 6) / 6 * 100 = 25.
                var differenz = Math.Round(100 * ((grade - s_max) / s_max), 2);
                result.ID = "ID " + tangent.EntityId;
                try
                {
                    var station = (Station)tangent.StartStation;
                    result.Station = station.ToString();
                    result.StationValue = tangent.StartStation;
                    result.SetMinAndMaxPointForProfile(ProfileView, tangent);
                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                }
                catch
                {
                    result.Station = "NaN";
                    result.StationValue = double.NaN;
                }

                result.Difference = $"{Resources.Deviation}{differenz.ToString(CultureInfo.InvariantCulture)} %";
                result.Value = "s= " + Math.Round(grade, 2).ToString(CultureInfo.InvariantCulture) + "%";
                result.GraphicalZoomValue = result.Value;
                result.GraphicalZoomValue1 = "s < " + rule.Value + rule.Unit;
                originResults.Add(result);
            }
        }

        if (originResults.Count == 0)
        {
            netz.Heading2 = Resources.NoDeviation;
            netz.Heading2Colour = "Green";
        }

        // Results are sorted by start station, with the same deferred ordering as in the minimum
        // grade check.
        netz.Results = originResults.OrderBy(r => r.StationValue);
        return netz;
    }

    #endregion

    #region Groupe "Radien"

    /// <summary>
    /// Prüft den Minimalkrümmungsradius (im Wölbungsbereich).
    /// </summary>
    /// <returns>Netz-Objekt</returns>
    public Test? CheckMinimumCrestRadius(Rule rule)
    {
        var netz = new Test();
        if (Profile == null)
        {
            return null;
        }
        // Keeps all circular vertical curves; the loop then picks crest or sag by CurveType.
        var allCurces = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Circular);

        netz.ElementCategory = ElementCategory.Profile;
        netz.TestName = rule.Name;
        netz.TestDescription = "- " + rule.Description;
        netz.Heading1 =
            $"{Resources.TestParameter}{rule.Elementart} HK > HK-min; HK-min = {rule.Value}{rule.Unit}";
        netz.Heading2 = Resources.DetectedDeviation;
        netz.Heading2Colour = "Black";

        var HK_min = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

        List<Result> originResults = new List<Result>();
        foreach (var curce in allCurces.Cast<ProfileCircular>())
        {
            // Only crest curves are judged here; sag curves are handled by CheckMinimumSagRadius.
            if (curce.CurveType == VerticalCurveType.Crest)
            {
                // The radius is rounded to two decimals before it is compared with the limit in
                // metres.
                var hk = Math.Round(curce.Radius, 2);
                if (hk < HK_min)
                {
                    var result = new Result();
                    // Example: with HK-min 10000 and a radius of 8000, (10000 - 8000) / 10000 *
                    // 100 = 20.
                    var differenz = Math.Round(100 * ((HK_min - hk) / HK_min), 2);
                    result.ID = "ID " + curce.EntityId;
                    try
                    {
                        var station = (Station)curce.StartStation;
                        result.Station = station.ToString();
                        result.StationValue = curce.StartStation;
                        result.SetMinAndMaxPointForProfile(ProfileView, curce);
                        double x = 0;
                        double y = 0;
                        // The PVI station and elevation are converted through ref parameters into
                        // view X and Y. This point becomes the third point of the arc highlight,
                        // alongside the curve's min and max points.
                        ProfileView.FindXYAtStationAndElevation(curce.PVIStation, curce.PVIElevation, ref x, ref y);
                        result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, new Point3d(x,y,0), HighlightCategory.Arc);
                    }
                    catch
                    {
                        result.Station = "NaN";
                        result.StationValue = double.NaN;
                    }

                    result.Difference = $"{Resources.Deviation}{differenz.ToString(CultureInfo.InvariantCulture)} %";
                    result.Value = "HK= " + Math.Round(hk, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    result.GraphicalZoomValue = result.Value;
                    result.GraphicalZoomValue1 = "HK > " + rule.Value + rule.Unit;
                    originResults.Add(result);
                }
            }
        }

        // When no crest curve fails, the heading is switched to green NoDeviation.
        if (originResults.Count == 0)
        {
            netz.Heading2 = Resources.NoDeviation;
            netz.Heading2Colour = "Green";
        }

        // Results are sorted by start station; entries with NaN come first.
        netz.Results = originResults.OrderBy(r => r.StationValue);
        return netz;
    }

    /// <summary>
    /// Prüft den Minimalkrümmungsradius (im Wannenbereich).
    /// </summary>
    /// <returns>Netz-Objekt</returns>
    public Test? CheckMinimumSagRadius(Rule rule)
    {
        var netz = new Test();
        if (Profile == null)
        {
            return null;
        }

        var allCurces = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Circular);

        netz.ElementCategory = ElementCategory.Profile;
        netz.TestName = rule.Name;
        netz.TestDescription = "- " + rule.Description;
        netz.Heading1 =
            $"{Resources.TestParameter}{rule.Elementart} HW > HW-min; HW-min = {rule.Value}{rule.Unit}";
        netz.Heading2 = Resources.DetectedDeviation;
        netz.Heading2Colour = "Black";

        // The minimum sag radius is parsed with the invariant culture.
        var HW_min = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

        List<Result> originResults = new List<Result>();
        foreach (var curce in allCurces.Cast<ProfileCircular>())
        {
            // Only sag curves are judged here; the logic otherwise matches the crest check. The
            // variable hk holds the sag radius.
            if (curce.CurveType == VerticalCurveType.Sag)
            {
                var hk = Math.Round(curce.Radius, 2);
                if (hk < HW_min)
                {
                    var result = new Result();
                    // Example: with HW-min 4000 and a radius of 3000, (4000 - 3000) / 4000 * 100 =
                    // 25.
                    var differenz = Math.Round(100 * ((HW_min - hk) / HW_min), 2);
                    result.ID = "ID " + curce.EntityId;
                    try
                    {
                        var station = (Station)curce.StartStation;
                        result.Station = station.ToString();
                        result.StationValue = curce.StartStation;
                        result.SetMinAndMaxPointForProfile(ProfileView, curce);
                        double x = 0;
                        double y = 0;
                        ProfileView.FindXYAtStationAndElevation(curce.PVIStation, curce.PVIElevation, ref x, ref y);
                        // The arc highlight gets the PVI point as its middle point, in the same
                        // way as the crest check.
                        result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, new Point3d(x,y,0), HighlightCategory.Arc);
                    }
                    catch
                    {
                        result.Station = "NaN";
                        result.StationValue = double.NaN;
                    }

                    result.Difference = $"{Resources.Deviation}{differenz.ToString(CultureInfo.InvariantCulture)} %";
                    // The value is labelled HW and given the unit m.
                    result.Value = "HW= " + Math.Round(hk, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    result.GraphicalZoomValue = result.Value;
                    result.GraphicalZoomValue1 = "HW > " + rule.Value + rule.Unit;
                    originResults.Add(result);
                }
            }
        }

        if (originResults.Count == 0)
        {
            netz.Heading2 = Resources.NoDeviation;
            netz.Heading2Colour = "Green";
        }

        // Results are sorted by start station, with NaN stations first.
        netz.Results = originResults.OrderBy(r => r.StationValue);
        return netz;
    }

    #endregion

    #region Groupe "Tangenten"

    /// <summary>
    /// Compares each tangent's length in metres with T-min; grade plays no part.
    /// </summary>
    public Test? CheckMinimmumTangentLength(Rule rule)
    {
        var netz = new Test();
        if (Profile == null)
        {
            return null;
        }

        var allTangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);

        netz.ElementCategory = ElementCategory.Profile;
        netz.TestName = rule.Name;
        netz.TestDescription = "- " + rule.Description;
        netz.Heading1 = $"{Resources.TestParameter}{rule.Elementart} T > T-min; T-min = {rule.Value}{rule.Unit}";
        netz.Heading2 = Resources.DetectedDeviation;
        netz.Heading2Colour = "Black";

        // The minimum length is parsed with the invariant culture.
        var L_min = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

        List<Result> originResults = new List<Result>();
        foreach (var tangent in allTangents.Cast<ProfileTangent>())
        {
            // The length is rounded to two decimals before the comparison, so 49.996 becomes 50
            // and passes a limit of 50.
            var length = Math.Round(tangent.Length, 2);
            if (length < L_min)
            {
                var result = new Result();
                // Example: with T-min 50 and a length of 35.5, (50 - 35.5) / 50 * 100 = 29.
                var differenz = Math.Round(100 * ((L_min - length) / L_min), 2);
                result.ID = "ID " + tangent.EntityId;
                try
                {
                    var station = (Station)tangent.StartStation;
                    result.Station = station.ToString();
                    result.StationValue = tangent.StartStation;
                    result.SetMinAndMaxPointForProfile(ProfileView, tangent);
                    // The highlight spans the tangent's min and max points with a station marker,
                    // with no middle point.
                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                }
                catch
                {
                    result.Station = "NaN";
                    result.StationValue = double.NaN;
                }

                result.Difference = $"{Resources.Deviation}{differenz.ToString(CultureInfo.InvariantCulture)} %";
                result.Value = "T= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture) + "m";
                result.GraphicalZoomValue = result.Value;
                result.GraphicalZoomValue1 = "T > " + rule.Value + rule.Unit;
                originResults.Add(result);
            }
        }

        // When no tangent is too short, the heading is switched to green NoDeviation.
        if (originResults.Count == 0)
        {
            netz.Heading2 = Resources.NoDeviation ;
            netz.Heading2Colour = "Green";
        }

        // Results are sorted by start station when enumerated; entries with NaN come first.
        netz.Results = originResults.OrderBy(r => r.StationValue);
        return netz;
    }

    #endregion
}
