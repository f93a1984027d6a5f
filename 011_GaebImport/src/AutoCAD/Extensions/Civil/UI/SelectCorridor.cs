/*
 * Supplies the corridor combo box with every corridor id in the active Civil document and with
 * item containers. A container starts with a null id and receives the corridor's id when it is
 * prepared.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI;

public class SelectCorridor : ISelectDBObject<Corridor>
{
    public IEnumerable<ObjectId<Corridor>> ProvideItemsSource()
    {
        return CorridorExtensions.GetAllCorridors(CivilApplication.ActiveDocument);
    }

    public DependencyObject GetContainerForComboBoxItemOverride()
    {
        return new CorridorComboBoxItem(ObjectId<Corridor>.Null);
    }

    public void PrepareContainerForItemOverride(ISelectDBObjectItem<Corridor> element, ObjectId<Corridor> item)
    {
        element.ObjectId = item;
    }
}
