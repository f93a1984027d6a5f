/*
 * Reads a text style's name from its record id and stores it in TextStyleName, inside a
 * transaction supplied by Wrap; a null id leaves the current name unchanged.
 */
using Autodesk.AutoCAD.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using static AutoCAD.Extensions.DatabaseServices.TransactionHelper;

namespace AutoCAD.Extensions.UI.Controls {
    public partial class SelectedTextStyle {
        public void UpdateFromObjectId(ObjectId<TextStyleTableRecord> textStyleId) {
            if (!textStyleId.IsNull) {
                Wrap(ta => {
                    // The record is opened read-only and disposed as soon as its name is copied.
                    using (TextStyleTableRecord tsr = textStyleId.GetObject(ta, OpenMode.ForRead))
                        TextStyleName = tsr.Name;
                });
            }
        }
    }
}
