using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.UI.Controls;

namespace TELNERIO.Wedge
{
    // The named controls of WedgeDialog.xaml; the code-behind holds InitializeComponent and Connect itself.
    public partial class WedgeDialog
    {
        internal AlignmentPicker pickerAlignment;
        internal LayerComboBox selectLayer;
        internal TextStyleComboBox selectTextStyle;
    }
}
