/*
 * Backs the rename dialog: on construction it lists the pressure networks, restores the three
 * naming templates from Settings and selects the first network if there is one. Setting a network
 * loads its pipe runs and resets the run selection, and every run selection creates a new
 * PartsNameModifier for the current network, so the modifier follows the latest choices. Every
 * setter raises PropertyChanged with its own name through NotifyPropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using ModifyPressurePipeNetwork.Helpers;
using ModifyPressurePipeNetwork.Properties;
using ModifyPressurePipeNetwork.Renaming;

namespace ModifyPressurePipeNetwork.Model
{
    /// <summary>
    /// View model of the rename dialog: the network and its pipe runs, the three templates (restored from Settings),
    /// which categories to rename and how to handle names already taken.
    /// </summary>
    public class RenamePressureNetworkModel : INotifyPropertyChanged
    {
        private ObjectId _selectedPressurePipeNetwork;
        private Dictionary<ObjectId, string> _pipeRuns;
        private IList _selectedPipeRuns;
        private PartsNameModifier _nameChanger;
        private bool _isRenamePipes = true;
        private bool _isRenameFittings = true;
        private bool _isRenameAppurtenances = true;
        private NameConflictOption _selectedConflictOption;

        public RenamePressureNetworkModel()
        {
            PressurePipeNetworks = PressurePipeNetworkHelper.GetAllPressurePipeNetworks(CivilApplication.ActiveDocument);
            // Counter styles are stored as text; ParseStyle maps a name such as D3 to
            // NumberStyle.D3, while one it cannot parse, e.g. d3 since matching is case-sensitive,
            // or an empty string, falls back to None.
            PipeTemplate = new TemplateData(Settings.Default.PipeNameTemplate, Settings.Default.PipeStartingValue, Settings.Default.PipeIncrement, ParseStyle(Settings.Default.PipeCounterStyle));
            FittingsTemplate = new TemplateData(Settings.Default.FittingNameTemplate, Settings.Default.FittingStartingValue, Settings.Default.FittingIncrement, ParseStyle(Settings.Default.FittingCounterStyle));
            AppurtenancesTemplate = new TemplateData(Settings.Default.AppurtenancesNameTemplate, Settings.Default.AppurtenancesStartingValue, Settings.Default.AppurtenancesIncrement, ParseStyle(Settings.Default.AppurtenancesCounterStyle));
            // With no networks nothing is selected, leaving PipeRuns and NameChanger null.
            if (PressurePipeNetworks.Count > 0)
                SelectedPressurePipeNetwork = PressurePipeNetworks.First().Key;
        }

        private static NumberStyle ParseStyle(string style) => Enum.TryParse(style, out NumberStyle result) ? result : NumberStyle.None;

        public Dictionary<ObjectId, string> PressurePipeNetworks { get; }

        /// <summary>
        /// Choosing a network lists its pipe runs and clears the run selection.
        /// </summary>
        public ObjectId SelectedPressurePipeNetwork
        {
            get => _selectedPressurePipeNetwork;
            set
            {
                _selectedPressurePipeNetwork = value;
                NotifyPropertyChanged();
                // PipeRuns is replaced before the selection is cleared, so the modifier built by
                // the next line already pairs the new network with no runs.
                PipeRuns = PressurePipeNetworkHelper.GetPipeRunsFromNetwork(value);
                SelectedPipeRuns = null;
            }
        }

        public Dictionary<ObjectId, string> PipeRuns
        {
            get => _pipeRuns;
            set { _pipeRuns = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// The chosen runs (entries of PipeRuns); each change reads their parts anew.
        /// </summary>
        public IList SelectedPipeRuns
        {
            get => _selectedPipeRuns;
            set
            {
                _selectedPipeRuns = value;
                NotifyPropertyChanged();
                // The modifier is rebuilt on every assignment, including null from the network
                // setter, so a new one replaces the old even when no runs are chosen.
                NameChanger = new PartsNameModifier(SelectedPressurePipeNetwork, value);
            }
        }

        public PartsNameModifier NameChanger
        {
            get => _nameChanger;
            // Private: only the run selection creates a modifier.
            private set { _nameChanger = value; NotifyPropertyChanged(); }
        }

        public TemplateData PipeTemplate { get; }
        public TemplateData FittingsTemplate { get; }
        public TemplateData AppurtenancesTemplate { get; }

        /// <summary>
        /// All three categories start switched on.
        /// </summary>
        public bool IsRenamePipes { get => _isRenamePipes; set { _isRenamePipes = value; NotifyPropertyChanged(); } }
        public bool IsRenameFittings { get => _isRenameFittings; set { _isRenameFittings = value; NotifyPropertyChanged(); } }
        public bool IsRenameAppurtenances { get => _isRenameAppurtenances; set { _isRenameAppurtenances = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Defaults to Skip, the enum's first member.
        /// </summary>
        public NameConflictOption SelectedConflictOption
        {
            get => _selectedConflictOption;
            set { _selectedConflictOption = value; NotifyPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without
        /// arguments.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
