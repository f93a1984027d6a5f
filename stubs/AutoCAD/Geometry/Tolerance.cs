// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Geometry): Tolerance, written from the project's callers.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Tolerance
    {
        private readonly double _equalVector;
        private readonly double _equalPoint;

        public Tolerance(double equalVector, double equalPoint)
        {
            _equalVector = equalVector;
            _equalPoint = equalPoint;
        }

        public double EqualVector => _equalVector;
        public double EqualPoint => _equalPoint;

        /// <summary>
        /// Read-only here; in AutoCAD, callers can set Tolerance.Global to change default checks.
        /// </summary>
        public static Tolerance Global { get; } = new Tolerance(1e-12, 1e-10);

        public override string ToString() =>
            "(" + _equalVector.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
            _equalPoint.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
    }
}
