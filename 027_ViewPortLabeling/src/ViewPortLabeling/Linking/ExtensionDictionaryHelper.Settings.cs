/*
 * Moves a grid group's Settings in and out of the group's extension dictionary named
 * ExtensionName. GetSettings opens it for reading and lets the Settings constructor pull the
 * values. SetSettings opens it for writing and stores each value under its own key.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ViewPortLabeling.Model;

namespace ViewPortLabeling.Linking
{
    public partial class ExtensionDictionaryHelper
    {
        /// <summary>Reads the settings stored with a grid group.</summary>
        public static Settings GetSettings(ObjectId groupId)
        {
            // The using declaration disposes the dictionary when the method returns, after the
            // Settings constructor has finished reading from it.
            using var extData = ExtensionDictionary.Get(groupId, ExtensionName, OpenMode.ForRead);
            return new Settings(extData);
        }

        /// <summary>Stores the settings under the keys the Settings(ExtensionDictionary) constructor reads; enums as ints.</summary>
        public static void SetSettings(DBObject group, Settings settings)
        {
            using var extData = ExtensionDictionary.Get(group, ExtensionName, OpenMode.ForWrite);
            // Casting to int stores each enum by its position in the declaration: YesNo.Yes is 0
            // and No is 1. Reordering an enum's members changes what previously stored values read
            // back as.
            extData.Set("YesNoTopLeft", (int)settings.YesNoTopLeft);
            extData.Set("YesNoTopRight", (int)settings.YesNoTopRight);
            extData.Set("YesNoButtomLeft", (int)settings.YesNoButtomLeft);
            extData.Set("YesNoButtomRight", (int)settings.YesNoButtomRight);
            extData.Set("scaleLocationTop", (int)settings.scaleLocationTop);
            extData.Set("scaleLocationButtom", (int)settings.scaleLocationButtom);
            extData.Set("scaleLocationLeft", (int)settings.scaleLocationLeft);
            extData.Set("scaleLocationRight", (int)settings.scaleLocationRight);
            extData.Set("DistanceInX", settings.DistanceInX);
            extData.Set("DistanceInY", settings.DistanceInY);
            extData.Set("StartX", settings.StartX);
            extData.Set("StartY", settings.StartY);
            extData.Set("GridLength", settings.GridLength);
            extData.Set("TextStyleName", settings.TextStyleName);
            extData.Set("TextHeight", settings.TextHeight);
            // GridType.Square is stored as 0 and Circle as 1.
            extData.Set("GridSymbol", (int)settings.GridSymbol);
            extData.Set("ScaleLength", settings.ScaleLength);
            extData.Set("LayerName", settings.LayerName);
            // The viewport goes through SetObjectId, a separate call from the plain Set used for
            // every other value.
            extData.SetObjectId("ViewPortID", false, settings.ViewPortID);
            extData.Set("GridID", settings.GridID);
        }
    }
}
