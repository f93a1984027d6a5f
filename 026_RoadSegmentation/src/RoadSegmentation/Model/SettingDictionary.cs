/*
 * Turns a Setting's public string fields into one text of name:value pairs and builds a new
 * Setting back from such text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RoadSegmentation.Model
{
    /// <summary>
    /// Implements the logic for saving and retrieving the settings from a Dictionary<string, object>
    /// </summary>
    public class SettingDictionary
    {
        private const char NameValueSeparator = ':';
        private const char FieldSeparator = '&';
        public const char MultiSettingSeparator = '#';
        private Dictionary<string, object> _dictionary = new Dictionary<string, object>();

        /// <summary>
        /// Only string-typed fields are kept, so other field types never reach the text.
        /// </summary>
        public SettingDictionary(Setting setting)
        {
            var fields = typeof(Setting).GetFields();
            foreach (var field in fields)
            {
                //save only fields of string type
                if (field.FieldType == typeof(string))
                {
                    _dictionary.Add(field.Name, field.GetValue(setting));
                }
            }
        }

        /// <summary>
        /// For fields A = "x" and B = "y" this gives "A:x&amp;B:y". A null value becomes an empty
        /// string after the separator.
        /// </summary>
        public override string ToString()
        {
            return string.Join(FieldSeparator.ToString(), _dictionary.Select(nameValue =>
            $"{nameValue.Key}{NameValueSeparator}{nameValue.Value}"));
        }

        /// <summary>
        /// Replaces the caller's setting through ref with a new one that keeps only
        /// AllCorridorSolids, then sets each named field from the text.
        /// </summary>
        public static Setting GetNewSetting(ref Setting setting, string xData)
        {
            setting = new Setting(setting.AllCorridorSolids);

            var settingFields = xData.Split(FieldSeparator);
            foreach (var settingField in settingFields)
            {
                // The limit of 2 splits at the first ':' only, so "A:1:2" sets A to "1:2".
                var nameValue = settingField.Split(new[] { NameValueSeparator }, 2);
                var field = typeof(Setting).GetField(nameValue[0]);
                field.SetValue(setting, nameValue[1]);
            }

            return setting;
        }
    }
}
