/*
 * Hosts the dialog that picks which sign texts are drawn, bound to a Text_List that is both data
 * context and the object saved on confirm. Confirming calls SaveProperties to persist each entry's
 * Drawing flag. Cancelling saves nothing and passes on to the base OK handler, and the Stop
 * command closes with a false result. On load, the control's minimum size is copied onto its host
 * window.
 */
using AutoCAD.Extensions.UI.Dialogs;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace RoadSign
{
    /// <summary>
    /// Interaktionslogik für TextDataDialog.xaml
    /// </summary>
    public partial class TextDataDialog : AddinBaseDialog
    {
        public Text_List Text_Data = null;
        private Window window;

        public TextDataDialog(Text_List dataContext1) : base(RoadSign.Instance)
        {
            DataContext = dataContext1;
            Text_Data = dataContext1;
            InitializeComponent();
            Loaded += (a, b) =>
            {
                window = Window.GetWindow(this);
                window.SetBinding(MinHeightProperty, new Binding { Source = MinHeight });
                window.SetBinding(MinWidthProperty, new Binding { Source = MinWidth });
            };
            CommandBindings.Add(CancelBinding);
        }

        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((TextDataDialog)sender).DialogResult = false);

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnOk(sender, e);
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            Text_Data.SaveProperties();
        }

        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
