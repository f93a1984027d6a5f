using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;
using TurningSystems.Model;

namespace TurningSystems;

public partial class CreateProfile
{
    /// <summary>
    /// The profiles this creator made.
    /// </summary>
    [JsonIgnore]
    public ObjectIdCollection TempObjects;

    /// <summary>
    /// The profile of a turning-system alignment, taken from the model's profile of the main
    /// alignment.
    /// </summary>
    public ObjectId<Autodesk.Civil.DatabaseServices.Profile> Create(TurningSystemModel model, ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignmentId)
        => CreateProfileFromModel(model, alignmentId);
}
