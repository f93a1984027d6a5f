/*
 * Groups the stopping distance and intersection sight distance models for a settings view, raising
 * PropertyChanged when either model is replaced. Both are created in the constructor, so creating
 * settings also runs IntersectionSDModel's file search, which can update user settings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SightDistances.Model
{
	public class SettingsModel : INotifyPropertyChanged
	{
		private StoppingDistanceModel _stoppingDistanceModel;
		public StoppingDistanceModel StoppingDistanceModel
		{
			get => _stoppingDistanceModel;
			set
			{
				_stoppingDistanceModel = value;
				NotifyPropertyChanged(nameof(StoppingDistanceModel));
			}
		}
		private IntersectionSDModel _intersectionSDModel;
		public IntersectionSDModel IntersectionSDModel
		{
			get => _intersectionSDModel;
			set
			{
				_intersectionSDModel = value;
				NotifyPropertyChanged(nameof(IntersectionSDModel));
			}
		}
		public SettingsModel()
		{
			StoppingDistanceModel = new StoppingDistanceModel();
			IntersectionSDModel = new IntersectionSDModel();
		}
		public event PropertyChangedEventHandler? PropertyChanged;
		private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
