using System.Windows.Controls;

namespace JalveTo.WPF.Controls
{
    /// <summary>
    /// A label showing its content.
    /// </summary>
    public class ContentLabel : Label
    {
    }
}
