/*
 * Returns the surface area of a solid body by converting it to a surface; any failure during
 * conversion or measurement gives 0.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public class BodyExtension
    {
        public static double GetAreaFromBody(Body body)
        {
            double r = 0;
            try
            {
                Surface sur = Surface.CreateFrom(body);

                r = sur.GetArea();

            }
            catch
            {
                r = 0;
            }
            return r;
        }
    }
}
