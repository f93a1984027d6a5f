// Stand-in for the AutoCAD .NET API's colour dialog (Autodesk.AutoCAD.Windows.ColorDialog): shown as the Windows Forms
// colour dialog, which runs under Mono; the chosen colour comes back as a true colour.
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.Windows
{
    public class ColorDialog
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.ColorDialog { Color = Color.ColorValue })
            {
                var result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK) Color = Color.FromColor(dialog.Color);
                return result;
            }
        }
    }
}
