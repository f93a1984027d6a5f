using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels
{
    /// <summary>
    /// Represents the view model for the settings dialog.
    /// </summary>
    public class SettingsViewModel : INotifyPropertyChanged
    {
        private readonly Settings _dinbimcloudSettings = Settings.Default;
        private readonly WebApi.Properties.Settings _webapiSettings = WebApi.Properties.Settings.Default;

        /// <summary>
        /// Unlike ServiceType, the setters here raise no change notification. Bound controls only
        /// see their own edits.
        /// </summary>
        public string DinBimCloudUserMappingFilePath
        {
            get { return _dinbimcloudSettings.UserMappingFilePath; }
            set
            {
                _dinbimcloudSettings.UserMappingFilePath = value;
            }
        }

        /// <summary>
        /// Gets a boolean indicating whether the <see cref="ServiceType"/> is <see cref="ZENRETIAServiceType.Local"/>.
        /// </summary>
        public bool IsLocalService
        {
            get
            {
                return _webapiSettings.ServiceType == ZENRETIAServiceType.Local;
            }
        }

        /// <summary>
        /// Gets or sets the password to use to login to dbd api.
        /// </summary>
        public string Password
        {
            // The stored value is kept encrypted. The getter decrypts it on every read and the
            // setter encrypts before storing, so the plain text never sits in the settings object.
            get
            {
                return _webapiSettings.Password.Decrypt();
            }

            set
            {
                _webapiSettings.Password = value.Encrypt();
            }
        }

        /// <summary>
        /// Gets or sets the service type determining whether the local BIM API or the 
        /// dbd API is used.
        /// </summary>
        public ZENRETIAServiceType ServiceType
        {
            get
            {
                return _webapiSettings.ServiceType;
            }

            // Notifies IsLocalService because that value is derived from this one. No notification
            // is raised for ServiceType itself.
            set
            {
                _webapiSettings.ServiceType = value;
                NotifyPropertyChanged(nameof(IsLocalService));
            }
        }

        /// <summary>
        /// Gets or sets the username to use to login to dbd api.
        /// </summary>
        public string Username
        {
            get
            {
                return _webapiSettings.Username;
            }

            set
            {
                _webapiSettings.Username = value;
            }
        }

        /// <summary>
        /// Reloads the application-specific or user settings.
        /// </summary>
        public void Reload()
        {
            _dinbimcloudSettings.Reload();
            _webapiSettings.Reload();
        }

        /// <summary>
        /// Saves the application-specific or user settings.
        /// </summary>
        public void Save()
        {
            _dinbimcloudSettings.Save();
            _webapiSettings.Save();
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
