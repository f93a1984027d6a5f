/*
 * Builds and runs a WPF dialog that collects the options for creating 3D road markings: the target
 * layer, whether to add to the model, whether to write a block file and where, or to delete
 * instead. Create3D_Data is built first, loading the drawing's layers and deriving a default block
 * file path from the active drawing. It then becomes the dialog's DataContext. The dialog's
 * buttons change its three flags before closing, and the caller reads those flags afterwards to
 * decide what to do.
 */
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using RoadMarkings.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WPF1;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
namespace RoadMarkings;

/// <summary>
/// Interaktionslogik für CreateRoadMarkings3D.xaml
/// </summary>
public partial class Create3D : AddinBaseDialog
{
    /// <summary>
    /// Host window, found only once the control has loaded.
    /// </summary>
    private Window window;
    private Create3D_Data Create3D_Data;
    #region public Properties
    public CreateRoadMarkings3D CreateRoadMarkings3D { get; set; }
    /// <summary>
    /// Shared by every dialog instance; the sender cast only works because each Create3D registers
    /// it on itself in its constructor.
    /// </summary>
    public static CommandBinding CancelBinding =
       new(ApplicationCommands.Stop, (sender, _) =>
       {
           ((Create3D)sender).DialogResult = false;
       });
    #endregion
    public Create3D(CreateRoadMarkings3D create3D, Create3D_Data data) : base(RoadMarkings.Instance)
    {
        CreateRoadMarkings3D = create3D;
        DataContext = data;
        Create3D_Data = data;
        InitializeComponent();
        // Window.GetWindow needs the control to be in a window, so this waits for Loaded. The
        // bindings copy the control's MinHeight and MinWidth at that moment onto the host, so it
        // cannot be resized below them.
        Loaded += (a, b) =>
        {
            window = Window.GetWindow(this);
            var bind = new Binding() { Source = MinHeight };
            window.SetBinding(MinHeightProperty, bind);
            var bind1= new Binding() { Source = MinWidth };
            window.SetBinding(MinWidthProperty, bind1);
        };
        CommandBindings.Add(CancelBinding);
    }
    public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
    {
        // All three flags are cleared so the caller does nothing after a cancel.
        Create3D_Data.Delete3D = false;
        Create3D_Data.CreateWBlock3D = false;
        Create3D_Data.CreateModel3D = false;
        Settings.Default.Save();
        base.OnCancel(sender, e);
    }
    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        // OK keeps the model and block file choices as the user set them and clears only the
        // delete request.
        Create3D_Data.Delete3D = false;
        Settings.Default.Save();
        base.OnOk(sender, e);
    }
    public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
    {
        // OK is always enabled, even when WBlockFile has been emptied.
        e.CanExecute = true;
    }
    public void btnchange_GetFile(object sender, RoutedEventArgs e)
    {
        Create3D_Data.WBlockFile = GetFile(Create3D_Data.WBlockFile, ".dwg",
                    "DWG files (.dwg)|*.dwg");
        // The path is compared case-sensitively with the active drawing's name. On a match it is
        // cleared and a warning is shown.
        if (Application.DocumentManager.MdiActiveDocument.Name.Equals(Create3D_Data.WBlockFile))
        {
            Create3D_Data.WBlockFile = string.Empty;
            MessageBox.Show(Properties.Resources.gleich);
        }
    }

    public void btnchange_Delete(object sender, RoutedEventArgs e)
    {
        // Delete mode turns off both creation options, so the caller sees only the delete request.
        Create3D_Data.Delete3D = true;
        Create3D_Data.CreateWBlock3D = false;
        Create3D_Data.CreateModel3D = false;
        Close();
    }
    public string GetFile(string datei, string typ, string filter)
    {
        // A save dialog is used so that a file that does not exist yet can be named. For
        // "C:\a\b.dwg" it opens in "C:\a" with "b.dwg" filled in.
        var openFileDialog1 = new Microsoft.Win32.SaveFileDialog()
        {

            FileName = Path.GetFileName(datei),
            InitialDirectory = Path.GetDirectoryName(datei),
            DefaultExt = typ,
            Filter = filter
        };
        var result = openFileDialog1.ShowDialog();
        if (result == true)
        {
            return openFileDialog1.FileName;
        }
        else
        {
            // On cancel the earlier path is returned unchanged.
            return datei;
        }
    }
}
public class Create3D_Data : INotifyPropertyChanged
{
    public string WBlockFile { get; set; }
    public string Layer3D { get; set; }
    public bool Delete3D { get; set; }
    public bool CreateModel3D { get; set; }
    public bool CreateWBlock3D { get; set; }
    public List<string> ListLayer { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    public Create3D_Data()
    {
        ListLayer = CreateRoadMarkings.GetAllLayers();
        // Falls back to the first layer when the saved layer is missing; an empty layer list makes
        // the index throw.
        if (ListLayer.Contains(Settings.Default.Layer3D))
        {
            Layer3D = Settings.Default.Layer3D;
        }
        else
        {
            Layer3D = ListLayer[0];
        }
        var path = Application.DocumentManager.MdiActiveDocument.Name;
        // For "D:\Plans\Street.dwg" this gives "D:\Plans\Street", and the next steps append " ",
        // Resources.Block3D and ".dwg".
        WBlockFile = Path.GetDirectoryName(path)+ Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(path);
        // A drawing name with no directory part, such as an unsaved drawing, gets a default folder
        // under C:.
        if(Path.GetDirectoryName(path).Length == 0)
        {
            WBlockFile = "C:" + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(path);
        }
        WBlockFile += (" " + Resources.Block3D + ".dwg");
        if (Application.DocumentManager.MdiActiveDocument.Name.Equals(WBlockFile))
        {
            WBlockFile = string.Empty;
            MessageBox.Show(Resources.gleich);
        }
        // Model and block file creation start switched on and delete starts off.
        CreateModel3D = true;
        CreateWBlock3D = true;
        Delete3D = false;
    }
}
