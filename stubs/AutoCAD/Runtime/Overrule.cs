// Stand-in for the AutoCAD .NET API overrules (Autodesk.AutoCAD.Runtime.Overrule, DatabaseServices.ObjectOverrule):
// an object overrule registered for a class takes the Erase of its objects; its base Erase erases the object.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class Overrule : RXObject
    {
        private static readonly List<KeyValuePair<RXClass, Overrule>> overrules = new List<KeyValuePair<RXClass, Overrule>>();

        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtHead)
        {
            var entry = new KeyValuePair<RXClass, Overrule>(targetClass, overrule);
            if (addAtHead) overrules.Insert(0, entry); else overrules.Add(entry);
        }

        public static void RemoveOverrule(RXClass targetClass, Overrule overrule)
            => overrules.RemoveAll(e => e.Key == targetClass && e.Value == overrule);

        internal static T Find<T>(RXObject obj) where T : Overrule
            => Overruling ? overrules.Where(e => e.Key.Type.IsInstanceOfType(obj)).Select(e => e.Value).OfType<T>().FirstOrDefault() : null;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectOverrule : Autodesk.AutoCAD.Runtime.Overrule
    {
        public virtual void Erase(DBObject dbObject, bool erasing) => dbObject.EraseObject(erasing);
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>Overrules the drawing of objects; with an xdata filter it applies only to objects carrying xdata of that application.</summary>
    public abstract class DrawableOverrule : Autodesk.AutoCAD.Runtime.Overrule
    {
        public string XDataFilter { get; private set; }
        public void SetXDataFilter(string regAppName) => XDataFilter = regAppName;
        /// <summary>Limits the overrule to these objects.</summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId[] IdFilter { get; private set; }
        public void SetIdFilter(Autodesk.AutoCAD.DatabaseServices.ObjectId[] ids) => IdFilter = ids;
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd) => false;
    }
}
