/*
 * Shared base that holds a Reverse flag, which derived converters use to invert their boolean
 * result.
 */
namespace JalveTo.WPF.Converters
{
    public abstract class BooleanConverter
    {
        public bool Reverse { get; set; }
    }
}
