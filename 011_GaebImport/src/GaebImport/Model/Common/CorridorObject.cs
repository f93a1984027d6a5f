using Autodesk.AutoCAD.DatabaseServices;
using GaebImport.Model.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace GaebNamespace
{
    /// <summary>The level of a node in the corridor outline.</summary>
    public enum CorridorPropertyType
    {
        Corridor,
        BaseLine,
        Region,
        Assembly,
        Subassembly,
        ShapeCode,
        LineCode,
        PointCode
    }

    /// <summary>How the corridor items are grouped: as the bill has them, by side, or by height.</summary>
    public enum CorridorSortBy
    {
        HostingItem,
        Lage,
        Höhe
    }

    /// <summary>
    /// A node of the corridor outline (corridor, baseline, region, assembly, subassembly, shape,
    /// link and point codes) that the corridor dialog shows with a check box.
    /// </summary>
    public class CorridorObject : INotifyPropertyChanged
    {
        private bool _isChecked;
        private bool _isExpanded = true;

        public CorridorObject()
        {
        }

        public CorridorObject(CorridorObject parent)
        {
            Parent = parent;
        }

        public CorridorObject Parent { get; }

        public string Name { get; set; }

        public CorridorPropertyType PropertyType { get; set; }

        public Handle ObjectHandle { get; set; }

        public ObservableCollection<CorridorObject> ChildObjects { get; } = new ObservableCollection<CorridorObject>();

        /// <summary>Checking a node checks or unchecks all nodes below it.</summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                foreach (var child in ChildObjects) child.IsChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set { _isExpanded = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded))); }
        }

        /// <summary>Whether the node's check box shows; the levels above the subassembly hide it.</summary>
        public Visibility Visibility1 { get; set; } = Visibility.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>All nodes below this one, depth first.</summary>
        internal IEnumerable<CorridorObject> Descendants()
            => ChildObjects.SelectMany(c => new[] { c }.Concat(c.Descendants()));
    }

    /// <summary>
    /// Groups the item's corridor subassemblies by side (Lage): one category per side, holding one
    /// category per subassembly.
    /// </summary>
    public class CorridorLage
    {
        public void GetCorridorItemCategories(ItemViewModel ParentItem)
        {
            var categories = new ObservableCollection<CategoryViewModel>();
            var subassemblies = ParentItem.CorridorTreeOutlines.SelectMany(c => c.Descendants())
                .Where(o => o.PropertyType == CorridorPropertyType.Subassembly);
            foreach (var side in subassemblies.GroupBy(s => Side(s.Name)))
            {
                var category = new CategoryViewModel(ParentItem._parentCategory) { LabelText = side.Key };
                foreach (var name in side.Select(s => s.Name).Distinct())
                    category.Categories.Add(new CategoryViewModel(category) { LabelText = name });
                categories.Add(category);
            }
            ParentItem.ItemCategories = categories;
        }

        /// <summary>The side the tree name carries ("Lane-Right"); none for a subassembly without side.</summary>
        private static string Side(string name)
        {
            if (name.EndsWith("-Left")) return "Left";
            if (name.EndsWith("-Right")) return "Right";
            return "None";
        }
    }

    /// <summary>
    /// Groups the item's corridor subassemblies by height (Höhe): one category per shape code, in
    /// the order the codes first come (top down), holding the subassemblies that have that shape.
    /// </summary>
    public class CorridorHeight
    {
        public void GetCorridorItemCategories(ItemViewModel ParentItem)
        {
            var categories = new ObservableCollection<CategoryViewModel>();
            var shapes = ParentItem.CorridorTreeOutlines.SelectMany(c => c.Descendants())
                .Where(o => o.PropertyType == CorridorPropertyType.Subassembly)
                .SelectMany(s => s.ChildObjects.Select(shape => (Shape: shape.Name, Subassembly: s.Name)));
            foreach (var shape in shapes.GroupBy(s => s.Shape))
            {
                var category = new CategoryViewModel(ParentItem._parentCategory) { LabelText = shape.Key };
                foreach (var name in shape.Select(s => s.Subassembly).Distinct())
                    category.Categories.Add(new CategoryViewModel(category) { LabelText = name });
                categories.Add(category);
            }
            ParentItem.ItemCategories = categories;
        }
    }
}
