/*
 * Wraps a drawing object together with the Civil document that is active when the wrapper is
 * built. Derived classes report the object's GAEB type, name, measurement text, numeric value and
 * report type. The static factory picks the derived class from the object's runtime type name, so
 * callers work with the base type only.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace GaebImport.Model.Common
{
    public abstract partial class ObjectInformation
    {
        protected DBObject Object { get; }
        protected CivilDocument Doc { get; }

        public abstract string GetGaebType();

        public ObjectInformation(DBObject _Object)
        {
            Object = _Object;
            // The document is captured once, at construction. Wrappers built before the active
            // document changes keep the earlier document.
            Doc = CivilApplication.ActiveDocument;
        }

        public abstract string GetName();

        public abstract string GetMeasurements();

        public abstract double GetValue();

        public abstract string GetReportType();

        public static ObjectInformation GetObjectInformation(DBObject Object)
        {
            ObjectInformation objectInformation;
            // Matching uses the short type name, not the full name. A type not listed, such as an
            // Ellipse, falls to `UndefinedObject`, and a subclass of a listed type with a
            // different name also does. A null `Object` throws here.
            switch (Object.GetType().Name)
            {
                case "Line":
                    objectInformation = new LineObject(Object);
                    break;

                case "Polyline3d":
                    objectInformation = new PolyLine3dObject(Object);
                    break;

                case "Polyline2d":
                    objectInformation = new PolyLine2dObject(Object);
                    break;

                case "Polyline":
                    objectInformation = new PolyLineObject(Object);
                    break;

                case "FeatureLine":
                    objectInformation = new FeatureLineObject(Object);
                    break;

                case "Arc":
                    objectInformation = new ArcObject(Object);
                    break;

                case "Circle":
                    objectInformation = new CircleObject(Object);
                    break;

                case "CogoPoint":
                    objectInformation = new PointObject(Object);
                    break;

                case "Hatch":
                    objectInformation = new HatchObject(Object);
                    break;

                case "Parcel":
                    objectInformation = new ParcelObject(Object);
                    break;

                case "Pipe":
                    objectInformation = new PipeObject(Object);
                    break;

                case "Structure":
                    objectInformation = new StructureObject(Object);
                    break;

                case "PressurePipe":
                    objectInformation = new PressurePipeObject(Object);
                    break;

                case "PressureFitting":
                    objectInformation = new PressureFittingObject(Object);
                    break;

                case "Solid3d":
                    objectInformation = new Solid3DOject(Object);
                    break;

                default:
                    objectInformation = new UndefinedObject(Object);
                    break;
            }
            return objectInformation;
        }
    }
}
