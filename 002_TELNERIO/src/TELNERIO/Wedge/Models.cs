/*
 * Small data holders for the user interface: one pairs a database object id with display text, the
 * other is a bindable code entry with a selection flag.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELNERIO.Wedge
{
    public class SimpleEntity
    {
        public ObjectId ObjectId { get; set; }

        public string Description { get; set; }

        public SimpleEntity(ObjectId objectId, string description)
        {
            ObjectId = objectId;
            Description = description;
        }

        /// <summary>
        /// List controls show the Description instead of the type name.
        /// </summary>
        public override string ToString() => Description;
    }

    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged, so bound views
    /// refresh each time.
    /// </summary>
    public class CodesData : INotifyPropertyChanged
    {
        private string _codeName;
        private bool _select;

        public CodesData()
        {

        }

        /// <summary>
        /// Assigns through the properties, so each argument raises its own change notification,
        /// which matters only if a handler is already attached.
        /// </summary>
        public CodesData(string sCode, bool bSelect)
        {
            CodeName = sCode;
            Select = bSelect;
        }


        public string CodeName
        {
            get => _codeName;
            set
            {
                _codeName = value;
                NotifyPropertyChanged();
            }
        }

        public bool Select
        {
            get => _select;
            set
            {
                _select = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
