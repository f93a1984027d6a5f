// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): a profile's entities, made from its PVIs:
// a vertical curve around each inner PVI with a curve length (given as circular, of the radius L / |g2 - g1| that the
// parabola has at its vertex) and the tangents between them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public enum ProfileEntityType { Tangent = 1, Circular = 2, ParabolaSymmetric = 3, ParabolaAsymmetric = 4 }

    public enum VerticalCurveType { Crest = 1, Sag = 2 }

    public abstract class ProfileEntity
    {
        public uint EntityId { get; internal set; }
        public abstract ProfileEntityType EntityType { get; }
        public double StartStation { get; internal set; }
        public double EndStation { get; internal set; }
        public double StartElevation { get; internal set; }
        public double EndElevation { get; internal set; }
        public double Length => EndStation - StartStation;
    }

    public class ProfileTangent : ProfileEntity
    {
        public override ProfileEntityType EntityType => ProfileEntityType.Tangent;
        public double Grade => (EndElevation - StartElevation) / Length;
    }

    public class ProfileCircular : ProfileEntity
    {
        public override ProfileEntityType EntityType => ProfileEntityType.Circular;
        public double PVIStation { get; internal set; }
        public double PVIElevation { get; internal set; }
        public double GradeIn { get; internal set; }
        public double GradeOut { get; internal set; }
        public double Radius => Length / Math.Abs(GradeOut - GradeIn);
        public VerticalCurveType CurveType => GradeOut < GradeIn ? VerticalCurveType.Crest : VerticalCurveType.Sag;
    }

    public class ProfileEntityCollection : IEnumerable<ProfileEntity>
    {
        private readonly List<ProfileEntity> _entities = new List<ProfileEntity>();

        private readonly Profile _profile;

        internal ProfileEntityCollection(Profile profile)
        {
            _profile = profile;
            var pvis = profile.PVIs;
            if (pvis.Count < 2) return;
            double Grade(int k) => (pvis[k + 1].Elevation - pvis[k].Elevation) / (pvis[k + 1].Station - pvis[k].Station);
            double from = pvis[0].Station;
            for (int k = 1; k < pvis.Count; k++)
            {
                double half = k < pvis.Count - 1 ? pvis[k].VerticalCurveLength / 2 : 0;
                Add(new ProfileTangent(), profile, from, pvis[k].Station - half);
                if (half > 0)
                {
                    var curve = new ProfileCircular { PVIStation = pvis[k].Station, PVIElevation = pvis[k].Elevation, GradeIn = Grade(k - 1), GradeOut = Grade(k) };
                    Add(curve, profile, pvis[k].Station - half, pvis[k].Station + half);
                }
                from = pvis[k].Station + half;
            }
        }

        private void Add(ProfileEntity entity, Profile profile, double start, double end)
        {
            if (end - start < 1e-9) return;
            entity.EntityId = (uint)(_entities.Count + 1);
            entity.StartStation = start;
            entity.EndStation = end;
            entity.StartElevation = profile.ElevationAt(start);
            entity.EndElevation = profile.ElevationAt(end);
            _entities.Add(entity);
        }

        public int Count => _entities.Count;

        public ProfileTangent AddFixedTangent(Point2d startPoint, Point2d endPoint)
        {
            _profile.AddTangent(startPoint, endPoint);
            return _profile.Entities.OfType<ProfileTangent>().FirstOrDefault(t => Math.Abs(t.EndStation - endPoint.X) < 1e-6);
        }

        public ProfileTangent AddFixedTangentWithPreviousEntity(uint previousEntityId, Point2d startPoint, Point2d endPoint) => AddFixedTangent(startPoint, endPoint);

        public IEnumerator<ProfileEntity> GetEnumerator() => _entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
