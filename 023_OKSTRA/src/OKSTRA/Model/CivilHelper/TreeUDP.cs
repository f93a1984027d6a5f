/*
 * Sets up a Civil 3D point user-defined-property classification for Baum and copies a Baum
 * object's values onto a COGO point. CreateTreeUDP reflects over Baum's public properties and
 * creates one string or double property per matching property, skipping all other types. AddUDP
 * reflects over the given object, looks up the document's point UDP with the same name and sets
 * the point's value. CreateTreeUDP therefore has to run before AddUDP. Both methods work on the
 * active Civil document.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Oklabi.NET.Wrapper;
using System.Linq;
using System.Reflection;

namespace OKSTRA.Model.CivilHelper
{
    public class TreeUDP
    {
        private const string UDPClassName = "OKSTRA_Baum";

        // Erzeugt ein UDP für OKSTRA
        public void CreateTreeUDP(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            var civilDoc = CivilApplication.ActiveDocument;

            // Prüfen, ob Punkt-UDP bereits existiert
            if (civilDoc.PointUDPClassifications.Contains(UDPClassName))
                return;

            // An existing classification causes an early return, so properties added to Baum later
            // are never created for it.
            UDPClassification levelClass = civilDoc.PointUDPClassifications.Add(UDPClassName);

            var properties = typeof(Baum).GetProperties();

            foreach (var prop in properties) 
            {
                if (prop.PropertyType == typeof(string))
                {
                    AttributeTypeInfoString attribute = new AttributeTypeInfoString(prop.Name);
                    levelClass.CreateUDP(attribute);
                }
                if (prop.PropertyType == typeof(double))
                {
                    AttributeTypeInfoDouble attribute = new AttributeTypeInfoDouble(prop.Name);
                    levelClass.CreateUDP(attribute);
                }
            }
        }

        public void AddUDP(Autodesk.AutoCAD.DatabaseServices.Transaction ta, CogoPoint point, Baum OkstraTreeObject)
        {
            var civilDoc = CivilApplication.ActiveDocument;

            foreach (var prop in OkstraTreeObject.GetType().GetProperties())
            {
                // The name is matched across all point UDPs of the document, not only this
                // classification. FirstOrDefault yields null when there is no match.
                var udp = civilDoc.PointUDPs
                    .Where(u => u.Name == prop.Name)
                    .FirstOrDefault();

                if (prop.PropertyType == typeof(string))
                {
                    // A null string property is stored as an empty string.
                    point.SetUDPValue((UDPString)udp, prop.GetValue(OkstraTreeObject)?.ToString() ?? "");
                }
                if (prop.PropertyType == typeof(double))
                {
                    // The boxed value is unboxed, which relies on the property type being exactly
                    // double, as checked above.
                    point.SetUDPValue((UDPDouble)udp, (double)prop.GetValue(OkstraTreeObject));                
                }
            }            
        }
    }
}
