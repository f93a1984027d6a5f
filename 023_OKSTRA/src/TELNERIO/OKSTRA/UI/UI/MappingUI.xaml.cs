using AutoCAD.Extensions.UI.Dialogs;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.SettingsDataBase;
using System.Windows;
using System.Windows.Input;

namespace TELNERIO.OKSTRA.UI.UI
{
    /// <summary>
    /// The mapping between the drawing (point codes, layers, styles) and the selected state's
    /// OKSTRA meanings; OK stores the checked rows in the settings database.
    /// </summary>
    public partial class MappingUI : AddinBaseDialog
    {
        private readonly MappingModel _model;

        public MappingUI(MappingModel mappingModel) : base(OkstraAddin.Instance)
        {
            _model = mappingModel;
            InitializeComponent();
            DataContext = mappingModel;
        }

        private void Reset_Click(object sender, RoutedEventArgs e) => _model.ResetAndUpdateDadaBase(DBCreatorType.Reset);

        private void Update_Click(object sender, RoutedEventArgs e) => _model.ResetAndUpdateDadaBase(DBCreatorType.Update);

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            _model.SaveDataBase();
            base.OnOk(sender, e);
        }
    }
}
