/*
 * Holds one bindable row of a settings list. It wraps a SettingData together with a checkbox
 * state, an icon and up to three option sets, each with its current selection. Every setter raises
 * PropertyChanged with its property name so that bound views refresh. The constructors choose each
 * initial selection by matching the stored SettingData.Comparer or Value1 against the option
 * texts. When nothing matches, they fall back to the first option.
 */
using Autodesk.AutoCAD.ApplicationServices;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DatabaseObject : INotifyPropertyChanged
    {
        private SettingData _dbData;
        private bool _ischecked;
        /// <summary>
        /// Keys are the AutoCAD object ids offered for selection; values are their display texts.
        /// </summary>
        private Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> _comparerOptions;
        private Autodesk.AutoCAD.DatabaseServices.ObjectId _selectedComparer;
        private Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> _comparerOptions2;
        private Autodesk.AutoCAD.DatabaseServices.ObjectId _selectedComparer2;
        /// <summary>
        /// Plain text options, used only by the constructor that takes a List&lt;string&gt;.
        /// </summary>
        private List<string> _comparerOptions3;
        private string _selectedComparer3;

        //設定項目
        public SettingData DbData
        {
            get { return _dbData; }
            set
            {
                _dbData = value;
                NotifyPropertyChanged("DbData");
            }
        }

        // チェック状態を保持するプロパティ
        public bool IsChecked
        {
            get { return _ischecked; }
            set
            {
                _ischecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        // Comparerのオプション
        public Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> ComparerOptions
        {
            get { return _comparerOptions; }
            set
            {
                _comparerOptions = value;
                NotifyPropertyChanged("ComparerOptions");
            }
        }

        // 選択されたComparer
        public Autodesk.AutoCAD.DatabaseServices.ObjectId SelectedComparer
        {
            get { return _selectedComparer; }
            set
            {
                _selectedComparer = value;
                NotifyPropertyChanged("SelectedComparer");
            }
        }

        // Comparerのオプション２
        public Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> ComparerOptions2
        {
            get { return _comparerOptions2; }
            set
            {
                _comparerOptions2 = value;
                NotifyPropertyChanged("ComparerOptions2");
            }
        }

        // 選択されたComparer
        public Autodesk.AutoCAD.DatabaseServices.ObjectId SelectedComparer2
        {
            get { return _selectedComparer2; }
            set
            {
                _selectedComparer2 = value;
                NotifyPropertyChanged("SelectedComparer2");
            }
        }

        // Comparerのオプション３
        public List<string> ComparerOptions3
        {
            get { return _comparerOptions3; }
            set
            {
                _comparerOptions3 = value;
                NotifyPropertyChanged("ComparerOptions3");
            }
        }

        // 選択されたComparer
        public string SelectedComparer3
        {
            get { return _selectedComparer3; }
            set
            {
                _selectedComparer3 = value;
                NotifyPropertyChanged("SelectedComparer3");
            }
        }

        private ImageSource _Icon;

        // ImageSource Icon プロパティ
        public ImageSource Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                NotifyPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Matches settingData.Comparer against the text after the first '-' of each option. For
        /// example, the option "4-Solid" is chosen when Comparer is "Solid". Every option text must
        /// contain a '-', otherwise Split('-')[1] throws.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> comparerOptions,ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions;
            // An empty stored Comparer selects the first option without trying to match.
            if (string.IsNullOrEmpty(settingData.Comparer) && comparerOptions.Count > 0)
            {
                this.SelectedComparer = comparerOptions.First().Key;
            }
            else if(comparerOptions.Count > 0)
            {
                if (comparerOptions.Any(k => { return k.Value.Split('-')[1] == settingData.Comparer; }))
                {
                    this.SelectedComparer = comparerOptions.First(k => { return k.Value.Split('-')[1] == settingData.Comparer; }).Key;
                }
                else
                {
                    // A stored Comparer that no option contains also falls back to the first
                    // option.
                    this.SelectedComparer = comparerOptions.First().Key;
                }
            }
            else
            { 
                // With no options at all, the selection is the default (null) ObjectId.
                this.SelectedComparer = default(Autodesk.AutoCAD.DatabaseServices.ObjectId);
            }
            Icon = icon;
        }

        /// <summary>
        /// Unlike the first constructor, this one compares the whole option text with Comparer.
        /// comparerOptions1 must not be empty, because First() throws on an empty dictionary.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> comparerOptions1, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> comparerOptions2, ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions1;
            this.SelectedComparer = comparerOptions1.Any(o => o.Value == settingData.Comparer) ? comparerOptions1.First(o => o.Value == settingData.Comparer).Key : comparerOptions1.First().Key;
            // The second option set is optional; if it is null or empty, ComparerOptions2 and
            // SelectedComparer2 stay at their defaults.
            if (comparerOptions2 != null && comparerOptions2.Count > 0)
            {
                this.ComparerOptions2 = comparerOptions2;
                // The second selection is matched against Value1, not Comparer.
                this.SelectedComparer2 = comparerOptions2.Any(o => o.Value == settingData.Value1) ? comparerOptions2.First(o => o.Value == settingData.Value1).Key : comparerOptions2.First().Key;
            }
            Icon = icon;
        }

        /// <summary>
        /// Same as the previous constructor, except that the second choice comes from a plain
        /// string list kept in ComparerOptions3.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> comparerOptions1, List<string> comparerOptions3, ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions1;
            this.SelectedComparer = comparerOptions1.Any(o => o.Value == settingData.Comparer) ? comparerOptions1.First(o => o.Value == settingData.Comparer).Key : comparerOptions1.First().Key; 
            if (comparerOptions3 != null && comparerOptions3.Count > 0)
            {
                this.ComparerOptions3 = comparerOptions3;
                // Value1 is matched as whole text; if it is absent, the first string is chosen.
                this.SelectedComparer3 = comparerOptions3.Any(o => o == settingData.Value1) ? comparerOptions3.First(o => o ==settingData.Value1) : comparerOptions3.First();
            }
            Icon = icon;

        }
        /// <summary>
        /// Controls that show the object as plain text display the setting's name.
        /// </summary>
        public override string ToString() => this.DbData.Name;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass explicit names that must equal the property names, or bindings will not
        /// update.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // PropertyChanged is null when nothing is subscribed, so raising it is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
