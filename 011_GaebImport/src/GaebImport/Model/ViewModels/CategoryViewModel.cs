using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GaebImport.Model.ViewModels
{
    /// <summary>
    /// A category of the bill of quantities: its sub-categories and its items. The tree shows both
    /// as its children.
    /// </summary>
    public class CategoryViewModel : INotifyPropertyChanged
    {
        private bool _isExpanded;

        public CategoryViewModel(CategoryViewModel parent)
        {
            Parent = parent;
        }

        public CategoryViewModel Parent { get; }

        public ObservableCollection<CategoryViewModel> Categories { get; } = new ObservableCollection<CategoryViewModel>();

        public ObservableCollection<ItemViewModel> ItemViewModels { get; } = new ObservableCollection<ItemViewModel>();

        /// <summary>The tree's children: sub-categories first, then the items.</summary>
        public IEnumerable Children => Categories.Cast<object>().Concat(ItemViewModels);

        public string RNoPart { get; set; }

        public string Position { get; set; }

        public string LabelText { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set { _isExpanded = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded))); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
