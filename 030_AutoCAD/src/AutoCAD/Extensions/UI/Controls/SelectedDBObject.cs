using System.ComponentModel;
using System.Runtime.CompilerServices;

using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// Base of the Selected… classes: change notification for the values they read from the object.
    /// </summary>
    public abstract class SelectedDBObject<T> : INotifyPropertyChanged where T : DBObject
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
