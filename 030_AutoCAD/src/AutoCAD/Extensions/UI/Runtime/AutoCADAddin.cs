using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;

using AutoCAD.Extensions.UI.Runtime.Ribbon;

using NLog;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    /// Base of every add-in: AutoCAD creates it as IExtensionApplication. It gives the add-in a logger and
    /// a ribbon panel with a button for each [CommandMethod] that carries a ribbon button attribute.
    /// </summary>
    public abstract class AutoCADAddin : IExtensionApplication
    {
        /// <summary>
        /// The ribbon tab that holds the panels of all add-ins.
        /// </summary>
        private const string AddinTabId = "AutoCAD.Extensions.Addins";

        private readonly Type _addinType;

        protected AutoCADAddin(Type addinType) : this(addinType, LogManager.GetLogger(addinType.FullName))
        {
        }

        protected AutoCADAddin(Type addinType, LogFactory logFactory) : this(addinType, logFactory.GetLogger(addinType.FullName))
        {
        }

        protected AutoCADAddin(Type addinType, ILogger logger)
        {
            _addinType = addinType;
            Logger = logger;
        }

        public ILogger Logger { get; }

        public string AddinName => _addinType.Assembly.GetName().Name;

        /// <summary>
        /// Built by CreateRibbon; null while there is no ribbon.
        /// </summary>
        protected AddinRibbon Ribbon { get; private set; }

        /// <summary>
        /// The add-in's help file, Help\&lt;AddinName&gt;_de.pdf beside its assembly or one folder up; null when there is none.
        /// </summary>
        public Uri HelpSource
        {
            get
            {
                var directory = new FileInfo(_addinType.Assembly.Location).Directory;
                var file = new[] { directory, directory?.Parent }.Where(d => d != null)
                    .Select(d => Path.Combine(d.FullName, "Help", AddinName + "_de.pdf"))
                    .FirstOrDefault(File.Exists);
                return file == null ? null : new Uri(file);
            }
        }

        public virtual void Initialize()
        {
            Logger.Info("{0} geladen.", AddinName);
            // The ribbon parts name WPF types, so they are only touched when there is a ribbon.
            if (ComponentManager.Ribbon != null)
                CreateRibbon();
        }

        public virtual void Terminate()
        {
            Logger.Info("{0} beendet.", AddinName);
        }

        protected virtual void CreateRibbon()
        {
            Ribbon = new AddinRibbon(AddinName);
            var main = new List<RibbonItem>();
            var slideOut = new List<RibbonItem>();
            RibbonRowPanel mainRow = null, slideOutRow = null;

            foreach (var method in _addinType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public))
            {
                // Attributes are read by type: reading all of them loads every attribute's types.
                var command = (CommandMethodAttribute)method.GetCustomAttributes(typeof(CommandMethodAttribute), true).FirstOrDefault();
                var attribute = (AbstractRibbonButtonAttribute)method.GetCustomAttributes(typeof(AbstractRibbonButtonAttribute), true).FirstOrDefault();
                if (command == null || attribute == null)
                    continue;

                RibbonButton button = CreateButton(attribute, command.GlobalName);
                var items = attribute.InSlideOut ? slideOut : main;
                if (attribute.Size == RibbonItemSize.Large)
                {
                    items.Add(button);
                    if (attribute.InSlideOut) slideOutRow = null; else mainRow = null;
                    continue;
                }

                // Small buttons stack in rows of three, each row ended by a row break.
                ref RibbonRowPanel row = ref attribute.InSlideOut ? ref slideOutRow : ref mainRow;
                if (row == null || row.Items.Count >= 6)
                {
                    row = new RibbonRowPanel();
                    items.Add(row);
                }
                row.Items.Add(button);
                row.Items.Add(new RibbonRowBreak());
            }

            var source = Ribbon.AddinPanel.Source;
            main.ForEach(source.Items.Add);
            if (slideOut.Count > 0)
            {
                source.Items.Add(new RibbonPanelBreak());
                slideOut.ForEach(source.Items.Add);
            }

            var tab = ComponentManager.Ribbon?.Tabs.FirstOrDefault(t => t.Id == AddinTabId);
            if (ComponentManager.Ribbon != null && tab == null)
            {
                tab = new RibbonTab { Id = AddinTabId, Title = "Zusatzmodule" };
                ComponentManager.Ribbon.Tabs.Add(tab);
            }
            tab?.Panels.Add(Ribbon.AddinPanel);
        }

        private RibbonButton CreateButton(AbstractRibbonButtonAttribute attribute, string globalName)
        {
            RibbonButton button = attribute is RibbonButtonAttribute { CreateToggleButton: true } ? new RibbonToggleButton() : new RibbonButton();
            button.Id = AddinName + "." + globalName;
            button.Text = attribute.GetText() ?? globalName;
            button.ShowText = true;
            button.Size = attribute.Size;
            button.Orientation = attribute.Orientation;
            button.Image = attribute.GetSmallImage(Logger);
            button.LargeImage = attribute.GetLargeImage(Logger) ?? button.Image;
            button.ShowImage = button.Image != null || button.LargeImage != null;
            button.ToolTip = new RibbonToolTip { Title = button.Text, Content = attribute.GetToolTip(), Command = globalName, HelpSource = attribute.GetHelpSource(this) };
            button.CommandParameter = globalName;
            button.CommandHandler = new RibbonCommandHandler(() =>
                Application.DocumentManager.MdiActiveDocument?.SendStringToExecute("_" + globalName + " ", true, false, true));
            return button;
        }

        /// <summary>
        /// Opens the add-in's help file; without one, says so on the command line.
        /// </summary>
        public void ShowHelp()
        {
            Uri help = HelpSource;
            if (help != null)
                Process.Start(new ProcessStartInfo(help.LocalPath) { UseShellExecute = true });
            else
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + AutoCAD.Extensions.Properties.Resources.NoHelpFound + "\n");
        }

        /// <summary>
        /// Writes the add-in's name and version to the command line. (This library's resources are not read
        /// here: under Mono its WPF ThemeInfo attribute cannot be loaded.)
        /// </summary>
        public void ShowAbout()
        {
            Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"\n{AddinName} {_addinType.Assembly.GetName().Version}\n");
        }
    }
}
