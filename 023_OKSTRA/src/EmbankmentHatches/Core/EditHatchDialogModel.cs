/*
 * View model for a hatch-editing dialog. It holds hatch options, the target layer and colour, and
 * a HatchBoundary built from picked curves or four picked corner points. Construction first
 * ensures the dam and cut layers exist, then loads persisted settings. The second constructor then
 * overwrites those values from an extension dictionary. The pick methods prompt in the AutoCAD
 * editor and rebuild Boundary once both an upper and a lower curve selection exist. SaveSettings
 * writes the values back to the user settings, and Dispose releases the boundary.
 */
using AutoCAD.Extensions.DatabaseServices;
using C3D.EmbankmentHatches;
using AutoCAD.Extensions.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using CommunityToolkit.Mvvm.ComponentModel;
using EmbankmentHatches.Core.Properties;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Windows;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using System.Drawing;
using Color = Autodesk.AutoCAD.Colors.Color;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EmbankmentHatches.Core
{
    public partial class EditHatchDialogModel : ObservableValidator, IDisposable
    {
        /// <summary>
        /// Drawing used for editor prompts and for looking up and creating layers.
        /// </summary>
        private readonly Document _doc;

        private bool _hatchOn;
        private ObjectId<LayerTableRecord> _hatchLayer;
        private Color _hatchColor;
        private int _numberUpper;
        private int _numberLower;
        private bool _isCut;

        public HatchBoundary Boundary { get; set; }

        /// <summary>
        /// Density must be strictly positive: the lower bound is the smallest positive double, so 0
        /// fails validation.
        /// </summary>
        [Range(double.Epsilon, double.PositiveInfinity)]
        public double HatchDensity { get; set; }

        /// <summary>
        /// Accepted range is 0 to 100 inclusive.
        /// </summary>
        [Range(0, 100)]
        public double LengthLong { get; set; }

        [Range(0, 100)]
        public double LengthShort { get; set; }

        public bool Orthogonal { get; set; }

        public bool Variable { get; set; }

        public bool LinesOn { get; set; }

        public bool HatchOn
        {
            get => _hatchOn;
            set => SetProperty(ref _hatchOn, value);
        }

        public ObjectId<LayerTableRecord> HatchLayer
        {
            get => _hatchLayer;
            set 
            {
                // SetProperty returns true only when the value actually changes, so reselecting
                // the same layer keeps a custom colour. A new non-null layer copies the layer's
                // colour and clears IsColorChanged.
                if (SetProperty(ref _hatchLayer, value) && !value.IsNull)
                {
                    HatchColor = value.Object.Color;
                    IsColorChanged = false;
                }
            }
        }

        public ObjectId<LayerTableRecord> DamLayer { get; set; }

        public ObjectId<LayerTableRecord> EinschnittLayer { get; set; }

        public Color HatchColor 
        { 
            get => _hatchColor;
            set => SetProperty(ref _hatchColor, value);
        }

        /// <summary>
        /// Indicates whether the hatch has been set to a color different than ByLayer.
        /// </summary>
        public bool IsColorChanged { get; set; }

        public int NumberUpper
        {
            get => _numberUpper;
            set => SetProperty(ref _numberUpper, value);
        }

        public int NumberLower
        {
            get => _numberLower;
            set => SetProperty(ref _numberLower, value);
        }

        public bool IsCut
        {
            get => _isCut;
            set
            {
                SetProperty(ref _isCut, value);
                // Every assignment, even with an unchanged value, switches HatchLayer to the cut
                // layer when true and to the dam layer when false. Both layers must already be set
                // by CreateLayers.
                HatchLayer = value ? EinschnittLayer : DamLayer;
            }
        }

        public EditHatchDialogModel(Document doc)
        {
            _doc = doc;
            // In a transaction of its own when none runs (AutoCAD creates the model so for showColorDlg):
            // new layers are opened for write to colour them.
            doc?.Database.Wrap(ta => CreateLayers(ta));
            // Must follow CreateLayers, because IsCut and the HatchLayer fallback read DamLayer
            // and EinschnittLayer.
            LoadSettings();
        }

        /// <summary>
        /// The chained constructor runs first and loads settings, and the dictionary values then
        /// override them. IsCut is not read here, so it keeps its settings value.
        /// </summary>
        public EditHatchDialogModel(ExtensionDictionary xData, Document doc)
            : this(doc)
        {
            HatchLayer = (ObjectId<LayerTableRecord>)xData.Get<ObjectId>(nameof(HatchLayer));
            // The colour is stored as an OLE colour integer. It is converted to a System.Drawing
            // colour and then to an AutoCAD true colour. It is assigned after HatchLayer so it
            // overrides the layer colour copied by that setter.
            HatchColor = Color.FromColor(ColorTranslator.FromOle(xData.Get<int>(nameof(HatchColor))));
            // Stored ids are untyped and are cast to curve ids lazily as the boundary enumerates
            // them.
            var upperCurv = xData.GetMany<ObjectId>(nameof(HatchBoundary.UpperLine)).Select(id => (ObjectId<Curve>)id);
            var lowerCurv = xData.GetMany<ObjectId>(nameof(HatchBoundary.LowerLine)).Select(id => (ObjectId<Curve>)id);
            Boundary = HatchBoundary.FromUpperAndLowerCurve(upperCurv, lowerCurv);
            Variable = xData.Get<bool>(nameof(Variable));
            Orthogonal = xData.Get<bool>(nameof(Orthogonal));
            LinesOn = xData.Get<bool>(nameof(LinesOn));
            HatchOn = xData.Get<bool>(nameof(HatchOn));
            LengthLong = xData.Get<double>(nameof(LengthLong));
            LengthShort = xData.Get<double>(nameof(LengthShort));
            HatchDensity = xData.Get<double>(nameof(HatchDensity));
        }

        private void LoadSettings()
        {
            // Initialize values from saved settings

            IsCut = Settings.Default.IsCut;
            HatchDensity = Settings.Default.HatchDensity;
            LengthLong = Settings.Default.LengthLong;
            LengthShort = Settings.Default.LengthShort;
            Orthogonal = Settings.Default.Orthogonal;
            Variable = Settings.Default.Variable;
            LinesOn = Settings.Default.LinesOn;
            HatchOn = Settings.Default.HatchOn;
            // The layer is saved by name, and a null id means no layer with that name exists, in
            // which case the dam layer is used.
            var hatchLayer = _doc.Database.HasLayer(Settings.Default.HatchLayer);
            HatchLayer = hatchLayer.IsNull ? DamLayer : hatchLayer;
            // Replaces the layer colour that the HatchLayer setter just copied with the saved ACI
            // index.
            HatchColor = Color.FromColorIndex(ColorMethod.ByAci, (short)Settings.Default.HatchColorIndex);
        }

        public void PickUpperCurve()
        {
            // If any selected curve is a Civil alignment, the whole selection is rejected and the
            // earlier upper pick and its count stay unchanged.
            var selectedCurvesIds = _doc.Editor.GetSelectionIds<Curve>("Obere Kurve auswählen").ToList();
            if (selectedCurvesIds.Any(c => c.Object is Autodesk.Civil.DatabaseServices.Alignment))
            {
                MessageBox.Show("Alignments are currently not supported");
                return;
            }
            _pickedUpperCurveIds = selectedCurvesIds;
            NumberUpper = _pickedUpperCurveIds.Count();
            // The boundary is built only once both sides have been picked. Picking one side again
            // rebuilds it from the new selection and the other side's earlier one.
            if (_pickedLowerCurveIds is not null)
            {
                Boundary = HatchBoundary.FromUpperAndLowerCurve(_pickedUpperCurveIds, _pickedLowerCurveIds);
            }
        }

        public void PickLowerCurve()
        {
            var selectedCurvesIds = _doc.Editor.GetSelectionIds<Curve>("Untere Kurve auswählen");
            if (selectedCurvesIds.Any(c => c.Object is Autodesk.Civil.DatabaseServices.Alignment))
            {
                MessageBox.Show("Alignments are currently not supported");
                return;
            }
            _pickedLowerCurveIds = selectedCurvesIds;
            NumberLower = _pickedLowerCurveIds.Count();
            if (_pickedUpperCurveIds is not null)
            {
                Boundary = HatchBoundary.FromUpperAndLowerCurve(_pickedUpperCurveIds, _pickedLowerCurveIds);
            }
        }


        public void PickBorderPoints()
        {
            try
            {
                var borderPoints = new List<Point3d>();
                // Exactly four corners are requested. A cancelled or non-point prompt leaves
                // Boundary as it was.
                for (int i = 0; i < 4; i++)
                {
                    PromptPointResult selectedPoint = _doc.Editor.GetPoint("Eckpunkt auswählen");
                    if (selectedPoint.Status == PromptStatus.OK)
                    {
                        borderPoints.Add(selectedPoint.Value);
                    }
                    else
                    {
                        // Bestätigung mit ESC/Enter
                        return;
                    }
                }
                Boundary = HatchBoundary.FromCornerPoints(borderPoints);
            }
            catch (System.Exception e)
            {
                // Failures from the prompts or from building the boundary are shown to the user
                // instead of propagating.
                MessageBox.Show($"{Resources.StartAndEndFailure}\n{e.Message}");
            }
        }

        [CommandMethod("showColorDlg")]
        public void ShowColorDlg()
        {
            // Uses the active document's editor, not _doc, so it works for the instance AutoCAD
            // creates for the command.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            var dlg = new ColorDialog();

            // Cancelling leaves the colour and IsColorChanged untouched.
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            // This flag is set even when ByLayer or ByBlock is chosen.
            IsColorChanged = true;
            HatchColor = dlg.Color;
            if (dlg.Color.IsByAci)
            {
                // LookUpRgb packs the colour as 0xRRGGBB. For example, 0xFF8000 splits into red
                // 255, green 128 and blue 0.
                var hexValue = EntityColor.LookUpRgb((byte)dlg.Color.ColorIndex);
                long blue = hexValue & 0xFF;
                long green = (hexValue & 0xFF00) >> 8;
                long red = hexValue >> 16;
                ed.WriteMessage(red + "--" + green + "--" + blue + "\n");
            }

            else if (dlg.Color.IsByLayer)
            {
                ed.WriteMessage("By Layer\n");
                return;
            }
            else if (dlg.Color.IsByBlock)
            {
                ed.WriteMessage("By block\n");
                return;
            }
            else
            {
                ed.WriteMessage(dlg.Color.Red + "--" + dlg.Color.Green + "--" + dlg.Color.Blue + "\n");
            }
        }
            

        public void SaveSettings()
        {
            // Save current settings
            Settings.Default.IsCut = IsCut;
            // The layer name is stored instead of the ObjectId, because ids are valid only within
            // one session. LoadSettings resolves the name again. HatchLayer must be non-null here.
            Settings.Default.HatchLayer = HatchLayer.Object.Name;
            Settings.Default.HatchDensity = HatchDensity;
            Settings.Default.LengthLong = LengthLong;
            Settings.Default.LengthShort = LengthShort;
            Settings.Default.Orthogonal = Orthogonal;
            Settings.Default.Variable = Variable;
            Settings.Default.LinesOn = LinesOn;
            Settings.Default.HatchOn = HatchOn;
            // Saved as an ACI index, which LoadSettings restores with FromColorIndex.
            Settings.Default.HatchColorIndex = HatchColor.ColorIndex;
            Settings.Default.Save();
        }

        public void Dispose()
        {
            // Boundary is null until curves or corners have been picked.
            Boundary?.Dispose();
        }

        void CreateLayers(Transaction ta = null!)
        {
            if(_doc is null)
            {
                return;
            }
            var db = _doc.Database;

            // Existing layers are reused with their current colours. Only a newly created layer
            // gets the fixed RGB colour, which requires write access inside the surrounding
            // transaction.
            DamLayer = db.HasLayer(Resources.DamLayer);
            if (DamLayer.IsNull)
            {
                DamLayer = _doc.Database.CreateLayer(Resources.DamLayer);
                DamLayer.GetObject(OpenMode.ForWrite).Color = Color.FromRgb(137, 205, 137);
            }

            EinschnittLayer = db.HasLayer(Resources.EinschnittLayer);
            if (EinschnittLayer.IsNull)
            {
                EinschnittLayer = _doc.Database.CreateLayer(Resources.EinschnittLayer);
                EinschnittLayer.GetObject(OpenMode.ForWrite).Color = Color.FromRgb(205, 173, 137);
            }
        }
    }
}
