/*
 * Code-behind for the template editor, whose one handler inserts the selected token into the
 * template at the text box's caret.
 */
using AutoCAD.Extensions.UI.Dialogs;
using ModifyPressurePipeNetwork.Model;
using System.Windows;

namespace ModifyPressurePipeNetwork.UI
{
    /// <summary>
    /// Interaction logic for TemplateEditorWindow.xaml
    /// </summary>
    public partial class TemplateEditorWindow : AddinBaseDialog
    {
        private TemplateModel _model;
        public TemplateEditorWindow(TemplateModel model) : base(ModifyPressurePipeNetworkAddin.Instance)
        {
            InitializeComponent();
            DataContext = model;
            _model = model;
        }

        private void InsertToken_Click(object sender, RoutedEventArgs e)
        {
            int caretPos = TemplateTextBox.CaretIndex;

            // The caret index is passed by reference, so InsertToken can move it.
            _model.Template.InsertToken(_model.SelectedToken, ref caretPos);

            // The caret is placed just after the inserted token. For example, if the caret is at 5
            // after the call and the token's text has 8 characters, the caret ends up at 13.
            TemplateTextBox.CaretIndex = caretPos + _model.SelectedToken.ToString().Length;
        }
    }
}
