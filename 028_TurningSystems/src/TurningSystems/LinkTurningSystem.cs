using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;
using TurningSystems.Model;
using TurningSystems.TSTypes;

namespace TurningSystems;

/// <summary>
/// Links a finished turning system to its alignments: the model and the type with its parameters
/// are kept on the right side of the carriageway axis (slot 0 and 1), where Change and Delete read
/// them back.
/// </summary>
public static class LinkTurningSystem
{
    public const string AppName = "TurningSystems";

    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        // The type is saved as the abstract TurningSystem: its concrete class goes with it.
        TypeNameHandling = TypeNameHandling.Auto,
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    public static void SaveTurningSystemSettings(TurningSystemModel model)
    {
        if (model.CreateAlignment == null || model.CreateAlignment.AlignmentsForCorridor.Count == 0)
        {
            return;
        }

        if (!model.CreateAlignment.AlignmentsForCorridor.TryGetValue(TSAlignmentSide.AlignmentRightSide, out ObjectId<Alignment> id))
        {
            id = model.CreateAlignment.AlignmentsForCorridor.Values.First();
        }

        id.SaveValue(0, model);
        id.SaveValue(1, model.TurningSystem);
    }

    /// <summary>
    /// Keeps a value as JSON in the object's extension dictionary under the slot.
    /// </summary>
    public static void SaveValue<T>(this IObjectId<DBObject> id, int index, T value)
    {
        string json = JsonConvert.SerializeObject(value, typeof(T), Settings);
        id.OId.Database.Wrap(ta =>
        {
            using (var dictionary = ExtensionDictionary.Get(id.OId, AppName, OpenMode.ForWrite))
            {
                dictionary.Set(index.ToString(), json);
            }
        });
    }

    /// <summary>
    /// The value kept under the slot, or the default when there is none.
    /// </summary>
    public static T GetSavedValue<T>(this IObjectId<DBObject> id, int index)
    {
        string json = id.OId.Database.Wrap(ta =>
        {
            using (var dictionary = ExtensionDictionary.Get(id.OId, AppName, OpenMode.ForRead))
            {
                return dictionary.Get<string>(index.ToString());
            }
        });

        return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, Settings);
    }
}
