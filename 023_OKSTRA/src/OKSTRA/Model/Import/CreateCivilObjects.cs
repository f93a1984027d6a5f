/*
 * Runs the whole import into the working drawing inside one AutoCAD transaction, and it starts as
 * soon as the object is constructed. Each kind of imported data is created in turn by its own
 * Execute call. Each call is wrapped so that a wait cursor shows and any exception is logged with
 * the step name instead of stopping the run, so later steps still go ahead after a failed one.
 * Alignments created in one step feed the corridor and SE calls of that same step. After all steps
 * the model saves its mapping database and settings, and the transaction is committed last.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Mapper;
using System;
using System.Windows.Input;

namespace OKSTRA.Model.Import
{
    public class CreateCivilObjects
    {
        /// <summary>Creates the drawing objects of the import model (as the import command hands it on).</summary>
        public CreateCivilObjects(ImportModel model)
        {
            CreateCivilObject(model);
        }

        /// <summary>
        /// Restores the arrow cursor in finally, so a failing step never leaves the wait cursor
        /// behind.
        /// </summary>
        void ExecuteSafely(Action action, string operationName)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                action();
            }
            catch (System.Exception ex)
            {
                Event.Log(Event.Type.Error, "OKSTRA IMPORT", $"Error during Import {operationName}: {ex.Message}\n");
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        public void CreateCivilObject(ImportModel model)
        {

            Database db = HostApplicationServices.WorkingDatabase;
            using (var transaction = db.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)transaction.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var modelSpace = (BlockTableRecord)transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                //ImportPoints
                ExecuteSafely(() => ImportPoints.Execute(transaction, model), "Points");
                //ImportLines
                ExecuteSafely(() => ImportLines.Execute(transaction, model, modelSpace), "Lines");
                // Import hatches
                ExecuteSafely(() => ImportHatches.Execute(transaction, model, modelSpace), "Hatches");
                // Import DGM
                ExecuteSafely(() => ImportDGM.Execute(transaction, model, modelSpace), "DGM");
                // Import Texte
                ExecuteSafely(() => ImportTexts.Execute(transaction, model, modelSpace), "Texts");
                // Import Alignment & Corridor & SE
                ExecuteSafely(() =>
                {
                    // The three calls share one wrapper because corridor and SE need the returned
                    // alignments, so a failure in alignment creation skips both.
                    var alignments = ImportAlignment.Execute(transaction, model, modelSpace);
                    ImportCorridor.Execute(transaction, model, alignments);
                    ImportSE.Execute(transaction, model, alignments);
                }, "Alignment & Corridor");
                // Embankment

                ExecuteSafely(() => ImportEmbankment.Execute(transaction, model, modelSpace), "Embankment");
                // These saves run outside ExecuteSafely, so an exception here leaves the
                // transaction uncommitted, and its disposal then discards every object created
                // above.
                model.SaveDataBase();
                model.SaveSettings();
                transaction.Commit();
            }
        }


    }
}
