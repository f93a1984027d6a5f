using AutoCAD.Extensions.DatabaseServices;
using C3D.EmbankmentHatches;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EmbankmentHatches.Core
{
    /// <summary>
    /// The members of the view model that the hatch drawing and 009's command need (joined from 009's copy of the
    /// class): the picked curves, the model on the active document and the settings stored with a drawn hatch.
    /// </summary>
    public partial class EditHatchDialogModel
    {
        private IEnumerable<ObjectId<Curve>>? _pickedUpperCurveIds;

        private IEnumerable<ObjectId<Curve>>? _pickedLowerCurveIds;

        /// <summary>
        /// The model on the active document: AutoCAD creates the class this way to run its showColorDlg command.
        /// </summary>
        public EditHatchDialogModel() : this(Application.DocumentManager.MdiActiveDocument)
        {
        }

        /// <summary>
        /// Writes the settings to the "EmbankmentHatches" dictionary of the object; the keys are those read by the
        /// constructor that rebuilds the model from an <see cref="ExtensionDictionary"/>.
        /// </summary>
        public void SaveTo(DBObject dbObject)
        {
            using var xData = ExtensionDictionary.Get(dbObject, "EmbankmentHatches", openMode: OpenMode.ForWrite)!;
            xData.Set(nameof(HatchColor), ColorTranslator.ToOle(HatchColor.ColorValue));
            xData.SetObjectId(nameof(HatchLayer), true, (ObjectId)HatchLayer);
            xData.SetObjectId(nameof(HatchBoundary.UpperLine), true, Boundary.UpperLine.Select(id => id.TheId).ToArray());
            xData.SetObjectId(nameof(HatchBoundary.LowerLine), true, Boundary.LowerLine.Select(id => id.TheId).ToArray());
            xData.Set(nameof(HatchOn), HatchOn);
            xData.Set(nameof(LinesOn), LinesOn);
            xData.Set(nameof(Orthogonal), Orthogonal);
            xData.Set(nameof(Variable), Variable);
            xData.Set(nameof(HatchDensity), HatchDensity);
            xData.Set(nameof(LengthLong), LengthLong);
            xData.Set(nameof(LengthShort), LengthShort);
        }
    }
}
