/*
 * Combo box of all corridors in the active Civil document, with no filter properties.
 */
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class CorridorComboBox : ComboBox<Corridor>
{
    public CorridorComboBox() : base(new SelectCorridor())
    {
    }

    static CorridorComboBox()
    {
        UpdateMetadata(typeof(CorridorComboBox));
    }
}
