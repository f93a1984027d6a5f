/*
 * Registers the add-in's AutoCAD commands and ribbon buttons. One opens a right-docked palette set
 * holding a browse dialog and a cost dialog, one shows a settings dialog, one toggles an overrule
 * that hides elements, one transfers a BIM key, and one shows help. The palette set and the browse
 * dialog are kept in fields so later commands can reuse or rebuild them and Terminate can dispose
 * them. Every command gets the shared service through ZENRETIAService.GetInstance.
 */
using System;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.UI.Dialogs;
using ZENRETIA.ForAutoCAD.UI.Properties;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZENRETIA.ForAutoCAD.UI;

/// <summary>
/// This class is an AutoCAD plugin, which starts at runtime. Here you can implement
/// commands, and define buttons, which will be shown in the ribbon bar, if you zip the dll
/// and add it in the package as application (*.zip-file with containts PackageContents.xml);
/// 
/// via <see cref="AutoCADAddin"/>, which is derived from <see cref="IExtensionApplication"/>
/// you can define methods for the startup or termination of the application through the methods
/// <see cref="AutoCADAddin.Initialize"/> and <see cref="AutoCADAddin.Terminate"/>.
/// </summary>
public class ZenretiaAddin : AutoCADAddin
{
	#region private fields

	/// <summary>
	/// Created once per type and handed to the base constructor; Terminate disposes it last, after
	/// base.Terminate.
	/// </summary>
	private static readonly LogFactory logFactory =
		AutoCAD.Extensions.NLog.ConfigureExtensions.CreateLogFactory(typeof(ZenretiaAddin));

	private Dialogs.BrowseDialog _browseDialog;
	private Autodesk.AutoCAD.Windows.PaletteSet zenretiaPaletteSet;
	/// <summary>
	/// Makes sure the DocumentActivated regen handler is attached only once, however often the
	/// toggle is used.
	/// </summary>
	private bool regenerateOnDocumentActivated;

	#endregion

	public ZenretiaAddin()
		: base(typeof(ZenretiaAddin), logFactory) { }

	#region command that shows a ribbon button

	[CommandMethod("ZENRETIA")]
	[RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/dbd-bim.ico", "",
		Text = "Fenster\nöffnen")]
	public void OpenDialogWindow()
	{
		ZENRETIAService zenretiaService = ZENRETIAService.GetInstance(Logger, out bool isInitialized);
		// When GetInstance reports isInitialized as true, or no palette exists yet, the old
		// palette is closed and a new one is built around the returned service; otherwise the
		// existing palette is shown again.
		if (isInitialized || zenretiaPaletteSet is null)
		{
			zenretiaPaletteSet?.Close();
			RefreshZenretiaPalleteSet(zenretiaService);
		}

		// The palette is never null here, because the branch above builds it whenever it was null.
		zenretiaPaletteSet.Visible = true;
		zenretiaPaletteSet.Dock = Autodesk.AutoCAD.Windows.DockSides.Right;
	}

	private void RefreshZenretiaPalleteSet(ZENRETIAService zenretiaService)
	{
		zenretiaPaletteSet = new Autodesk.AutoCAD.Windows.PaletteSet("zenretia")
		{
			MinimumSize = new System.Drawing.Size()
			{
				Width = 450,
			}
		};
		zenretiaPaletteSet.StateChanged += ZenretiaPaletteSet_StateChanged;

		// Stored in a field so that Terminate can dispose it.
		_browseDialog = new Dialogs.BrowseDialog(SelectionHandler.Instance, zenretiaService, Logger);
		zenretiaPaletteSet.AddVisual(Properties.Resources.Sample, _browseDialog);

		CostDialog costDialog = new(zenretiaService, Logger);
		zenretiaPaletteSet.AddVisual(Properties.Resources.ConstructionCosts, costDialog);

		// The cost dialog reloads its data each time its tab is activated; the tab is recognised
		// by the same resource string used as its name in AddVisual.
		zenretiaPaletteSet.PaletteActivated += async (sender, e) =>
		{
			if (e.Activated.Name == Properties.Resources.ConstructionCosts)
			{
				await costDialog.RefreshAsync();
			}
		};
	}

	private void ZenretiaPaletteSet_StateChanged(object sender, Autodesk.AutoCAD.Windows.PaletteSetStateEventArgs e)
	{
		switch (e.NewState)
		{
			case Autodesk.AutoCAD.Windows.StateEventIndex.Hide:
			case Autodesk.AutoCAD.Windows.StateEventIndex.Show:
			default:
				break;
		}
	}

	[CommandMethod("zenretiaSettings")]
	[RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_settings_32x32.png", "",
		Text = "Einstellungen")]
	public void Settings()
	{
		Application.ShowModalWindow(new SettingsDialog(this));
		// Once the modal settings dialog closes, a visible palette goes through OpenDialogWindow,
		// which rebuilds it only if the service reports isInitialized.
		if (this.zenretiaPaletteSet != null && this.zenretiaPaletteSet.Visible)
		{
			OpenDialogWindow();
		}
	}

	#region Hide/Isolate bemusterte elements

	[RibbonButton("", "",
		Text = "Bemusterte Elemente\nverbergen",
		CreateToggleButton = true, ToolTip = "Blendet alle Elemente aus, die einen BIM-Key haben"
	)]
	public void HideMustered(bool isolate)
	{
		// After the first toggle, every newly activated document is regenerated, so the overrule
		// state also shows in drawings that were not current when it changed.
		if (!this.regenerateOnDocumentActivated)
		{
			Application.DocumentManager.DocumentActivated += (sender, e) =>
			{
				e.Document?.Editor.Regen();
			};
			this.regenerateOnDocumentActivated = true;
		}

		if (isolate)
		{
			ZENRETIA.ForAutoCAD.AutoCADApi.HasBimDataOverrule overrule = AutoCADApi.HasBimDataOverrule.Instance;
			// Registers the overrule for all DBObjects and switches global overruling on; the
			// removal branch leaves the global Overruling flag as it is.
			Overrule.AddOverrule(RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.DBObject)), overrule, false);
			Overrule.Overruling = true;
		}
		else
		{
			Overrule.RemoveOverrule(RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.DBObject)), AutoCADApi.HasBimDataOverrule.Instance);
		}

		// Regenerates the current drawing so the elements are redrawn with or without the
		// overrule.
		Application.DocumentManager.CurrentDocument.Editor.Regen();
	}
	#endregion

	#endregion

	#region Match command

	[CommandMethod(nameof(MatchBimKey), CommandFlags.UsePickSet)]
	[RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_brush_32x32.png", "",
		Text = "BIM-Key\nübertragen")]
	public async void MatchBimKey()
	{
		// The isInitialized flag is ignored here, so this command never rebuilds the palette.
		ZENRETIAService service = ZENRETIAService.GetInstance(Logger, out bool _);
		
		MatchBimKey cmd = new(service);
		await cmd.ExecuteAsync();
	}
	#endregion

	#region Hilfe/Info

	[CommandMethod("zenretiaHelp")]
	[RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_help_32x32.png", "",
		Text = "Hilfe")]
	public void Help()
	{
		this.ShowHelp();
	}
	#endregion

	public override void Terminate()
	{
		// Disposes in this order: the palette, the browse dialog, the service, the base add-in and
		// finally the log factory.
		this.zenretiaPaletteSet?.Dispose();
		_browseDialog?.Dispose();
		ZENRETIAService.DisposeService();
		
		base.Terminate();
		logFactory.Dispose();
	}
}
