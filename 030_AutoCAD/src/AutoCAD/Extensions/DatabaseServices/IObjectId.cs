using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Type safe object id: the wrapped id and the object it stands for.
    /// </summary>
    public interface IObjectId<out T> where T : DBObject
    {
        ObjectId OId { get; }

        bool IsNull { get; }

        T Object { get; }
    }
}
