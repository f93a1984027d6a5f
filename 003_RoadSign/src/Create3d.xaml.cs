/*
 * Holds the state of the 3D dialog as bindable properties, each raising PropertyChanged only when
 * its value really changes. The constructor fills the choices from the current drawing. Each layer
 * property takes its saved setting when that layer exists in the drawing, otherwise the first
 * layer listed. It also proposes an output file next to the active drawing and sets the default
 * flags.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using RoadSign.Properties;
namespace RoadSign;

public class Create3D_Data : INotifyPropertyChanged
{
	private string _WBlockFile;
	public string WBlockFile
	{
		get{ return _WBlockFile; }
		set{
			if (value != _WBlockFile)
			{
				_WBlockFile = value;
				OnPropertyChanged();
			}
		}
	}

	public List<string> ListLayer { get; set; }

	private string _Layer3D;
	public string Layer3D
	{
		get { return _Layer3D; }
		set {
			if (value != _Layer3D)
			{
				_Layer3D = value;
				OnPropertyChanged();
			}
		}
	}

	private string _LayerBlech;
	public string LayerBlech
	{
		get { return _LayerBlech; }
		set {
			if (value != _LayerBlech)
			{
				_LayerBlech = value;
				OnPropertyChanged();
			}
		}
	}

	private string _LayerGehaeuse;
	public string LayerGehaeuse
	{
		get { return _LayerGehaeuse; }
		set {
			if (value != _LayerGehaeuse)
			{
				_LayerGehaeuse = value;
				OnPropertyChanged();
			}
		}
	}

	private bool _Delete3D;
	public bool Delete3D
	{
		get { return _Delete3D; }
		set {
			if (value != _Delete3D)
			{
				_Delete3D = value;
				OnPropertyChanged();
			}
		}
	}

	private bool _CreateModel3D;
	public bool CreateModel3D
	{
		get { return _CreateModel3D; }
		set {
			if (value != _CreateModel3D)
			{
				_CreateModel3D = value;
				OnPropertyChanged();
			}
		}
	}

	private bool _CreateWBlock3D;
	public bool CreateWBlock3D
	{
		get { return _CreateWBlock3D; }
		set {
			if (value != _CreateWBlock3D)
			{
				_CreateWBlock3D = value;
				OnPropertyChanged();
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// CallerMemberName fills in the calling property's name, so each setter can call this without
	/// arguments.
	/// </summary>
	protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	public Create3D_Data()
	{
		// Later lines index element 0, so at least one layer is expected.
		ListLayer = Autocad_Functions.GetAllLayers();
		if (ListLayer.Contains(Settings.Default.Layer3D))
		{
			Layer3D = Settings.Default.Layer3D;
		}
		else
		{
			Layer3D = ListLayer[0];
		}	
		if (ListLayer.Contains(Settings.Default.LayerBlech))
		{
			LayerBlech = Settings.Default.LayerBlech;
		}
		else
		{
			LayerBlech = ListLayer[0];
		}
		if (ListLayer.Contains(Settings.Default.LayerGehaeuse))
		{
			LayerGehaeuse = Settings.Default.LayerGehaeuse;
		}
		else
		{
			LayerGehaeuse = ListLayer[0];
		}
		string sDwgFile = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name;
		// For an active drawing "D:\Plans\Site.dwg" this gives "D:\Plans\Site", and the suffix is
		// added below.
		WBlockFile = Path.GetDirectoryName(sDwgFile) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sDwgFile);
		// A drawing name without a folder gives an empty directory; the base path then falls back
		// to the root of drive C.
		if (Path.GetDirectoryName(sDwgFile).Length <= 0)
		{
			WBlockFile = @"C:" + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(sDwgFile);
		}
		// Yields e.g. "D:\Plans\Site " + Resources.Block3D + ".dwg", so the block file sits beside
		// its source drawing.
		WBlockFile = WBlockFile + " " + Resources.Block3D + ".dwg";
		// Same guard as in the dialog: the output must never be the open drawing itself.
		if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name.Equals(WBlockFile))
		{
			WBlockFile = string.Empty;
			MessageBox.Show(Resources.gleich);
		}
		CreateModel3D = true;
		Delete3D = false;
		// Only this flag is restored from settings; model creation always starts on and delete
		// always starts off.
		CreateWBlock3D = Settings.Default.CreateWBlock3D;
	}
}
