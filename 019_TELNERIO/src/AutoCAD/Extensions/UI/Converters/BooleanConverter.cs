/*
 * Abstract base holding only a Reverse switch for boolean converters.
 */
namespace AutoCAD.Extensions.UI.Converters
{
    public abstract class BooleanConverter
    {
        public bool Reverse { get; set; }
    }
}
