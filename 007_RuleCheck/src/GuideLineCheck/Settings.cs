/*
 * Keeps the state of a road-design guideline check in AutoCAD Civil 3D and exposes it to WPF
 * bindings through PropertyChanged. Rulesets are read from a CSV file by ReadRules. The user's
 * choice of guideline, category and design speed cascades through the setters: SelectedGuideline
 * picks a category, CategoryName rebuilds the design speeds, and a non-empty DesignSpeed rebuilds
 * the three rule lists and runs PerformTest. PerformTest fills the alignment, profile and
 * cross-section result lists and saves the choices to Settings1. ActivatePalletSet shows the
 * results in a palette and hooks Modified on the watched drawing objects, so edits rerun the
 * checks. Hiding the palette unhooks everything and disposes the results.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using RuleCheck;
using RuleCheck.Model;
using GuideLineCheck.UI;
using GuideLineCheck.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.CodeDom;
using System.Windows;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Input;
using Drawing = System.Drawing;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using CsvHelper;
using System.IO.IsolatedStorage;
using Autodesk.AutoCAD.Runtime;
using CsvHelper.Configuration;
using AutoCAD.Extensions.GraphicsSystem;
using Autodesk.Civil.DatabaseServices.Styles;
using System.Reflection;
using System.Windows.Media;

namespace GuideLineCheck
{
    public partial class Settings : INotifyPropertyChanged
    {

        
        /// <summary>
        /// Raised by NotifyPropertyChanged. Several setters also raise it for dependent names, such
        /// as AllCategory or ProfileID, so bound views refresh those too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The constructor hides any palette passed in and drops it. ActivatePalletSet creates a
        /// new one, and RemoveEventHandlers disposes it and sets this back to null.
        /// </summary>
        public PaletteSet GuideLineCheckPaletteSet { get; set; }
        /// <summary>
        /// Holds every ruleset read from the CSV, including ones with an empty Name. CategoryName,
        /// SetRuleSet and PerformTest all find the current ruleset here by SelectedGuideline.Name.
        /// </summary>
        public IEnumerable<Ruleset> RuleSetFromTable { get; set; }
        /// <summary>
        /// Holds the rules of the current category that satisfy IsAlignmentTest. It is rebuilt by
        /// SetRuleSet and stays empty when IsLagePlan is false or the category lookup fails.
        /// </summary>
        public ObservableCollection<Rule> AchseRuleSet { get; set; }
        /// <summary>
        /// Holds the rules of the current category that satisfy IsProfileTest. It is empty when
        /// IsHohenPlan is false or the lookup fails.
        /// </summary>
        public ObservableCollection<Rule> GradientenRuleSet { get; set; }
        /// <summary>
        /// Holds the rules of the current category that satisfy IsCorridorTest. It is empty when
        /// IsQuerschnitt is false or the lookup fails.
        /// </summary>
        public ObservableCollection<Rule> QuerschnittsRuleSet { get; set; }
        



        /// <summary>
        /// The DocumentManager captured in the constructor. It is used only to attach and detach
        /// the DocumentToBeDeactivated handler.
        /// </summary>
        private DocumentCollection docMan;
        private string _mainAlignmentName;
        private string _CorridorName;
        private string __ProfileName;
        private bool _isLagePlan;
        private bool _isHohenPlan;
        private bool _isQuerschnitt;
        private double _inclinedSlope;

        /// <summary>
        /// The rulesets from RuleSetFromTable whose Name is not empty. This is the list the
        /// guideline is chosen from, both by name and by index in InclinedSlope.
        /// </summary>
        IEnumerable<Ruleset> _AllGuidelines;
        public IEnumerable<Ruleset> AllGuidelines
        {
            get { return _AllGuidelines; }
            set
            {
                this._AllGuidelines = value;
                NotifyPropertyChanged("AllGuidelines");
            }
        }

        private ObservableCollection<string> _AllGuideLinesName;
        public ObservableCollection<string> AllGuideLinesName
        {
            get { return _AllGuideLinesName; }
            set
            {
                this._AllGuideLinesName = value;
                NotifyPropertyChanged("AllGuideLinesName");
            }
        }

        Ruleset selectedGuideline;
        /// <summary>
        /// Assigning the same instance does nothing. A new value raises AllCategory and selects its
        /// first category name. Through the CategoryName setter, that resets the design speeds and
        /// may run the tests.
        /// </summary>
        public Ruleset SelectedGuideline
        {
            get { return selectedGuideline; }
            set
            {
                if (selectedGuideline != value)
                {
                    selectedGuideline = value;
                    NotifyPropertyChanged("SelectedGuideline");
                    NotifyPropertyChanged("AllCategory");
                    // When the new selection is null, AllCategory is empty, so CategoryName
                    // becomes null.
                    CategoryName = AllCategory.FirstOrDefault(); ;
                    NotifyPropertyChanged("CategoryName");
                }
            }

        }

        /// <summary>
        /// Computed on each read, so it has no backing field, and the SelectedGuideline setter
        /// raises its change. Categories hold one entry per name and design speed, so Distinct is
        /// needed. For example, (A,50), (A,70), (B,50) give A, B.
        /// </summary>
        public IEnumerable<string> AllCategory
        {
            get
            {
                if (SelectedGuideline != null)
                {
                    return SelectedGuideline.Categories.Select(c => c.Name).Distinct();
                }
                else
                    return Enumerable.Empty<string>();
            }
        }
        /// <summary>
        /// The design speeds listed for the current category. It is replaced as a whole by the
        /// CategoryName setter.
        /// </summary>
        public ObservableCollection<string> AllDesignSpeed { get; set; }

        string _siteName;
        public string SiteName
        {
            get { return _siteName; }
            set
            {
                this._siteName = value;
                NotifyPropertyChanged("SiteName");
            }
        }

        string _categoryName;
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                _categoryName = value;

                // The ruleset is looked up again by name in RuleSetFromTable. For categories
                // (A,50), (A,70), (B,50) and the name A, the list becomes "50", "70". Without a
                // selected guideline it is empty.
                AllDesignSpeed = SelectedGuideline != null ? new ObservableCollection<string>(RuleSetFromTable.Where(r => r.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == _categoryName).Select(c => c.DesignSpeed)) : new ObservableCollection<string>();
                NotifyPropertyChanged("AllDesignSpeed");
                NotifyPropertyChanged("CategoryName");

                // When no speed is found, FirstOrDefault gives null. The DesignSpeed setter then
                // neither rebuilds the rule lists nor runs the tests.
                DesignSpeed = AllDesignSpeed.FirstOrDefault();
                NotifyPropertyChanged("DesignSpeed");

            }
        }

        string _designSpeed;
        /// <summary>
        /// Only a non-empty speed rebuilds the rule lists and reruns PerformTest. ResetCollection
        /// assigns "" so that clearing never starts a check.
        /// </summary>
        public string DesignSpeed
        {
            get { return _designSpeed; }
            set
            {
                _designSpeed = value;
                NotifyPropertyChanged("DesignSpeed");
                if (!string.IsNullOrEmpty(_designSpeed))
                {
                    SetRuleSet();
                    PerformTest();
                }
            }
        }

        private ObservableCollection<Test> allAlignmentResults;

        /// <summary>
        /// Change is raised only when a different instance is assigned. PerformTest and
        /// ResetCollection always assign new instances, while DisposeResults clears the current one
        /// in place.
        /// </summary>
        public ObservableCollection<Test> AllAlignmentResults
        {
            get { return allAlignmentResults; }
            set
            {
                if (allAlignmentResults != value)
                {
                    allAlignmentResults = value;
                    NotifyPropertyChanged("AllAlignmentResults");
                }
            }
        }

        private ObservableCollection<Test> allProfileResults;

        public ObservableCollection<Test> AllProfileResults
        {
            get { return allProfileResults; }
            set
            {
                if (allProfileResults != value)
                {
                    allProfileResults = value;
                    NotifyPropertyChanged("AllProfileResults");
                }
            }
        }

        private ObservableCollection<Test> allCrosssSectionResults;

        public ObservableCollection<Test> AllCrosssSectionResults
        {
            get { return allCrosssSectionResults; }
            set
            {
                if (allCrosssSectionResults != value)
                {
                    allCrosssSectionResults = value;
                    NotifyPropertyChanged("AllCrosssSectionResults");
                }
            }
        }
        /// <summary>
        /// ProfileID is raised as well, so bindings that depend on the profile refresh when the
        /// alignment name changes.
        /// </summary>
        public string MainAlignmentName
        {
            get { return _mainAlignmentName; }
            set
            {
                this._mainAlignmentName = value;
                NotifyPropertyChanged("MainAlignmentName");
                NotifyPropertyChanged("ProfileID");
            }
        }

        /// <summary>
        /// Assigning an id also resolves its display name through CivilExplorer. SaveValues later
        /// stores that name, not the id.
        /// </summary>
        public ObjectId<Alignment> MainAlignment
        {
            get { return _MainAlignment; }
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged("MainAlignment");
                MainAlignmentName = CivilExplorer.GetAlignmentName(_MainAlignment);
                NotifyPropertyChanged("MainAlignmentName");
            }
        }

        public string CorridorName
        {
            get { return _CorridorName; }
            set
            {
                this._CorridorName = value;
                NotifyPropertyChanged("CorridorName");
            }
        }

        /// <summary>
        /// The corridor's display name is resolved through CivilExplorer.GetCorrridorName on each
        /// assignment.
        /// </summary>
        public ObjectId<Corridor> Corridor
        {
            get { return _Corridor; }
            set
            {
                _Corridor = value;
                NotifyPropertyChanged("Corridor");
                CorridorName = CivilExplorer.GetCorrridorName(_Corridor);
            }
        }
        public string ProfileName
        {
            get { return __ProfileName; }
            set
            {
                __ProfileName = value;
                NotifyPropertyChanged("ProfileName");
            }
        }
        /// <summary>
        /// Setting the id fills ProfileName from the drawing. SaveValues persists that name, and
        /// the constructor restores the id from it.
        /// </summary>
        public ObjectId<Profile> ProfileID
        {
            get { return _ProfileID; }
            set
            {
                _ProfileID = value;
                NotifyPropertyChanged("ProfileID");
                ProfileName = CivilExplorer.GetProfileName(ProfileID);
            }
        }


        /// <summary>
        /// Each of the three flags rebuilds the rule lists through SetRuleSet but does not rerun
        /// the tests. PerformTest reads the flags to decide which test groups run.
        /// </summary>
        public bool IsLagePlan
        {
            get { return _isLagePlan; }
            set
            {
                _isLagePlan = value;
                NotifyPropertyChanged("IsLagePlan");
                SetRuleSet();
            }
        }
        public bool IsHohenPlan
        {
            get { return _isHohenPlan; }
            set
            {
                _isHohenPlan = value;
                NotifyPropertyChanged("IsHohenPlan");
                SetRuleSet();
            }
        }
        public bool IsQuerschnitt
        {
            get { return _isQuerschnitt; }
            set
            {
                _isQuerschnitt = value;
                NotifyPropertyChanged("IsQuerschnitt");
                SetRuleSet();
            }

        }

        /// <summary>
        /// The value is cast to int and used as an index into AllGuidelines, so 0 selects the first
        /// guideline and 1.7 selects the second (index 1).
        /// </summary>
        public double InclinedSlope
        {
            get { return _inclinedSlope; }
            set
            {
                this._inclinedSlope = value;
                NotifyPropertyChanged("InclinedSlope");
                SelectedGuideline = AllGuidelines.ToList()[(int)value];
            }
        }

        /// <summary>
        /// The order matters. The CSV path is resolved first, then the saved drawing objects are
        /// restored, and only then does InitializeSettings load the rules and run the tests.
        /// </summary>
        public Settings(PaletteSet guideLineCheckPaletteSet)
        {
            docMan = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            // Stores the path of the CSV bundled under Resources, so the fallback below always has
            // a value to use.
            SetInitailDirectory();
            // The user's stored ResourceDirectory is used only while that file still exists.
            // Otherwise the bundled CSV is loaded.
            if (!File.Exists(Settings1.Default.ResourceDirectory))
            {
                ResourcePath = Settings1.Default.InitailDirectory;
            }
            else
            {
                ResourcePath = Settings1.Default.ResourceDirectory;
            }

            GuideLineCheckPaletteSet = guideLineCheckPaletteSet;
            // A palette that is passed in is hidden and then forgotten, so ActivatePalletSet
            // always builds a palette bound to this instance.
            if (GuideLineCheckPaletteSet != null && !GuideLineCheckPaletteSet.IsDisposed)
            {
                GuideLineCheckPaletteSet.Visible = false;
            }
            GuideLineCheckPaletteSet = null;

            // Objects are restored by their saved names. This must come before InitializeSettings,
            // because PerformTest returns early when all three ids are null.
            MainAlignment = CivilExplorer.GetAlignment(Settings1.Default.AlignmentName);
            ProfileID = CivilExplorer.GetProfile(Settings1.Default.ProfileName);
            Corridor = CivilExplorer.GetCorridor(Settings1.Default.CorridorName);

            InitializeSettings(ResourcePath);
        }

        /// <summary>
        /// Loads the rules from the file at Path. It restores the saved guideline, category and
        /// speed, each falling back to the first available one. On success it enables all three
        /// test groups and runs the checks.
        /// </summary>
        public void InitializeSettings(string Path)
        {
            // Clears the previous state first, so a file that fails to read cannot leave the old
            // file's rules in place.
            ResetCollection();
            ResourcePath = Path;

            try
            {
                // ToList reads the file once, so RuleSetFromTable and AllGuidelines share the same
                // Ruleset objects.
                var allRuleSet = ReadRules.GetData(new FileInfo(Path)).ToList();
                RuleSetFromTable = allRuleSet;
                AllGuidelines = allRuleSet.Where(s => s.Name != "");

                if (AllGuidelines.Any(r => r.Name == Settings1.Default.SelectedGuideLine))
                {
                    // The SelectedGuideline setter already selects the first category and speed.
                    // The lines below then override them with the saved values, which can start
                    // the checks again.
                    SelectedGuideline = AllGuidelines.First(r => r.Name == Settings1.Default.SelectedGuideLine);
                }
                else
                {
                    SelectedGuideline = AllGuidelines.FirstOrDefault();
                }

                if (SelectedGuideline != null && SelectedGuideline.Categories.Any(c => (c.Name == Settings1.Default.CategoryName)))
                {
                    // The saved category is used only if the chosen guideline contains it.
                    // Otherwise the guideline's first category is used.
                    CategoryName = SelectedGuideline.Categories.FirstOrDefault(c => (c.Name == Settings1.Default.CategoryName)).Name;
                }
                else if (SelectedGuideline != null)
                    CategoryName = SelectedGuideline.Categories.FirstOrDefault().Name;

                // The saved speed is used only if it exists for the chosen category. For example,
                // a saved "70" with category B offering only "50" falls back to "50".
                if (SelectedGuideline != null && SelectedGuideline.Categories.Where(c => (c.Name == CategoryName)).Any(c => c.DesignSpeed == Settings1.Default.DesignSpeed))
                {
                    DesignSpeed = SelectedGuideline.Categories.Where(c => (c.Name == CategoryName)).First(c => c.DesignSpeed == Settings1.Default.DesignSpeed).DesignSpeed;
                }
                else if (SelectedGuideline != null)
                    DesignSpeed = SelectedGuideline.Categories.Where(c => (c.Name == CategoryName)).FirstOrDefault().DesignSpeed;



            }
            catch (System.Exception ex)
            {
                // State is cleared again and only the message is rethrown. The flags below and the
                // final PerformTest are then skipped.
                ResetCollection();
                throw new System.Exception(ex.Message);
            }

            // All three groups are switched on after every successful load. Each setter rebuilds
            // the rule lists for the current selection.
            IsLagePlan = true;
            IsHohenPlan = true;
            IsQuerschnitt = true;

            // An explicit run is needed here because the flag setters only rebuild rule lists.
            PerformTest();

        }

        /// <summary>
        /// Replaces every rule and result collection with an empty one and clears the selection.
        /// The final DesignSpeed of "" does not start a check.
        /// </summary>
        public void ResetCollection()
        {

            AchseRuleSet = new ObservableCollection<Rule>(new List<Rule>());
            NotifyPropertyChanged("AchseRuleSet");
            GradientenRuleSet = new ObservableCollection<Rule>(new List<Rule>());
            NotifyPropertyChanged("GradientenRuleSet");
            QuerschnittsRuleSet = new ObservableCollection<Rule>(new List<Rule>());
            NotifyPropertyChanged("QuerschnittsRuleSet");
            AllAlignmentResults = new ObservableCollection<Test>(new List<Test>());
            NotifyPropertyChanged("AllAlignmentResults");
            AllProfileResults = new ObservableCollection<Test>(new List<Test>());
            NotifyPropertyChanged("AllProfileResults");
            AllCrosssSectionResults = new ObservableCollection<Test>(new List<Test>());
            NotifyPropertyChanged("AllCrosssSectionResults");

            AllGuidelines = new List<Ruleset>();
            // With no guideline selected, CategoryName "" yields an empty AllDesignSpeed rather
            // than a lookup.
            SelectedGuideline = null;
            CategoryName = "";
            DesignSpeed = "";

        }

        /// <summary>
        /// Disposes the old results, then runs each enabled test group against the category that
        /// matches the current guideline, category and speed. The tests write into the new result
        /// collections. Afterwards the cursor is restored and the choices are saved.
        /// </summary>
        public void PerformTest()
        {
            // Old Test items are disposed and cleared before new collections replace them, so
            // views bound to the old instances empty out too.
            DisposeResults();
            AllAlignmentResults = new ObservableCollection<Test>();
            AllProfileResults = new ObservableCollection<Test>();
            AllCrosssSectionResults = new ObservableCollection<Test>();

            // With no alignment, profile or corridor, the result lists stay empty and SaveValues
            // is skipped, so stored choices are not overwritten.
            if (this.MainAlignment.IsNull && this.ProfileID.IsNull && this.Corridor.IsNull) return;

            SetCursor(true);

            // Each group has its own try with an empty catch. An error in one group, for example
            // from a null SelectedGuideline, does not stop the other groups.
            try
            {
                // The category is matched on name and _designSpeed together. FirstOrDefault yields
                // null when no row of the CSV matches both.
                if (IsLagePlan)
                    PerformTests.AlignmentTest(MainAlignment, RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault(), AllAlignmentResults);
            }
            catch { }

            try
            {
                // The profile test also receives the main alignment.
                if (IsHohenPlan)
                    PerformTests.ProfileTest(ProfileID, MainAlignment, RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault(), AllProfileResults);
            }
            catch { }

            try
            {
                // The cross-section test combines alignment, corridor and profile with the same
                // category lookup.
                if (IsQuerschnitt)
                    PerformTests.CrossSectionTest(MainAlignment, Corridor, ProfileID, RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault(), AllCrosssSectionResults);
            }
            catch { }

            // Reached after all three groups, even when some failed. Every run therefore stores
            // the current choices in user settings.
            SetCursor(false);
            SaveValues();

        }

        // WPF's wait cursor, in a method of its own: where WPF cannot be loaded (Mono) the checks run without it.
        private static void SetCursor(bool wait)
        {
            try { SetWpfCursor(wait); }
            catch (TypeLoadException) { }
            catch (FileNotFoundException) { }
        }

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application until reset. Passing false sets
        /// the arrow explicitly.
        /// </summary>
        private static void SetWpfCursor(bool wait) => Mouse.OverrideCursor = wait ? System.Windows.Input.Cursors.Wait : System.Windows.Input.Cursors.Arrow;

        /// <summary>
        /// Rebuilds each of the three rule lists from the rules of the category matching guideline,
        /// name and speed, filtered by test kind. A disabled flag gives an empty list. A failed
        /// lookup, such as a null category, is caught and also gives an empty list.
        /// </summary>
        public void SetRuleSet()
        {
            try
            {
                if (IsLagePlan)
                {
                    AchseRuleSet = new ObservableCollection<Rule>(RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault().Rules.Where(r => r.IsAlignmentTest()).ToList());
                    NotifyPropertyChanged("AchseRuleSet");
                }
                else
                {
                    AchseRuleSet = new ObservableCollection<Rule>();
                    NotifyPropertyChanged("AchseRuleSet");
                }
            }
            catch
            {
                AchseRuleSet = new ObservableCollection<Rule>();
                NotifyPropertyChanged("AchseRuleSet");
            }

            try
            {
                if (IsHohenPlan)
                {
                    GradientenRuleSet = new ObservableCollection<Rule>(RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault().Rules.Where(r => r.IsProfileTest()).ToList());
                    NotifyPropertyChanged("GradientenRuleSet");
                }
                else
                {
                    GradientenRuleSet = new ObservableCollection<Rule>();
                    NotifyPropertyChanged("GradientenRuleSet");
                }
            }
            catch
            {
                GradientenRuleSet = new ObservableCollection<Rule>();
                NotifyPropertyChanged("GradientenRuleSet");
            }

            try
            {
                if (IsQuerschnitt)
                {
                    QuerschnittsRuleSet = new ObservableCollection<Rule>(RuleSetFromTable.Where(rs => rs.Name == SelectedGuideline.Name).FirstOrDefault().Categories.Where(c => c.Name == CategoryName && c.DesignSpeed == _designSpeed).FirstOrDefault().Rules.Where(r => r.IsCorridorTest()).ToList());
                    NotifyPropertyChanged("QuerschnittsRuleSet");
                }
                else
                {
                    QuerschnittsRuleSet = new ObservableCollection<Rule>();
                    NotifyPropertyChanged("QuerschnittsRuleSet");
                }
            }
            catch
            {
                QuerschnittsRuleSet = new ObservableCollection<Rule>();
                NotifyPropertyChanged("QuerschnittsRuleSet");
            }
        }

        /// <summary>
        /// Writes the current choices to the user settings file. The constructor and
        /// InitializeSettings read them back at the next start. ResourceDirectory and
        /// InitailDirectory are not written here.
        /// </summary>
        public void SaveValues()
        {
            Settings1.Default.SelectedGuideLine = selectedGuideline != null ? selectedGuideline.Name : "";
            Settings1.Default.CategoryName = CategoryName;
            Settings1.Default.DesignSpeed = DesignSpeed;
            Settings1.Default.AlignmentName = MainAlignmentName;
            Settings1.Default.ProfileName = ProfileName;
            Settings1.Default.CorridorName = CorridorName;
            Settings1.Default.Save();
        }

        /// <summary>
        /// Hiding the palette, for example with its close button, detaches all handlers and
        /// disposes the palette and the results.
        /// </summary>
        private void GuideLineCheckPaletteSet_StateChanged(object sender, PaletteSetStateEventArgs e)
        {
            if (e.NewState == StateEventIndex.Hide)
            {
                RemoveEventHandlers();
            }
        }

        /// <summary>
        /// A palette is created only when none exists and at least one result list has entries. If
        /// either holds, the palette is shown and the handlers are attached. Otherwise nothing
        /// happens.
        /// </summary>
        public void ActivatePalletSet()
        {
            if (GuideLineCheckPaletteSet == null)
            {
                if (AllAlignmentResults.Count > 0 || AllProfileResults.Count > 0 || AllCrosssSectionResults.Count > 0)
                {
                    GuideLineCheckPaletteSet = new PaletteSet(Properties.Resources.GuideLineChecking);
                    GuideLineCheckPaletteSet.StateChanged += GuideLineCheckPaletteSet_StateChanged;

                    // The Objects view is built with this instance, so it binds to these
                    // properties and collections.
                    Objects objects = new Objects(this);

                    GuideLineCheckPaletteSet.AddVisual("Results", objects);

                    GuideLineCheckPaletteSet.DockEnabled = DockSides.None;
                    GuideLineCheckPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowCloseButton;
                }
            }
            if (GuideLineCheckPaletteSet != null)
            {
                GuideLineCheckPaletteSet.Visible = true;
                AddEventHandlers();
            }
        }

        /// <summary>
        /// Hides the palette. It is attached to DocumentToBeDeactivated, so it runs when the user
        /// leaves the current document.
        /// </summary>
        void docMan_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (GuideLineCheckPaletteSet != null && !GuideLineCheckPaletteSet.IsDisposed)
            {
                GuideLineCheckPaletteSet.Visible = false;
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated calls from ActivatePalletSet
        /// never subscribe twice. The objects are opened for write to attach Modified handlers,
        /// after which any edit to them reruns PerformTest.
        /// </summary>
        public void AddEventHandlers()
        {
            

            this.docMan.DocumentToBeDeactivated -= docMan_DocumentCreated;
            this.docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
            if (!this.MainAlignment.IsNull)
            {
                using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                {
                    var alignment = MainAlignment.GetObject(myTrans, OpenMode.ForWrite);
                    alignment.Modified -= Alignment_Modified;
                    alignment.Modified += Alignment_Modified;
                    myTrans.Commit();
                }
            }
            if (!this.ProfileID.IsNull)
            { 
                using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                {
                    var profile = ProfileID.GetObject(myTrans, OpenMode.ForWrite);
                    profile.Modified -= Profile_Modified;
                    profile.Modified += Profile_Modified;
                    myTrans.Commit();
                }
            }

            if (!this.Corridor.IsNull)
            {
                using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                {
                    var corridor = Corridor.GetObject(myTrans, OpenMode.ForWrite);
                    corridor.Modified -= Corridor_Modified;
                    corridor.Modified += Corridor_Modified;
                    myTrans.Commit();
                }
            }

        }

        public void RemoveEventHandlers()
        {
            
            // Without a palette there is nothing to detach. A palette whose Name is null is also
            // skipped.
            if (GuideLineCheckPaletteSet == null || GuideLineCheckPaletteSet.Name == null)
                return;
            try
            {
                GuideLineCheckPaletteSet.StateChanged -= GuideLineCheckPaletteSet_StateChanged;
                this.docMan.DocumentToBeDeactivated -= this.docMan_DocumentCreated;
                // The document lock covers the database check and all three transactions, because
                // each transaction opens its object for write.
                using (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
                if (HostApplicationServices.WorkingDatabase != null)
                {
                    if (!this.MainAlignment.IsNull)
                    {
                        using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                        {
                            var alignment = MainAlignment.GetObject(myTrans, OpenMode.ForWrite);
                            try
                            {
                                alignment.Modified -= Alignment_Modified;
                            }
                            catch { }
                            myTrans.Commit();
                        }
                    }
                    if (!this.ProfileID.IsNull)
                    {
                        using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                        {
                            var profile = this.ProfileID.GetObject(myTrans, OpenMode.ForWrite);
                            try
                            {
                                profile.Modified -= Profile_Modified;
                            }
                            catch { }
                            myTrans.Commit();
                        }
                    }
                    if (!this.Corridor.IsNull)
                    {
                        using (var myTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                        {
                            var Corridor = this.Corridor.GetObject(myTrans, OpenMode.ForWrite);
                            try
                            {
                                Corridor.Modified -= Corridor_Modified;
                            }
                            catch { }
                            myTrans.Commit();
                        }
                    }
                }
                // After disposal the reference is cleared, so a later ActivatePalletSet builds a
                // new palette; the outer catch hides any resulting error.
                GuideLineCheckPaletteSet.Dispose();
                GuideLineCheckPaletteSet = null;
                // Results are disposed only after the palette is gone, so the view no longer shows
                // items being disposed.
                DisposeResults();
            }
            catch
            {
            }

        }
        /// <summary>
        /// Disposes each Test in the three result lists and clears them in place. Null lists and
        /// null items are skipped. Clearing also notifies any views still bound to these instances.
        /// </summary>
        public void DisposeResults()
        {
            if (AllAlignmentResults != null)
            {
                foreach (var item in AllAlignmentResults)
                {
                    item?.Dispose();
                }
                AllAlignmentResults.Clear();
            }

            if (AllProfileResults != null)
            {
                foreach (var item in AllProfileResults)
                {
                    item?.Dispose();
                }
                AllProfileResults.Clear();
            }

            if (AllCrosssSectionResults != null)
            {
                foreach (var item in AllCrosssSectionResults)
                {
                    item?.Dispose();
                }
                AllCrosssSectionResults.Clear();
            }
        }

        /// <summary>
        /// Any change to a watched object reruns all enabled groups, not only the one that concerns
        /// that object.
        /// </summary>
        private void Corridor_Modified(object sender, EventArgs e)
        {
            PerformTest();
        }

        private void Alignment_Modified(object sender, EventArgs e)
        {
            PerformTest();
        }

        private void Profile_Modified(object sender, EventArgs e)
        {
            PerformTest();
        }

        /// <summary>
        /// Proposes an HTML path derived from CivilExplorer.GetFilePath("_report"). If the dialog
        /// is cancelled, ExportPath keeps that proposal.
        /// </summary>
        public void BrowseSaveReportFile()
        {

            ExportPath = Path.ChangeExtension(CivilExplorer.GetFilePath("_report"), ".html");

            SaveFileDialog dlg = new SaveFileDialog
            {
                Title = "Exportieren nach...",
                Filter = ("*.html|*.html"),
                FileName = Path.GetFileNameWithoutExtension(ExportPath),
            };


            // The initial directory is set only when it exists, so the dialog can fall back to its
            // own default.
            if (Directory.Exists(Path.GetDirectoryName(ExportPath)))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(ExportPath);
            }

            if (dlg.ShowDialog() == true)
            {
                ExportPath = dlg.FileName;
            }

        }

        /// <summary>
        /// Passes the live collections by reference together with the current names and choices.
        /// SelectedGuideline must not be null here, since ToString is called on it.
        /// </summary>
        public ReportContent GetReportContent()
        {
            return new ReportContent()
            {
                PathToSave = ExportPath,
                AllAlignmentResults = AllAlignmentResults,
                AllProfileResults = AllProfileResults,
                AllCrosssSectionResults = AllCrosssSectionResults,
                AlignmentName = MainAlignmentName,
                ProfileName = ProfileName,
                CorridorName = CorridorName,
                SelectedGuideLine = SelectedGuideline.ToString(),
                SelectedCategory = CategoryName,
                SelectedDesignSpeed = DesignSpeed,
                AchseRuleSet = AchseRuleSet,
                GradientenRuleSet = GradientenRuleSet,
                QuerschnittsRuleSet = QuerschnittsRuleSet
            };

        }
        private void SetInitailDirectory()
        {
            // Expects exactly one Resources folder in the parent of the assembly's directory,
            // holding exactly one file of this name. Single throws otherwise, and the exception
            // leaves the constructor.
            var resourceFile = new FileInfo(typeof(ReadRules).Assembly.Location).Directory.Parent.GetDirectories("Resources").Single().GetFiles("C3D-Richtlinienüberprüfung.csv").Single();
            Settings1.Default.InitailDirectory = resourceFile.FullName;
            Settings1.Default.Save();
        }

        /// <summary>
        /// Set by BrowseSaveReportFile and read by GetReportContent as the report's target file.
        /// </summary>
        public string _ExportPath;
        public string ExportPath
        {
            get { return this._ExportPath; }
            set
            {
                this._ExportPath = value;
                NotifyPropertyChanged("ExportPath");
            }
        }



        /// <summary>
        /// The CSV file currently in use. It is set by the constructor and by InitializeSettings.
        /// </summary>
        public string _ResourcePath;
        public string ResourcePath
        {
            get { return this._ResourcePath; }
            set
            {
                this._ResourcePath = value;
                NotifyPropertyChanged("ResourcePath");
            }
        }

        /// <summary>
        /// CallerMemberName would supply the caller's name, but every call here passes an explicit
        /// property name.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
