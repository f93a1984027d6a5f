/*
 * Code-behind for a tabbed wizard dialog that edits an IntersectionSettings object, which also
 * serves as the XAML DataContext. Back and Next commands move the tab control's selection and skip
 * tabs that are disabled. Focus handlers put a picture of the focused parameter into the image
 * properties of the settings. Reset buttons hand off to reset methods on the settings. On OK,
 * chosen values are copied into the Settings1 user settings and saved. Two helpers read Civil 3D
 * intersection data through a transaction that the caller opens.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil;
using AutoCAD.Extensions.UI.Utilities;
using Intersections.Model.Common;
using Intersections.Model.Settings;
using Intersections.Properties;
using Intersections.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intersections.UI
{
    public partial class IntersectionDialog
    {
        /// <summary>
        /// Assigned only in the constructor. The pages' event handlers write to this same instance.
        /// </summary>
        public IntersectionSettings _settings {  get; }
        public IntersectionDialog(IntersectionSettings settings, AutoCAD.Extensions.UI.Runtime.AutoCADAddin addin) : base(addin)
        {
            _settings = settings;
            // The DataContext is set before InitializeComponent, so the bindings created while the
            // XAML loads already resolve against the settings.
            DataContext = settings;
            InitializeComponent();
        }

        #region Private Methods
        /// <summary>
        /// Back is disabled on the first tab (index 0). The sender is cast to the dialog because
        /// the command is handled on the dialog itself.
        /// </summary>
        public override void CanBack(object sender, CanExecuteRoutedEventArgs e)
        {
            IntersectionDialog control = (IntersectionDialog)sender;
            e.CanExecute = control.tabControl.SelectedIndex > 0;
        }
        /// <summary>
        /// Next is enabled up to index 4. From index 4 the dialog can move to index 5, and at index
        /// 5 Next is disabled.
        /// </summary>
        public override void CanNext(object sender, CanExecuteRoutedEventArgs e)
        {
            IntersectionDialog control = (IntersectionDialog)sender;
            // Anzahl Tabs -1
            e.CanExecute = control.tabControl.SelectedIndex < 5;
        }
        /// <summary>
        /// Steps back one tab, then keeps stepping back while the selected tab is disabled. For
        /// example, from tab 3 with tab 2 disabled, the dialog lands on tab 1.
        /// </summary>
        public override void OnBack(object sender, ExecutedRoutedEventArgs e)
        {
            IntersectionDialog control = (IntersectionDialog)sender;
            control.tabControl.SelectedIndex -= 1;
            while (((TabItem)control.tabControl.SelectedItem).IsEnabled == false)
                control.tabControl.SelectedIndex -= 1;
        }
        /// <summary>
        /// Mirror of OnBack. For example, from tab 1 with tab 2 disabled, the dialog lands on tab
        /// 3.
        /// </summary>
        public override void OnNext(object sender, ExecutedRoutedEventArgs e)
        {
            IntersectionDialog control = (IntersectionDialog)sender;
            control.tabControl.SelectedIndex += 1;
            while (((TabItem)control.tabControl.SelectedItem).IsEnabled == false)
                control.tabControl.SelectedIndex += 1;
        }
        /// <summary>
        /// SelectionChanged bubbles up from the ComboBoxes inside the pages. The Source type check
        /// lets only the TabControl's own page changes through.
        /// </summary>
        // The output layer and terrain of the drop islands' feature lines (the settings hold plain ids).
        private void Layer_SelectionChanged(object sender, SelectionChangedEventArgs e) => _settings.layerID = comboboxlayers.SelectedItem is AutoCAD.Extensions.DatabaseServices.ObjectId<LayerTableRecord> id ? id : ObjectId.Null;

        /// <summary>
        /// Stores ObjectId.Null when the selection is cleared or the item is not a typed surface
        /// id.
        /// </summary>
        private void Surface_SelectionChanged(object sender, SelectionChangedEventArgs e) => _settings.SurfaceID = DGM_Auswahl.SelectedItem is AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Surface> id ? id : ObjectId.Null;

        /// <summary>
        /// Returns early when no tab is selected.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as TabControl).SelectedItem == null || e.Source.GetType() != typeof(TabControl)) return;
            var _ = ((sender as TabControl).SelectedItem as TabItem).Header;
        }
        /// <summary>
        /// Returns 0 in two cases: no intersection name is selected, or the stored curb alignment
        /// is not a curb-return alignment. Otherwise it takes the Angle of the first intersection
        /// region whose CurbReturnAlignmentId equals CurbAlignmentID and converts it with
        /// CivilHelper.ConvertToGon.
        /// </summary>
        private double GetAlpha(Transaction ta)
        {
            double alpha = 0;
            if (string.IsNullOrEmpty(_settings.SelectedIntersection)) return alpha;
            // CurbAlignmentID must refer to an Alignment, or the cast throws InvalidCastException.
            Alignment selectedAlignment = (Alignment)ta.GetObject(_settings.CurbAlignmentID, OpenMode.ForRead);
            if (selectedAlignment.AlignmentType != AlignmentType.CurbReturn) return alpha;

            // IntersectionID must refer to a Civil Intersection. Both objects are opened read-only
            // in the caller's transaction.
            alpha = ((Intersection)ta.GetObject(_settings.IntersectionID, OpenMode.ForRead)).IntersectionRegions.Where(
                        r => r.CurbReturnAlignmentId == _settings.CurbAlignmentID).
                        FirstOrDefault().Angle;
            alpha = CivilHelper.ConvertToGon(alpha);
            return alpha;
        }
        /// <summary>
        /// Returns true only when all three conditions hold: an intersection is selected, the given
        /// object is a curb-return alignment, and one of the intersection's regions points at it as
        /// its curb return.
        /// </summary>
        private bool IsCurbAlignment(ObjectId SelectedObjectID, Transaction ta)
        {
            if (string.IsNullOrEmpty(_settings.SelectedIntersection)) return false;
            Alignment selectedAlignment =(Alignment)ta.GetObject(SelectedObjectID, OpenMode.ForRead);
            if (selectedAlignment.AlignmentType!=AlignmentType.CurbReturn) return false;
            Intersection intersectionAlignment =(Intersection)ta.GetObject(_settings.IntersectionID, OpenMode.ForRead);

            bool IsExist = false;
            // Returns at the first region that matches.
            foreach (IntersectionRegion r in intersectionAlignment.IntersectionRegions)
            {
                if (r.CurbReturnAlignmentId == SelectedObjectID)
                    return true;
            }
            return IsExist;
        }
        #endregion
        /// <summary>
        /// The base OK handling runs first. The settings are then persisted only when the OK button
        /// shows the localized Create resource text, so any other button label skips saving.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnOk(sender, e);
            if (_settings.OkButton == Model.Properties.Resources.Create)
            {
                // Several property names differ between the two sides: StopingDistanceLeft/Right
                // go to IL/IR, DropWidth goes to DropWidthSmall, and TriangleLength goes to
                // TriangleEdgeLength. Keep the pairs aligned when adding fields.
                Model.Properties.Settings1.Default.LaneWidth   = _settings.LaneWidth;
                Model.Properties.Settings1.Default.IsAddWidening   = _settings.IsAddWidening;
                Model.Properties.Settings1.Default.IsAddSmallDrop   = _settings.IsAddSmallDrop;
                Model.Properties.Settings1.Default.IsAddBigDrop   = _settings.IsAddBigDrop;
                Model.Properties.Settings1.Default.IsAddTriangle   = _settings.IsAddTriangle;
                Model.Properties.Settings1.Default.IsDynamicLink   = _settings.IsDynamicLink;
                Model.Properties.Settings1.Default.IA = _settings.IA;
                Model.Properties.Settings1.Default.IV = _settings.IV;
                Model.Properties.Settings1.Default.IZ = _settings.IZ;
                Model.Properties.Settings1.Default.IL = _settings.StopingDistanceLeft;
                Model.Properties.Settings1.Default.IR = _settings.StopingDistanceRight;
                Model.Properties.Settings1.Default.TransitionRadius = _settings.TransitionRadius;
                Model.Properties.Settings1.Default.R1small = _settings.R1Small;
                Model.Properties.Settings1.Default.R2small = _settings.R2Small;
                Model.Properties.Settings1.Default.DropWidthSmall = _settings.DropWidth;
                Model.Properties.Settings1.Default.R1Big = _settings.R1Big;
                Model.Properties.Settings1.Default.R2Big = _settings.R2Big;
                Model.Properties.Settings1.Default.RightOffset = _settings.RightOffset;
                Model.Properties.Settings1.Default.IsRightOffset = _settings.IsRightOffset;
                Model.Properties.Settings1.Default.TriangleEdgeLength = _settings.TriangleLength;
                Model.Properties.Settings1.Default.IsWithoutEdge = _settings.IsWithoutEdge;
                // Save writes the copied values to the application settings store.
                Model.Properties.Settings1.Default.Save();
            }
        }
        #region Widening
        /// <summary>
        /// Each widening field swaps ImageSourceWidening to the diagram for that parameter.
        /// ToImageSource converts the resource into a WPF image source.
        /// </summary>
        private void IA_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_IA.ToImageSource();
        }
        private void IV_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_IV.ToImageSource();
        }
        private void IZ_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_IZ.ToImageSource();
        }
        private void StopRight_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_IR.ToImageSource();
        }
        private void StopLeft_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_IL.ToImageSource();
        }
        private void TransitionRadius_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceWidening = Properties.Resources.Widening_Radius.ToImageSource();
        }
        #endregion
        /// <summary>
        /// Selection page fields do the same with ImageSourceSelection, one resource picture per
        /// control.
        /// </summary>
        private void Intersection_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_Intersection.ToImageSource();
        }
        private void IntersectionPoint_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_IntercestionPoint.ToImageSource();
        }
        private void MainAlignment_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_MainAlignment.ToImageSource();
        }
        private void LeftOffsetLane_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_LeftOffset.ToImageSource();
        }
        private void RightOffsetLane_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_RightOffset.ToImageSource();
        }
        private void Curb_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_Curb.ToImageSource();
        }
        private void Alpha_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_IntersectionAngle.ToImageSource();
        }
        private void LaneWidth_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_LaneWidth.ToImageSource();
        }
        private void Secondary_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_SecondaryAlignment.ToImageSource();
        }
        private void Widening_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_Widening.ToImageSource();
        }
        private void Small_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_SmallDrop.ToImageSource();
        }
        private void Big_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_Bigdrop.ToImageSource();
        }
        private void Triangle_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSelection = Properties.Resources.Selection_Triangle.ToImageSource();
        }
        #region SmallDrop
        /// <summary>
        /// Small drop island fields use ImageSourceSmallDrop.
        /// </summary>
        private void SmallLinksabbieger_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSmallDrop = Properties.Resources.SmallDrop_Linksabbieger.ToImageSource();
        }
        private void SmallLinkseinbieger_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSmallDrop = Properties.Resources.SmallDrop_Linkseinbieger.ToImageSource();
        }
        private void SmallDropWidth_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceSmallDrop = Properties.Resources.SmallDrop_Width.ToImageSource();
        }
        #endregion
        #region BigDrop
        /// <summary>
        /// Big drop island fields use ImageSourceBigDrop.
        /// </summary>
        private void BigDropLinksabbieger_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceBigDrop = Properties.Resources.BigDrop_Linksabbieger.ToImageSource();
        }
        private void BigDropLinkseinbieger_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceBigDrop = Properties.Resources.BigDrop_Linkseinbieger.ToImageSource();
        }
        private void BigDropRightOffset_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceBigDrop = Properties.Resources.BigDrop_Offset.ToImageSource();
        }
        #endregion
        /// <summary>
        /// The triangle page's length field uses ImageSourceTriangle.
        /// </summary>
        private void TriangleLength_GotFocus(object sender, RoutedEventArgs e)
        {
            _settings.ImageSourceTriangle = Properties.Resources.Triangle_Length.ToImageSource();
        }
        /// <summary>
        /// Resets all four parameter groups by calling the same methods as the per-page reset
        /// buttons below.
        /// </summary>
        private void ResetAll_Click(object sender, RoutedEventArgs e)
        {
            _settings.ResetWideningValues();
            _settings.ResetSmallDropValues();
            _settings.ResetBigDropValues();
            _settings.RestTriangleValues();
        }
        /// <summary>
        /// Resets only the widening values. The reset logic itself lives in IntersectionSettings.
        /// </summary>
        private void RestWidening_Click(object sender, RoutedEventArgs e)
        {
            _settings.ResetWideningValues();
        }

        /// <summary>
        /// Resets only the small drop island values.
        /// </summary>
        private void RestSmallDrop_Click(object sender, RoutedEventArgs e)
        {
            _settings.ResetSmallDropValues();
        }

        /// <summary>
        /// Resets only the big drop island values.
        /// </summary>
        private void RestBigDrop_Click(object sender, RoutedEventArgs e)
        {
            _settings.ResetBigDropValues();
        }

        /// <summary>
        /// Resets only the triangle values, through the settings method named RestTriangleValues.
        /// </summary>
        private void RestTriangle_Click(object sender, RoutedEventArgs e)
        {
            _settings.RestTriangleValues();
        }
    }
}
