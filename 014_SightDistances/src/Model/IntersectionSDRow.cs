/*
 * Holds one category and its intersection sight distance with change notification. ToString writes
 * it as "category, value" with the invariant culture. Read back by IntersectionSDModel, the
 * leading space before the value is accepted by float parsing.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace SightDistances.Model
{
	public class IntersectionSDRow : INotifyPropertyChanged
	{
		private string _category;
		private double _intersectionSD;
		public string Category
		{
			get => _category;
			set
			{
				_category = value;
				NotifyPropertyChanged(nameof(Category));
			}
		}
		public double IntersectionSD
		{
			get => _intersectionSD;
			set
			{
				_intersectionSD = value;
				NotifyPropertyChanged(nameof(IntersectionSD));
			}
		}
		/// <summary>
		/// The stopDistance argument is stored as IntersectionSD.
		/// </summary>
		public IntersectionSDRow(string category, double stopDistance)
		{
			Category = category;
			IntersectionSD = stopDistance;
		}
		public override string ToString()
		{
			return $"{Category}, {IntersectionSD.ToString(CultureInfo.InvariantCulture)}";
		}
		public event PropertyChangedEventHandler? PropertyChanged;
		private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
