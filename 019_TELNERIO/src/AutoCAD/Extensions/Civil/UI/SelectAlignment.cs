/*
 * Supplies the item pipeline for an alignment picker. ProvideItemsSource lists alignment ids from
 * the active drawing, filtered by RequiresCorridor and AllowedTypes.
 * GetContainerForComboBoxItemOverride creates an empty AlignmentComboBoxItem, and
 * PrepareContainerForItemOverride then gives each container the id it displays.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Controls;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using System.Windows;

namespace AutoCAD.Extensions.Civil.UI
{
    public partial class SelectAlignment
    {

        public DependencyObject GetContainerForComboBoxItemOverride()
        {
            // The container starts with a null id, and PrepareContainerForItemOverride assigns the
            // real one afterwards.
            return new AlignmentComboBoxItem(ObjectId<Alignment>.Null);
        }

        public void PrepareContainerForItemOverride(ISelectDBObjectItem<Alignment> element, ObjectId<Alignment> item)
        {
            element.ObjectId = item;
        }

        public IEnumerable<ObjectId<Alignment>> ProvideItemsSource()
        {
            // The query runs on each call, so a refreshed source reflects the drawing at that
            // moment.
            return AlignmentExtensions.GetAllAlignmentsFromActiveDwg(RequiresCorridor, AllowedTypes);
        }
    }
}
