using AutoCAD.Extensions.UI.Dialogs;

namespace RoadSign
{
    /// <summary>Edits the gantry measures; the caller writes them back on OK.</summary>
    public partial class EditSignBridge : AddinBaseDialog
    {
        public EditSignBridge(SignBridge signBridge) : base(RoadSign.Instance)
        {
            InitializeComponent();
            DataContext = signBridge;
        }
    }
}
