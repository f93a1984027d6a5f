/*
 * WPF validation rule holding two length properties; its check returns a valid result for any
 * value it receives.
 */
using System.Globalization;
using System.Windows.Controls;

namespace CentralIsland
{
    public class QuerungsbreiteValidationRule:ValidationRule
    {
        public double LaengeGerade { get; set; }
        public double Insellange { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return ValidationResult.ValidResult;
        }
    }
}
