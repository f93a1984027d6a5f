// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices.Surface): a surface made from a body. The stand-in
// models no body geometry, so making one throws.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Surface : Entity
    {
        public static Surface CreateFrom(Entity fromEntity)
            => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "Surface.CreateFrom is not available for " + fromEntity.GetType().Name);

        public double GetArea() => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "Surface.GetArea is not available");
    }
}
