/*
 * Runs a WPF dialog for the 3D road-sign step, bound to a shared Create3D_Data instance that the
 * dialog's buttons and commands change before closing. The caller reads the Delete3D,
 * CreateModel3D and CreateWBlock3D flags afterwards. Cancel clears all three flags. OK clears only
 * Delete3D. The delete button sets Delete3D alone. Settings.Default is saved on both OK and
 * cancel.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Windows.Data;
using AutoCAD.Extensions.UI.Dialogs;
using System.IO;
using Microsoft.Win32;
using RoadSign.Properties;
namespace RoadSign;

/// <summary>
/// Interaction logic for Create3D.xaml
/// </summary>
public partial class Create3D : AddinBaseDialog
{
	/// <summary>
	/// Host window, resolved only once the control has loaded; before Loaded it is null.
	/// </summary>
	private Window window;

	public CreateRoadSign3D CreateRoadSign3D { get; set; }

	/// <summary>
	/// Same object as DataContext, kept typed so handlers can set flags without casting.
	/// </summary>
	private Create3D_Data Create3D_Data;

	public Create3D(CreateRoadSign3D create3D, Create3D_Data data) : base(RoadSign.Instance)
	{
		CreateRoadSign3D = create3D;
		DataContext = data;
		Create3D_Data = data;
		InitializeComponent();
		Loaded += delegate
		{
			// The host window exists only after loading, so its minimum size is bound here rather
			// than in the constructor.
			window = GetWindow(this);
			// Source is the control's current MinHeight value, so the window's minimum height is
			// taken from this control as it stands at load.
			window.SetBinding(MinHeightProperty, new Binding
			{
				Source = MinHeight
			});
			window.SetBinding(MinWidthProperty, new Binding
			{
				Source = MinWidth
			});
		};
		// Shared static binding so the Stop command closes the dialog with a false result.
		CommandBindings.Add(CancelBinding);
	}

	public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
	{
		// All three flags are cleared so a cancelled dialog leaves the caller with nothing to do.
		Create3D_Data.Delete3D = false;
		Create3D_Data.CreateWBlock3D = false;
		Create3D_Data.CreateModel3D = false;
		Settings.Default.Save();
		base.OnCancel(sender, e);
	}

	public override void OnOk(object sender, ExecutedRoutedEventArgs e)
	{
		// Only Delete3D is reset; the create flags keep whatever the user chose.
		Create3D_Data.Delete3D = false;
		Settings.Default.Save();
		base.OnOk(sender, e);
	}

	public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
	{
		e.CanExecute = true;
	}

	public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, delegate (object sender, ExecutedRoutedEventArgs _)
	{
		((Create3D)sender).DialogResult = false;
	});

	public void btnchange_GetFile(object sender, RoutedEventArgs e)
	{
		// Keeps the previous path if the save dialog is dismissed.
		Create3D_Data.WBlockFile = GetFile(Create3D_Data.WBlockFile, ".dwg", "DWG files (.dwg)|*.dwg");
		// Choosing the drawing that is currently open is rejected: the path is emptied and a
		// message is shown.
		if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name.Equals(Create3D_Data.WBlockFile))
		{
			Create3D_Data.WBlockFile = string.Empty;
			MessageBox.Show(Properties.Resources.gleich);
		}
	}

	public void btnchange_Delete(object sender, RoutedEventArgs e)
	{
		// Delete is exclusive: creating anything is switched off, and the dialog closes straight
		// away.
		Create3D_Data.Delete3D = true;
		Create3D_Data.CreateWBlock3D = false;
		Create3D_Data.CreateModel3D = false;
		Close();
	}

	/// <summary>
	/// Uses a save dialog so a new file name can be typed. It opens in the folder and with the name
	/// of the current path, and returns that path unchanged unless the user confirms.
	/// </summary>
	public  string GetFile(string datei, string typ, string filter)
	{
		SaveFileDialog openFileDialog = new SaveFileDialog();
		openFileDialog.FileName = Path.GetFileName(datei);
		openFileDialog.InitialDirectory = Path.GetDirectoryName(datei);
		openFileDialog.DefaultExt = typ;
		openFileDialog.Filter = filter;
		if (openFileDialog.ShowDialog() == true)
		{
			datei = openFileDialog.FileName;
		}

		return datei;
	}
}
