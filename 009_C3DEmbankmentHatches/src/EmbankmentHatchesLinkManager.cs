/*
 * Rebuilds linked embankment hatches. For each hatch id it receives, it reads the settings stored
 * on that hatch; if they are valid, it erases the hatch and draws a new one from those settings.
 */
using AutoCAD.Extensions.DatabaseServices;
using EmbankmentHatches.Core;
using AutoCAD.Extensions.Runtime;

using acdb = Autodesk.AutoCAD.DatabaseServices;

namespace C3D.EmbankmentHatches;

public class EmbankmentHatchesLinkManager : LinkManager {

    public EmbankmentHatchesLinkManager(acapp.Document document, ILogger logger) :
        base(document, "EmbankmentHatches", logger) {
    }

    protected override void UpdateLinkedEntities(IEnumerable<acdb.ObjectId> tos) {
        foreach (acdb.ObjectId hatchId in tos) {
            // Each hatch gets its own Wrap call, so a problem with one hatch does not share a
            // scope with the others.
            this.Document.Database.Wrap(ta => {
                ExtensionDictionary dictionary = ExtensionDictionary.Get(hatchId, "EmbankmentHatches", acdb.OpenMode.ForRead);
                var model = new EditHatchDialogModel(dictionary, this.Document);

                // If the stored settings have errors, the old hatch stays in place and nothing new
                // is drawn.
                if (!model.HasErrors) {
                    ta.GetObject(hatchId, acdb.OpenMode.ForWrite).Erase(true);
                    new EmbankmentHatch(model, this).Draw();
                }
            });
        }
    }

}
