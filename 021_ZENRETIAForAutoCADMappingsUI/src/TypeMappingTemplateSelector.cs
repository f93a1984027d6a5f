/*
 * Chooses a WPF data template for a TypeMapping item by its runtime type, and leaves every other
 * item to the base selector.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI;

public class TypeMappingTemplateSelector : DataTemplateSelector {
    public DataTemplate MapByPropertyTemplate { get; set; }
    public DataTemplate MapByTypeTemplate { get; set; }

    public override DataTemplate SelectTemplate(object? item, DependencyObject container) {
        if (item is TypeMapping typedItem) {
            return SelectElementMappingViewTemplate(typedItem, container);
        }

        return base.SelectTemplate(item, container);
    }

    private DataTemplate SelectElementMappingViewTemplate(TypeMapping item, DependencyObject container) {
        // MapByProperty items get MapByPropertyTemplate and MapByTypeViewModel items get
        // MapByTypeTemplate. A plain MapByType that is not a MapByTypeViewModel falls through to
        // the base selector.
        return item switch {
            MapByProperty => MapByPropertyTemplate,
            MapByTypeViewModel => MapByTypeTemplate,
            _ => base.SelectTemplate(item, container)
        };
    }
}
