/*
 * One corridor entry in the combo box: the base class holds the corridor id, and CorridorName is
 * read from the SelectedCorridor helper passed to it.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class CorridorComboBoxItem : ComboBoxItem<Corridor>
{
    public string CorridorName => ((SelectedCorridor) selectedDBObject).CorridorName;

    public CorridorComboBoxItem(ObjectId<Corridor> corridorId) : base(corridorId, new SelectedCorridor())
    {
    }

    static CorridorComboBoxItem()
    {
        UpdateMetadata(typeof(CorridorComboBoxItem));
    }
}
