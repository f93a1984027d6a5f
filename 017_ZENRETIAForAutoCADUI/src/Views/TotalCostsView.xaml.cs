/*
 * Shows cost totals for a bindable collection of BIM elements. When Elements is replaced, the
 * property-changed callback moves the CollectionChanged subscription from the old collection to
 * the new one and builds a fresh TotalCostViewModel. After that, every add, remove or reset builds
 * another fresh view model. Each rebuild raises PropertyChanged for TotalCosts, which makes
 * bindings through TotalCosts re-read every derived total.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.UI.Views
{
    /// <summary>
    /// Interaktionslogik für TotalCostsView.xaml
    /// </summary>
    public partial class TotalCostsView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The default collection does not trigger BimElementsChanged, so TotalCosts stays null and
        /// its changes go unobserved until Elements is assigned.
        /// </summary>
        public static readonly DependencyProperty ElementsProperty =
            DependencyProperty.Register(
                nameof(Elements),
                typeof(ObservableCollection<BIMElement>),
                typeof(TotalCostsView),
                new FrameworkPropertyMetadata(
                    new ObservableCollection<BIMElement>(),
                    BimElementsChanged));

        private TotalCostViewModel _totalCosts;

        public ObservableCollection<BIMElement> Elements
        {
            get { return (ObservableCollection<BIMElement>)GetValue(ElementsProperty); }
            set { SetValue(ElementsProperty, value); }
        }

        private static void BimElementsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TotalCostsView totalCostsView)
            {
                // Unsubscribing from the old collection first stops it from rebuilding totals for
                // a collection that is no longer shown.
                totalCostsView.UnregisterElements(e.OldValue as INotifyCollectionChanged);
                totalCostsView.RegisterElements(e.NewValue as INotifyCollectionChanged);
                // If the new value is null, the subscription is dropped, but TotalCosts keeps the
                // view model built for the previous collection.
                if (e.NewValue is ObservableCollection<BIMElement> newElements)
                {
                    totalCostsView.TotalCosts = new TotalCostViewModel(newElements);
                }
            }
        }

        private void RegisterElements(INotifyCollectionChanged elements)
        {
            // A null collection, such as the old value on the first assignment, is simply skipped.
            if (elements != null)
            {
                elements.CollectionChanged += ElementsCollectionChanged;
            }
        }

        private void UnregisterElements(INotifyCollectionChanged elements)
        {
            if (elements != null)
            {
                elements.CollectionChanged -= ElementsCollectionChanged;
            }
        }

        /// <summary>
        /// Rebuilds the totals on every add, remove or reset. Replacing the Elements collection
        /// itself moves the subscription and rebuilds TotalCosts for the new collection.
        /// </summary>
        private void ElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TotalCosts = new TotalCostViewModel(Elements);
        }

        public TotalCostViewModel TotalCosts
        {
            get
            {
                return _totalCosts;
            }
            set
            {
                // This raises the change event even when the same instance is assigned again.
                _totalCosts = value;
                NotifyPropertyChanged(nameof(TotalCosts));
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public TotalCostsView()
        {
            InitializeComponent();
        }
    }
}
