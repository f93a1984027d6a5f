/*
 * WPF validation rule that accepts a value only when it exceeds Querungsbreite.
 */
using System.Globalization;
using System.Windows.Controls;

namespace CentralIsland
{
    public class LaengeGeradeValidationRule:ValidationRule
    {
        
        public double Querungsbreite { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Strict comparison: with Querungsbreite 3.0, an input of 3.0 is rejected; value must
            // be a boxed double or the cast throws.
            if (Querungsbreite < (double)value)
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                return new ValidationResult(false, Properties.Resources.Laengebreite);
            }
        }
    }
}
