/*
 * Copies BIM keys from one source object onto destination objects the user picks in the editor.
 * The constructor captures the current editor and takes a single preselected object as the source.
 * ExecuteAsync prompts for a source when that object is missing or has no BIM key. It then loops
 * over destination picks and asks before overwriting keys an element already has.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.AutoCADApi.Properties;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public partial class MatchBimKey
{
    private readonly Editor _currentEditor;
    private readonly ZENRETIAService _zenretiaService;

    public MatchBimKey(ZENRETIAService zenretiaService)
    {
        _currentEditor = Application.DocumentManager.CurrentDocument.Editor;
        _zenretiaService = zenretiaService;

        _sourceObject = GetImpliedSelection();
    }

    public async Task ExecuteAsync()
    {
        if (_sourceObject.IsNull || !XDataHelper.HasBIMKey(_sourceObject, out var bimKeys))
        {
            _sourceObject = PromptSourceObject(out bimKeys);
            if (_sourceObject.IsNull) return;
        }

        await PromptAndUpdateDestinationObjects(bimKeys);
    }

    async Task PromptAndUpdateDestinationObjects(BIMKeyDictionary bimKeys)
    {
        var peo = new PromptEntityOptions($"\n{Resources.SelectDestinationObjects}");
        // Destinations are restricted to the source's type. Passing false to AddAllowedClass also
        // admits derived classes.
        var type = _sourceObject.GetUnderlyingType();
        peo.SetRejectMessage(string.Format(Resources.SelectEntityOfType, type.Name));
        peo.AddAllowedClass(type, false);
        
        // Read once, then reused for every BIMElement created in the loop.
        var dinspecMappings = DinspecMappingFile.Read();

        while (true)
        {
            var peres = _currentEditor.GetEntity(peo);
            // Any status other than OK, such as a cancel, ends the loop.
            if (peres.Status != PromptStatus.OK) break;

            var bimElement = await BIMElement.CreateAsync(peres.ObjectId, _zenretiaService, dinspecMappings: dinspecMappings);
            // Answering anything but Yes skips this element and returns to picking.
            if (bimElement.HasBimKey && !PromptOverwriteBimKey()) continue;

            //Overwrite previous BIMKeys
            await bimElement.UpdateBimKeysAsync(bimKeys);
        }
    }

    ObjectId PromptSourceObject(out BIMKeyDictionary? bimKeys)
    {
        var peo = new PromptEntityOptions($"\n{Resources.SelectSourceObject}");

        var per = _currentEditor.GetEntity(peo);

        if (per.Status == PromptStatus.OK)
        {
            var selectedObjectId = per.ObjectId;

            if (XDataHelper.HasBIMKey(selectedObjectId, out bimKeys))
                return selectedObjectId;

            // Picking an object without a BIM key prompts again, recursively, until a keyed object
            // is chosen or the prompt is cancelled.
            return PromptSourceObject(out bimKeys);
        }

        bimKeys = null;
        return ObjectId.Null;
    }

    bool PromptOverwriteBimKey()
    {
        var pko = _currentEditor.GetKeywords(
            Resources.PromptOverwriteMessage,
            [
                Resources.Yes,
                Resources.No
            ]);

        var s = pko.Status;
        // Either status is accepted, but only the Yes keyword confirms. Any other answer or a
        // cancel means no overwrite.
        return s is PromptStatus.Keyword or PromptStatus.OK && pko.StringResult == Resources.Yes;
    }

    ObjectId GetImpliedSelection()
    {
        var selResult = _currentEditor.SelectImplied();
        // Only a preselection of exactly one object becomes the source. None or several give
        // ObjectId.Null.
        return selResult.Status == PromptStatus.OK && selResult.Value.Count == 1
            ? selResult.Value.GetObjectIds().Single()
            : ObjectId.Null;
    }
}
