/*
 * Supplies a Reverse flag, which NullBooleanConverter XORs into its results.
 */
namespace JalveTo.WPF.Converters
{
    public abstract class BooleanConverter
    {
        public bool Reverse { get; set; }
    }
}
