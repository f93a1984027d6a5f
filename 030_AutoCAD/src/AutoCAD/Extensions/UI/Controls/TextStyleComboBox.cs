/*
 * Specializes the generic combo box and item types for text style records: the box gets a
 * SelectTextStyle, and each item gets a SelectedTextStyle whose name it exposes.
 */
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls {
    public class TextStyleComboBox : ComboBox<TextStyleTableRecord> {
        /// <summary>
        /// This static constructor passes the derived type to the base's metadata update before the
        /// type is first used.
        /// </summary>
        static TextStyleComboBox() => ComboBox<TextStyleTableRecord>.UpdateMetadata(typeof(TextStyleComboBox));
        public TextStyleComboBox() : base(new SelectTextStyle()) {

        }
    }

    public class TextStyleComboBoxItem : ComboBoxItem<TextStyleTableRecord> {
        public TextStyleComboBoxItem(ObjectId<TextStyleTableRecord> textStyleId) : base(textStyleId, new SelectedTextStyle()) {

        }
        /// <summary>
        /// The cast relies on selectedDBObject holding the SelectedTextStyle that was given to the
        /// base constructor.
        /// </summary>
        public string TextStyleName => ((SelectedTextStyle)selectedDBObject).TextStyleName;
    }
}
