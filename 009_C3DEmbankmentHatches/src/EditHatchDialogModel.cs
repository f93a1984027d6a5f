/*
 * Holds the settings for one embankment hatch, fills them from user input in a drawing editor, and
 * stores them on a drawing object. The boundary comes from two curve picks or from four corner
 * points. SaveTo writes every setting into the "EmbankmentHatches" extension dictionary of a
 * database object, and the dictionary constructor reads the same keys back, so the two key sets
 * must stay in step. ShowColorDlg also runs as an AutoCAD command and sets HatchColor. A
 * validation attribute for non-empty collections sits alongside.
 */
namespace C3D.EmbankmentHatches
{
    using AutoCAD.Extensions.DatabaseServices;
    using AutoCAD.Extensions.EditorInput;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.Windows;
    using CommunityToolkit.Mvvm.ComponentModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using App = Autodesk.AutoCAD.ApplicationServices.Application;

    /// <summary>
    /// As an ObservableValidator, the properties written through SetProperty raise change
    /// notifications only when the new value differs from the stored one.
    /// </summary>
    public class EditHatchDialogModel : ObservableValidator
    {
        private readonly Autodesk.AutoCAD.ApplicationServices.Document _doc;

        /// <summary>
        /// Used as the step along the upper curve between hatch lines, so the range starts just
        /// above zero and excludes it.
        /// </summary>
        [Range(double.Epsilon, double.PositiveInfinity)]
        public double HatchDensity { get; set; } = 5.0;

        /// <summary>
        /// Percent of each full line that is drawn for even-numbered lines; for example, 100 on a
        /// 10-unit line draws all 10 units.
        /// </summary>
        [Range(0, 100)]
        public double LengthLong { get; set; } = 100.0;

        /// <summary>
        /// Percent drawn for odd-numbered lines; for example, 50 on a 10-unit line draws 5 units.
        /// </summary>
        [Range(0, 100)]
        public double LengthShort { get; set; } = 50.0;

        public bool LinesOn { get; set; } = true;

        private bool _hatchOn = true;

        private Color _hatchColor = Color.FromRgb(137, 205, 137);

        private int _numberUpper;

        private int _numberLower;

        /// <summary>
        /// Stays null until the upper curves are picked; a null value marks that side as not picked
        /// yet.
        /// </summary>
        private IEnumerable<ObjectId<Curve>>? _pickedUpperCurveIds;

        private IEnumerable<ObjectId<Curve>>? _pickedLowerCurveIds;

        public EditHatchDialogModel(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// The model on the active document: AutoCAD creates the class this way to run its showColorDlg command.
        /// </summary>
        public EditHatchDialogModel() : this(App.DocumentManager.MdiActiveDocument)
        {
        }

        /// <summary>
        /// Restores settings from the keys SaveTo writes. The color comes back from its OLE integer
        /// form. The picked-id fields stay null and both counts stay 0, because the boundary is
        /// rebuilt straight from the stored ids.
        /// </summary>
        public EditHatchDialogModel(ExtensionDictionary xData, Autodesk.AutoCAD.ApplicationServices.Document doc) : this(doc)
        {
            HatchColor = Color.FromColor(System.Drawing.ColorTranslator.FromOle(xData.Get<int>("HatchColor")));
            HatchLayer = (ObjectId<LayerTableRecord>)xData.Get<ObjectId>("HatchLayer");
            var upperIds = xData.GetMany<ObjectId>("UpperLine").Select(id => (ObjectId<Curve>)id);
            var lowerIds = xData.GetMany<ObjectId>("LowerLine").Select(id => (ObjectId<Curve>)id);
            Boundary = HatchBoundary.FromUpperAndLowerCurve(upperIds, lowerIds);
            Variable = xData.Get<bool>("Variable");
            Orthogonal = xData.Get<bool>("Orthogonal");
            LinesOn = xData.Get<bool>("LinesOn");
            HatchOn = xData.Get<bool>("HatchOn");
            LengthLong = xData.Get<double>("LengthLong");
            LengthShort = xData.Get<double>("LengthShort");
            HatchDensity = xData.Get<double>("HatchDensity");
        }

        public HatchBoundary Boundary { get; set; }

        public bool Orthogonal { get; set; } = false;

        public bool Variable { get; set; }

        public bool HatchOn
        {
            get => _hatchOn;
            set
            {
                SetProperty(ref _hatchOn, value);
            }
        }

        public ObjectId<LayerTableRecord> HatchLayer { get; set; }

        public Color HatchColor
        {
            get => _hatchColor;
            set
            {
                SetProperty(ref _hatchColor, value);
            }
        }

        public int NumberUpper
        {
            get => _numberUpper;
            set
            {
                SetProperty(ref _numberUpper, value);
            }
        }

        public int NumberLower
        {
            get => _numberLower;
            set
            {
                SetProperty(ref _numberLower, value);
            }
        }

        public void PickUpperCurve()
        {
            // Each pick replaces the earlier selection for this side.
            _pickedUpperCurveIds = _doc.Editor.GetSelectionIds<Curve>("Obere Kurve auswählen");
            NumberUpper = _pickedUpperCurveIds.Count();
            // The boundary is built only after both sides have been picked, so the two picks can
            // come in either order. Picking one side again rebuilds the boundary with the other
            // side's earlier selection.
            if(_pickedLowerCurveIds != null)
            {
                Boundary = HatchBoundary.FromUpperAndLowerCurve(_pickedUpperCurveIds, _pickedLowerCurveIds);
            }
        }

        public void PickLowerCurve()
        {
            _pickedLowerCurveIds = _doc.Editor.GetSelectionIds<Curve>("Untere Kurve auswählen");
            NumberLower = _pickedLowerCurveIds.Count();
            if (_pickedUpperCurveIds != null)
            {
                Boundary = HatchBoundary.FromUpperAndLowerCurve(_pickedUpperCurveIds, _pickedLowerCurveIds);
            }
        }

        public void PickBorderPoints()
        {
            var cornerPoints = new List<Point3d>();
            // Exactly four corner points are needed; cancelling any prompt returns at once and
            // leaves Boundary as it was.
            for (var i = 0; i < 4; i++)
            {
                PromptPointResult ptRes = _doc.Editor.GetPoint("Eckpunkt auswählen");
                if (ptRes.Status == PromptStatus.OK)
                {
                    cornerPoints.Add(ptRes.Value);
                }
                else
                {
                    return;
                }
            }
            Boundary = HatchBoundary.FromCornerPoints(cornerPoints);
        }

        /// <summary>
        /// Let the user pick the hatch color and print its RGB values.
        /// </summary>
        [CommandMethod("showColorDlg")]
        public void ShowColorDlg()
        {
            Editor ed = App.DocumentManager.MdiActiveDocument.Editor;

            ColorDialog colorDialog = new();
            if (colorDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // HatchColor is stored before the branches below, so ByLayer and ByBlock choices are
            // kept even though those branches return early.
            HatchColor = colorDialog.Color;

            if (!colorDialog.Color.IsByAci)
            {
                if (colorDialog.Color.IsByLayer)
                {
                    ed.WriteMessage("By Layer\n");
                    return;
                }
                if (colorDialog.Color.IsByBlock)
                {
                    ed.WriteMessage("By block\n");
                    return;
                }

                ed.WriteMessage(
                    colorDialog.Color.Red.ToString() + "--" +
                    colorDialog.Color.Green.ToString() + "--" +
                    colorDialog.Color.Blue.ToString() + "\n");
            }
            else //Index colour
            {
                // The lookup packs red, green and blue into one integer; for example, 0xFF8000
                // splits into red 255, green 128 and blue 0.
                int columnarColor = EntityColor.LookUpRgb((byte)colorDialog.Color.ColorIndex);
                long blue = columnarColor & 0xFF;
                long green = (columnarColor & 0xFF00) >> 8;
                long red = columnarColor >> 16;

                ed.WriteMessage(red.ToString() + "--" + green.ToString()
                    + "--" + blue.ToString() + "\n");
            }
        }

        public void SaveTo(DBObject dbObject)
        {
            using var xData = ExtensionDictionary.Get(dbObject, "EmbankmentHatches", openMode: OpenMode.ForWrite)!;
            // Stored as an OLE color integer, which ColorTranslator.FromOle turns back into a
            // color when the settings are restored.
            xData.Set("HatchColor", System.Drawing.ColorTranslator.ToOle(HatchColor.ColorValue));
            xData.SetObjectId("HatchLayer", true, (ObjectId)HatchLayer);
            // Curves are stored as plain ObjectIds, and the restoring constructor casts them back
            // to curve ids.
            xData.SetObjectId("UpperLine", true, Boundary.UpperLine.Select(id => id.TheId).ToArray());
            xData.SetObjectId("LowerLine", true, Boundary.LowerLine.Select(id => id.TheId).ToArray());
            xData.Set("HatchOn", HatchOn);
            xData.Set("LinesOn", LinesOn);
            xData.Set("Orthogonal", Orthogonal);
            xData.Set("Variable", Variable);
            xData.Set("HatchDensity", HatchDensity);
            xData.Set("LengthLong", LengthLong);
            xData.Set("LengthShort", LengthShort);
        }
    }

    public class AnyAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            // Null and any value that isn't a collection count as valid; an empty list fails, and
            // a list with one element passes because MoveNext returns true.
            return value is not System.Collections.IEnumerable enumerable_value || enumerable_value.GetEnumerator().MoveNext();
        }
    }
}
