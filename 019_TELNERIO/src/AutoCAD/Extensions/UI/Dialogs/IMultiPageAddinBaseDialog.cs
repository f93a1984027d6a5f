using System.ComponentModel;
using System.Windows.Input;

namespace AutoCAD.Extensions.UI.Dialogs
{
    /// <summary>
    /// Paging contract of the multi-page dialog, so callers can drive next and back without the
    /// concrete window type.
    /// </summary>
    public interface IMultiPageAddinBaseDialog
    {

        /// <summary>
        /// Get/Set the content of the Next-Button...
        /// </summary>
        [Category("Common")]
        [Description("Label of the Next-Button")]
        object NextContent { get; set; }

        /// <summary>
        /// Get/Set the content of the Back-Button.
        /// </summary>
        [Category("Common")]
        [Description("Label of the Back-Button")]
        object BackContent { get; set; }

        /// <summary>
        /// Handler signatures match CommandBinding delegates so they can be bound directly.
        /// </summary>
        void OnNext(object sender, ExecutedRoutedEventArgs e);
        void CanNext(object sender, CanExecuteRoutedEventArgs e);
        void OnBack(object sender, ExecutedRoutedEventArgs e);
        void CanBack(object sender, CanExecuteRoutedEventArgs e);
    }
}
