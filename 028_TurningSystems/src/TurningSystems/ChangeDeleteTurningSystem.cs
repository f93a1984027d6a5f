using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using TurningSystems.Extensions;
using TurningSystems.Model;
using TurningSystems.TSTypes;
using TurningSystems.UI;

namespace TurningSystems;

/// <summary>
/// Reloads a saved turning system from a picked alignment and reopens it in the dialog.
/// </summary>
public class ChangeDeleteTurningSystem
{
    TurningSystemModel _model;

    public ChangeDeleteTurningSystem()
    {
        ObjectId<Alignment> id = PickAnAlignmentOnTurningSystem();
        if (id.IsNull)
        {
            // Selection was cancelled or refused, so no dialog is shown.
            return;
        }

        // Slot 0 holds the model and slot 1 its type; both must have been saved on this alignment.
        _model = id.GetSavedValue<TurningSystemModel>(0);
        TSTypes.TurningSystem type = id.GetSavedValue<TSTypes.TurningSystem>(1);

        // The saved type replaces the registered entry under the model's name and becomes the
        // model's type before the parameters are given their owner.
        TSTypes.TurningSystem.AllTypes[_model.NameTurningSystem] = type;
        (_model.TurningSystem = type).UpdateTurningSystemForParameters();
        // Ids are restored after the type update and before the dialog reads the model.
        _model.RestoreIds();
        Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new UI.TurningSystemDialog(_model));
    }

    /// <summary>
    /// Returns the right-side alignment of a turning system, or Null on cancel. Each Yes in a
    /// message box prompts again through recursion.
    /// </summary>
    public ObjectId<Alignment> PickAnAlignmentOnTurningSystem ()
    {
        var editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
        var peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(TurningSystems.Properties.Resources.MsgSelectAlignment);
        peo.SetRejectMessage(TurningSystems.Properties.Resources.ErrorNoAlignmentSelected);
        peo.AddAllowedClass(typeof(Alignment), true);

        var per = editor.GetEntity(peo);

        if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            return ObjectId<Alignment>.Null;

        var alignmentId = (ObjectId<Alignment>)per.ObjectId;

        var alignmentName = alignmentId.GetEntityName<Alignment>();
        if (alignmentName.StartsWith("TurningSystem"))
        {
            // For a linked center alignment the WhichSide name suffix, found it
            if(alignmentName.EndsWith(nameof(TSAlignmentSide.AlignmentRightSide)))
            {
                return alignmentId;
            }
            // WhichSide name suffix is changed and look for the name in all alignments
            string LeftSideName = alignmentName.Split('_').LastOrDefault();
            // Swaps the last underscore segment for the right-side suffix. Replace changes every
            // occurrence of that segment, not only the final one.
            string rightSideName = alignmentName.Replace(LeftSideName, nameof(TSAlignmentSide.AlignmentRightSide));
            if (DWGObjects.Alignments.TryGetValue(rightSideName, out ObjectId<Alignment> rightId))
            {
                return rightId;
            }
            else // If the alignment left side is selected, but there is no right side
            {
                if (MessageBoxes.ShowCannotFindRightSideAlignment(alignmentName, rightSideName) == System.Windows.MessageBoxResult.Yes)
                {
                    // Nothing is returned here when the answer is No, so control falls through to
                    // the not-valid prompt below.
                    return PickAnAlignmentOnTurningSystem();
                }
            }
        }
        // This centreline is not linked with the turning system method. (Return Null and selection again)
        if(MessageBoxes.ShowNotValidAlignment(alignmentName) == System.Windows.MessageBoxResult.Yes)
        {
            return PickAnAlignmentOnTurningSystem();
        }
        return ObjectId<Alignment>.Null;
    }
}
