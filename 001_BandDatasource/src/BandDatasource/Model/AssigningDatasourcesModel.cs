/*
 * Holds the dialog's state and raises change notifications for WPF binding: the profile views on
 * offer, the chosen ones, the alignment and the pipe network. XmlSerializer skips the ids and
 * lists and stores only the selected names. Their init accessors look the objects up again by name
 * when the form data is read back. Setting the alignment calls GetProfileViews, and both pick
 * commands prompt in the drawing, then update the alignment before the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Xml.Serialization;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

using BandDatasource.Extensions;
using BandDatasource.Properties;
using BandDatasource.UI;

namespace BandDatasource.Model
{
    public partial class AssigningDatasourcesModel : INotifyPropertyChanged
    {
        private IList _allProfileViews;
        private IList _selectedProfileViews;

        [XmlIgnore]
        public IList AllProfileViews
        {
            get => _allProfileViews;

            set
            {
                _allProfileViews = value;
                NotifyPropertyChanged();
            }
        }

        [XmlIgnore]
        public IList SelectedProfileViews
        {
            get => _selectedProfileViews;

            set
            {
                _selectedProfileViews = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Stored in the form data in place of the selection itself, and empty when nothing is
        /// chosen.
        /// </summary>
        public string[] SelectedProfileViewNames
        {
            get
            {
                if (SelectedProfileViews == null || SelectedProfileViews.Count == 0)
                {
                    return new string[0];
                }

                var names = SelectedProfileViews.Cast<ProfileViewItem>()
                    .Select(pvi => pvi.Name)
                    .ToArray();

                return names;
            }

            // Init runs while the XmlSerializer loads the object (an array, since a list would only be
            // filled through the getter). Names with no match in the
            // drawing are dropped without notice.
            init
            {
                SelectProfileViewsByName(value.ToList());
            }
        }

        [XmlIgnore]
        public ObjectId<Alignment> SelectedAlignmentId
        {
            get => _selectedAlignmentId;

            set
            {
                _selectedAlignmentId = value;
                // Runs before the notification, so the work done by GetProfileViews is finished
                // when listeners react.
                GetProfileViews(true);
                NotifyPropertyChanged();
            }
        }

        public string SelectedAlignmentName
        {
            get
            {
                // An empty string stands for no alignment.
                if (!SelectedAlignmentId.IsNull)
                {
                    return SelectedAlignmentId.Object.Name;
                }
                return string.Empty;
            }

            init
            {
                SelectAlignmentByName(value);
            }
        }

        public string SelectedPipeNetworkName
        {
            get
            {
                if (!SelectedPipeNetworkId.IsNull)
                {
                    return SelectedPipeNetworkId.Object.Name;
                }
                return string.Empty;
            }

            init
            {
                SelectNewtworkByName(value);
            }
        }

        [XmlIgnore]
        public ICommand PickProfileViewCommand { get; set; }

        [XmlIgnore]
        public ICommand AddProfileViewCommand { get; set; }


        /// <summary>
        /// XmlSerializer also calls this constructor before it sets the names, so the commands and
        /// the first GetProfileViews call are in place for restored data too.
        /// </summary>
        public AssigningDatasourcesModel()
        {
            PickProfileViewCommand = new RelayCommand(PickProfileView);
            AddProfileViewCommand = new RelayCommand(AddProfileView);

            GetProfileViews(true);
        }

        /// <summary>
        /// Replaces the selection with the one picked view, switching the alignment first when the
        /// view belongs to a different one.
        /// </summary>
        private void PickProfileView()
        {
            var result = ProfileViewExtensions.PickProfileView(Resources.PickProfileView);

            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                List<ProfileViewItem> selectedPVIs = new List<ProfileViewItem> { new ProfileViewItem(result.PickedEntity) };
                ObjectId el = result.PickedEntity.Object.AlignmentId;

                if (SelectedAlignmentId.TheId != el)
                {
                    SelectedAlignmentId = new ObjectId<Alignment>(el);
                }

                // Assigned after the alignment, so the picked view is the final selection whatever
                // the alignment setter changed.
                SelectedProfileViews = selectedPVIs;
            }
        }

        private void AddProfileView()
        {
            var result = ProfileViewExtensions.PickProfileView(Resources.PickProfileView);

            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                var pv = new ProfileViewItem(result.PickedEntity);
                List<ProfileViewItem> selectedPVIs = new List<ProfileViewItem>();
                ObjectId el = result.PickedEntity.Object.AlignmentId;

                // Example: with views A1 and A2 chosen on alignment X, picking B on X gives A1,
                // A2, B. Picking C on alignment Y switches to Y and leaves only C. Picking A1
                // again ends with no change.
                if (SelectedProfileViews != null)
                {
                    if (SelectedAlignmentId.TheId == el)
                    {
                        if (SelectedProfileViews.Contains(pv))
                        {
                            return;
                        }

                        foreach (ProfileViewItem pvi in SelectedProfileViews)
                        {
                            selectedPVIs.Add(pvi);
                        }
                    }
                }

                if (SelectedAlignmentId.TheId != el)
                {
                    SelectedAlignmentId = new ObjectId<Alignment>(el);
                }

                selectedPVIs.Add(new ProfileViewItem(result.PickedEntity));
                SelectedProfileViews = selectedPVIs;
            }
        }

        private void SelectProfileViewsByName(List<string> profileViewNames)
        {
            // An empty or null name list leaves the current selection as it is.
            if (profileViewNames == null || profileViewNames.Count == 0)
            {
                return;
            }

            // Every profile view in the active drawing whose name is in the list is selected, in
            // the order this lookup returns them. Names with no match are skipped.
            var profileViews = ProfileViewExtensions.GetAllProfileViewsFromActiveDwg()
                .Where(pvi => profileViewNames.Contains(pvi.Object.Name));
            var tmpPVIs = new List<ProfileViewItem>();

            foreach (var pv in profileViews)
            {
                tmpPVIs.Add(new ProfileViewItem(pv));
            }

            SelectedProfileViews = tmpPVIs;
        }

        #region PROPERTY CHANGED

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
