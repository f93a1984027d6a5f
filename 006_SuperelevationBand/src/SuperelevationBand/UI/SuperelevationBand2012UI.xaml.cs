/*
 * Code-behind for the superelevation dialog: it keeps the given model, builds the XAML controls
 * and makes the model their DataContext so bindings read and write it.
 */
using System.Windows;

using AutoCAD.Extensions.UI.Dialogs;

using SuperelevationBand.Helpers;
using SuperelevationBand.Model;
using SuperelevationBand.Properties;
using Autodesk.AutoCAD.ApplicationServices;

namespace SuperelevationBand.UI
{
    /// <summary>
    /// <para>Interaction logic for SuperelevationBand2012UI.xaml</para> 
    /// </summary>
    public partial class SuperelevationBand2012UI : AddinBaseDialog
    {
        #region members

        SBModel _model;
       
        #endregion // members

        public SuperelevationBand2012UI(SBModel model) : base(SuperelevationBand.Instance)
        {
            _model = model;
            InitializeComponent();
            
            // This is set after InitializeComponent, once the bound controls exist.
            DataContext = model;
        }
        
    }
}
