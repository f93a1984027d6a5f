/*
 * CostGroup pairs a name with a decimal total and formats that total using the shared currency
 * format. The static constructor prepares an hours format by cloning the current UI culture's
 * number format, so the culture's separators stay unchanged.
 */
using System.Collections.ObjectModel;
using System.Globalization;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    class CostGroup
    {
        public string Name { get; }

        public decimal Total { get; }

        public string TotalString
        {
            get
            {
                return Total.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        public CostGroup(string name, decimal total)
        {
            Name = name;
            Total = total;
        }
    }

    public partial class CostViewModel
    {
        private static NumberFormatInfo TimeFormat { get; }

        static CostViewModel()
        {
            TimeFormat = (NumberFormatInfo)CultureInfo
                .CurrentUICulture
                .NumberFormat
                .Clone();

            TimeFormat.CurrencySymbol = "h";
            // Pattern 3 places the symbol after the number with a space, so 7.5 formatted with "C"
            // reads "7.50 h" in a culture that uses a dot.
            TimeFormat.CurrencyPositivePattern = 3;
        }

        public CostViewModel()
        {
                // Each view model starts with its own empty element collection.
                BimElements = new ObservableCollection<AutoCADApi.BIMElements.BIMElement>();
        }
    }
}
