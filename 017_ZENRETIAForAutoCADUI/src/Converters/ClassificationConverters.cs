/*
 * WPF value converters that turn a bound object into the title of its classification key. Each
 * subclass pulls the key out of the bound value, and the base class asks the classification
 * service for that key's title in the subclass's system. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Fdata.Dbd.Classification;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.Converters
{
    /// <summary>
    /// Gives the title ("key - caption") of a classification key, for the group headers of the cost details.
    /// </summary>
    public abstract class ClassificationConverter : IValueConverter
    {
        private readonly ClassificationSystemService _service;
        private readonly ClassificationSystem _system;

        protected ClassificationConverter(ClassificationSystemService service, ClassificationSystem system)
        {
            _service = service;
            _system = system;
        }

        protected abstract string GetKey(object value);

        /// <summary>
        /// A value of the wrong type, or a taxonomy without this system's key, yields null, and the
        /// NoDetails resource text is shown instead of a title. An empty key still goes to the
        /// service.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => GetKey(value) is { } key ? _service.GetTitle(key, _system) : Resources.CostDialogResources.NoDetails;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

    public class DIN276Converter : ClassificationConverter
    {
        public DIN276Converter(ClassificationSystemService service) : base(service, ClassificationSystem.DIN276) { }

        protected override string GetKey(object value) => (value as BIMInformation)?.Taxonomy.DIN276;
    }

    public class OmniClassConverter : ClassificationConverter
    {
        public OmniClassConverter(ClassificationSystemService service) : base(service, ClassificationSystem.OmniClass) { }

        protected override string GetKey(object value) => (value as BIMInformation)?.Taxonomy.OmniClass;
    }

    public class StlbConverter : ClassificationConverter
    {
        public StlbConverter(ClassificationSystemService service) : base(service, ClassificationSystem.NATs) { }

        /// <summary>
        /// Here the key is a WorkGroup's work category rather than a BIMInformation taxonomy key,
        /// and it is looked up in NATs.
        /// </summary>
        protected override string GetKey(object value) => (value as WorkGroup)?.WorkCategory;
    }
}
