/*
 * Base WPF window for add-in dialogs shown modally inside AutoCAD. The parameterless constructor
 * binds the shared OkCommand to OnOk and CanOk, and ApplicationCommands.Stop to OnCancel. Those
 * handlers set DialogResult, which closes the modal window. The add-in constructor chains to it
 * and also routes Help and About to the add-in. Dependency properties carry the button labels,
 * button visibility and extra buttons for the default style that is looked up by this type.
 */
using AutoCAD.Extensions.UI.Runtime;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using AutoCAD.Extensions.UI.Properties;
using System.ComponentModel;

namespace AutoCAD.Extensions.UI.Dialogs
{
    public abstract class AddinBaseDialog : Window
    {
        private static RoutedUICommand okCommand;
        public static RoutedUICommand OkCommand
        {
            get
            {
                // Created on first access and then shared by every dialog, so all command bindings
                // refer to the same instance.
                return okCommand ?? (okCommand = new RoutedUICommand("OK", "OK", typeof(AddinBaseDialog)));
            }
        }

        /// <summary>
        /// The default label is the literal "OK", while the Cancel default comes from resources.
        /// </summary>
        public static readonly DependencyProperty OkContentProperty = DependencyProperty.Register(nameof(OkContent), typeof(object), typeof(AddinBaseDialog), new PropertyMetadata("OK"));

        /// <summary>
        /// Get/Set the content of the OK-Button
        /// </summary>
        [Category("Common")]
        [Description("Label of the OK-Button")]
        public object OkContent
        {
            get { return GetValue(OkContentProperty); }
            set { SetValue(OkContentProperty, value); }
        }

        /// <summary>
        /// The default is read from the resources once, when the type is initialized, so later
        /// culture changes do not alter it.
        /// </summary>
        public static readonly DependencyProperty CancelContentProperty = DependencyProperty.Register(nameof(CancelContent), typeof(object), typeof(AddinBaseDialog), new PropertyMetadata(Properties.Resources.Cancel));

        /// <summary>
        /// Get/Set the content of the Cancel-Button
        /// </summary>
        [Category("Common")]
        [Description("Label of the Cancel-Button")]
        public object CancelContent
        {
            get { return GetValue(CancelContentProperty); }
            set { SetValue(CancelContentProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the buttons are shown unless a caller or style sets this to false.
        /// </summary>
        public static readonly DependencyProperty ShowButtonsProperty = DependencyProperty.Register(nameof(ShowButtons), typeof(bool), typeof(AddinBaseDialog), new PropertyMetadata(true));

        /// <summary>
        /// Get/Set if the Buttons [OK], [Cancel] and [Help] should be shown.
        /// </summary>
        [Category("Appearance")]
        [Description("Show the Buttons [OK], [Cancel] and [Help]")]
        public bool ShowButtons
        {
            get { return (bool)GetValue(ShowButtonsProperty); }
            set { SetValue(ShowButtonsProperty, value); }
        }

        private static RoutedUICommand aboutCommand;

        public static RoutedUICommand AboutCommand
        {
            get
            {
                // Created on first access; its text comes from the About resource.
                return aboutCommand ?? (aboutCommand = new RoutedUICommand(Properties.Resources.About, "About", typeof(AddinBaseDialog)));
            }
        }

        /// <summary>
        /// Registered without default metadata, so the value is null until it is set.
        /// </summary>
        public static readonly DependencyProperty AdditionalButtonsProperty = DependencyProperty.Register(nameof(AdditionalButtons), typeof(object), typeof(AddinBaseDialog));

        public object AdditionalButtons
        {
            get { return GetValue(AdditionalButtonsProperty); }
            set { SetValue(AdditionalButtonsProperty, value); }
        }

        public AddinBaseDialog(AutoCADAddin autocadAddin) : this()
        {
            // Help and About need the add-in, so only this constructor binds them; a dialog built
            // without an add-in has no handler for either command.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (s, e) => autocadAddin.ShowHelp()));
            CommandBindings.Add(new CommandBinding(AboutCommand, (s, e) => autocadAddin.ShowAbout()));
        }

        public AddinBaseDialog()
        {
            // WPF queries CanOk to enable or disable controls bound to OkCommand.
            CommandBindings.Add(new CommandBinding(OkCommand, OnOk, CanOk));
            // ApplicationCommands.Stop is the command that cancels the dialog.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Stop, OnCancel));
        }

        static AddinBaseDialog()
        {
            // Makes the formatting culture match the UI culture of the thread that first uses this
            // type, so numbers and dates follow the UI language.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
            // Makes the window look up the default style keyed by this type instead of the plain
            // Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AddinBaseDialog), new FrameworkPropertyMetadata(typeof(AddinBaseDialog)));
        }

        /// <summary>
        /// Shows the dialog modally over AutoCAD; with returnDialogResult the result set by OK or
        /// Cancel is returned.
        /// </summary>
        public bool? ShowModal(bool returnDialogResult = false)
        {
            // Blocks until the window closes.
            var result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalWindow(this);
            // With returnDialogResult set, the window's DialogResult property is returned instead
            // of the value from ShowModalWindow.
            return returnDialogResult ? DialogResult : result;
        }

        public virtual void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult on a modal window also closes it.
            DialogResult = true;
        }

        public virtual void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled by default; an override can clear CanExecute to block OK until the input is
            // valid.
            e.CanExecute = true;
        }

        public virtual void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes the modal window with false.
            DialogResult = false;
        }
    }
}
