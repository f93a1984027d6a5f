/*
 * Extension methods that resolve an ObjectId to a name: a Civil style's name or a text style's
 * name, with an empty string when the object is of another type.
 */
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.CivilHelper;

public static class ObjectIDExtension
{
    public static string GetName(this Autodesk.AutoCAD.DatabaseServices.ObjectId id)
    {
        // ObjectId.GetObject opens the object through the database's top transaction, so one must
        // be open when these methods are called.
        if (id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.Civil.DatabaseServices.Styles.StyleBase dBObject)
        {
            return dBObject.Name;
        }

        return string.Empty;
    }

    public static string GetTextStyleName(this Autodesk.AutoCAD.DatabaseServices.ObjectId id)
    {
        if (id.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) is Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord txstyle)
        {
            return txstyle.Name;
        }

        return string.Empty;
    }
}
