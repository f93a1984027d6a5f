/*
 * WPF user control that exposes its view model through a registered dependency property so it can
 * be set by binding. The lowercase itemViewModel is a separate plain property that this dependency
 * property does not back.
 */
using GaebImport.Model.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GaebImport.UI.Controls
{
    public partial class ItemView : UserControl, IDisposable
    {
        public static readonly DependencyProperty ItemViewModelProperty =
            DependencyProperty.Register("ItemViewModel", typeof(ItemViewModel), typeof(ItemView));

        public ItemViewModel itemViewModel { get; set; }

        public ItemViewModel ItemViewModel
        {
            get { return (ItemViewModel)GetValue(ItemViewModelProperty); }
            set { SetValue(ItemViewModelProperty, value); }
        }

        public ItemView()
        {
            InitializeComponent();
            _ = ItemViewModel;
        }

        public void Dispose()
        {
        }
    }
}
