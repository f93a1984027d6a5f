using Newtonsoft.Json;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace TurningSystems.Extensions;

/// <summary>
/// Keeps a station in the saved form data as its number: the station's type converter turns it
/// into formatted text that it cannot read back.
/// </summary>
public class StationJsonConverter : JsonConverter<Station>
{
    public override void WriteJson(JsonWriter writer, Station value, JsonSerializer serializer) => writer.WriteValue(value.Value);

    public override Station ReadJson(JsonReader reader, Type objectType, Station existingValue, bool hasExistingValue, JsonSerializer serializer)
        => new Station(Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
}
