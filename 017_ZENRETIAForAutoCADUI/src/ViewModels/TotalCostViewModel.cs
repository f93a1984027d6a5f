/*
 * Computes cost totals over a fixed set of BIM elements for display. Each category total is
 * recomputed from BimElements on every read, so the values follow the current contents of the
 * enumerable it was given. No values are cached.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;
using System.Windows;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    public partial class TotalCostViewModel
    {
        private static NumberFormatInfo TimeFormat { get; }

        public decimal Wages => BimElements.Sum(e=>e.ElementPrice.Wage);

        /// <summary>
        /// A star GridLength weights the column by its amount, so wages of 300 and materials of 100
        /// get widths in a 3:1 ratio.
        /// </summary>
        public GridLength WagesPercentage => new GridLength((double)Wages, GridUnitType.Star);

        public string WagesString
        {
            get
            {
                return Wages.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        public decimal Materials => BimElements.Sum(e => e.ElementPrice.Material);

        public GridLength MaterialsPercentage => new GridLength((double)Materials, GridUnitType.Star);

        public string MaterialsString
        {
            get
            {
                return Materials.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        public decimal Equipments => BimElements.Sum(e => e.ElementPrice.Equipment);

        public GridLength EquipmentsPercentage => new GridLength((double)Equipments, GridUnitType.Star);

        public string EquipmentsString
        {
            get
            {
                return Equipments.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        public decimal Others => BimElements.Sum(e => e.ElementPrice.Other);

        public GridLength OthersPercentage => new GridLength((double)Others, GridUnitType.Star);

        public string OthersString
        {
            get
            {
                return Others.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        /// <summary>
        /// Each of the four terms re-enumerates BimElements, so reading Sum walks the collection
        /// four times.
        /// </summary>
        public decimal Sum => Wages + Materials + Equipments + Others;

        public string SumString
        {
            get
            {
                return Sum.ToString("C", WebApi.Pricing.CurrencyFormat);
            }
        }

        /// <summary>
        /// Sums the ElementTime of every work item across all elements. For example, two elements
        /// with items of 2 and 3 hours and 1.5 hours total 6.5.
        /// </summary>
        public decimal Time => BimElements.Sum(e => e.WorkItems.Sum(item=>item.ElementTime));

        public string TimeString
        {
            get
            {
                // Reuses the currency formatter with the "h" symbol, so the number is shown as
                // hours rather than money.
                return Time.ToString("C", TimeFormat);
            }
        }

        static TotalCostViewModel()
        {
            TimeFormat = (NumberFormatInfo)CultureInfo
                .CurrentUICulture
                .NumberFormat
                .Clone();

            TimeFormat.CurrencySymbol = "h";
            TimeFormat.CurrencyPositivePattern = 3;
        }

        public TotalCostViewModel(IEnumerable<BIMElement> bimElements)
        {
            // The enumerable is stored as it is, so later changes to it show up in the next read
            // of any total.
            this.BimElements = bimElements;
        }
    }
}
