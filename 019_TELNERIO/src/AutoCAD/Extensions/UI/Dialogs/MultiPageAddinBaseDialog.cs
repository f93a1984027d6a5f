/*
 * Adds Next and Back navigation to the base dialog. Both constructors call initialize, which binds
 * NavigationCommands.NextPage and PreviousPage to the virtual handler pairs after the base
 * constructor has bound OK and Cancel. The default handlers do nothing and keep both commands
 * enabled, so derived dialogs override them to change pages.
 */
using AutoCAD.Extensions.UI.Properties;
using AutoCAD.Extensions.UI.Runtime;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace AutoCAD.Extensions.UI.Dialogs
{
    public abstract class MultiPageAddinBaseDialog : AddinBaseDialog, IMultiPageAddinBaseDialog
    {
        /// <summary>
        /// The default label is read from the Next resource once, when the type is initialized.
        /// </summary>
        public static readonly DependencyProperty NextContentProperty = DependencyProperty.Register(nameof(NextContent), typeof(object), typeof(AddinBaseDialog), new PropertyMetadata(Properties.Resources.Next));

        /// <summary>
        /// Get/Set the content of the Next-Button...
        /// </summary>
        [Category("Common")]
        [Description("Label of the Next-Button")]
        public object NextContent
        {
            get { return GetValue(NextContentProperty); }
            set { SetValue(NextContentProperty, value); }
        }

        /// <summary>
        /// The default label is read from the Back resource once, when the type is initialized.
        /// </summary>
        public static readonly DependencyProperty BackContentProperty = DependencyProperty.Register(nameof(BackContent), typeof(object), typeof(AddinBaseDialog), new PropertyMetadata(Properties.Resources.Back));

        /// <summary>
        /// Get/Set the content of the Back-Button.
        /// </summary>
        [Category("Common")]
        [Description("Label of the Back-Button")]
        public object BackContent
        {
            get { return GetValue(BackContentProperty); }
            set { SetValue(BackContentProperty, value); }
        }

        public MultiPageAddinBaseDialog(AutoCADAddin autocadAddin) : base(autocadAddin)
        {
            // The base constructor runs first, so Help, About, OK and Cancel are bound before the
            // navigation commands.
            initialize();
        }

        public MultiPageAddinBaseDialog() 
        {
            initialize();
        }

        private void initialize()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.NextPage, OnNext, CanNext));
            CommandBindings.Add(new CommandBinding(NavigationCommands.PreviousPage, OnBack, CanBack));
        }

        static MultiPageAddinBaseDialog()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
            // Makes this class look up its own default style instead of the one keyed by
            // AddinBaseDialog.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiPageAddinBaseDialog), new FrameworkPropertyMetadata(typeof(MultiPageAddinBaseDialog)));
        }

        /// <summary>
        /// Does nothing by default; an override moves to the next page.
        /// </summary>
        public virtual void OnNext(object sender, ExecutedRoutedEventArgs e)
        {
        }

        public virtual void CanNext(object sender, CanExecuteRoutedEventArgs e)
        {
            // Next stays enabled unless an override clears CanExecute.
            e.CanExecute = true;
        }

        /// <summary>
        /// Does nothing by default; an override moves to the previous page.
        /// </summary>
        public virtual void OnBack(object sender, ExecutedRoutedEventArgs e)
        {
        }

        public virtual void CanBack(object sender, CanExecuteRoutedEventArgs e)
        {
            // Back stays enabled unless an override clears CanExecute.
            e.CanExecute = true;
        }
    }
}
