/*
 * When a block reference named with "EmbankmentHatch" is erased, the overrule also erases that
 * reference's block definition, so no unused hatch block stays in the block table.
 */
namespace C3D.EmbankmentHatches;

using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.DatabaseServices;

public class EraseOverrule : ObjectOverrule
{
    public static EraseOverrule Instance { get; } = new EraseOverrule();
    public static RXClass Class { get; } = RXObject.GetClass(typeof(BlockReference));

    public override void Erase(DBObject dbObject, Boolean erasing)
    {
        base.Erase(dbObject, erasing);
        try
        {
            var deleted = dbObject as BlockReference;
            if (deleted != null && deleted.Name.Contains("EmbankmentHatch"))
            {
                TransactionHelper.Wrap(dbObject.Database, ta =>
                {
                    var blockTable = (BlockTable)ta.GetObject(dbObject.Database.BlockTableId, OpenMode.ForWrite);
                    // The Has check skips the erase if the definition is already gone. The
                    // surrounding catch swallows any failure so the reference's own erase still
                    // completes.
                    if (blockTable.Has(deleted.Name))
                    {
                        var id = blockTable[deleted.Name];
                        var block = (BlockTableRecord)ta.GetObject(id, OpenMode.ForWrite);
                        block.Erase();
                    }
                });
            }
        }
        catch { }
    }
}
