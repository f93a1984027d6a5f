/*
 * Holds a Civil 3D structure's name and description together with a Drawing flag that announces
 * its changes through PropertyChanged. It also offers static helpers that read the working
 * database: listing the structures of a named pipe network sorted by name, finding a network by
 * name, and prompting the user to pick a part or pressure part to get its network name. Each
 * database read runs inside its own transaction, which is committed before the result is returned.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using System.ComponentModel;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// This class contains the data of a single structure.
    /// </summary>
    public class StructureData : INotifyPropertyChanged
    {
        public string StructureDataName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Backing field of Drawing; it is set through the property so that the change is
        /// announced.
        /// </summary>
        private bool drawing;


        /// <summary>
        /// If Structure is drawing property is true, else false.
        /// </summary>
        public bool Drawing
        {
            get => drawing;
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                drawing = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Drawing)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns an key alphabetically  ordered IEnumerable with all Structures of the specified pipe network
        /// </summary>
        public static IEnumerable<StructureData> GetStructurelist(string sNetWorkName)
        {
            var sNetwork = new List<StructureData>();

            // An empty name returns the empty list without opening a transaction.
            if (sNetWorkName.Length <= 0)
                return sNetwork;

            using (var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())//starten der transaktion
            {

                foreach (ObjectId id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
                {
                    // Ids that do not resolve to a Network are skipped.
                    if (!(trans.GetObject(id, OpenMode.ForRead) is Network CurrentNetwork))
                        continue;
                    // string.Equals here is an ordinal, case-sensitive match, and the break below
                    // means only the first network with that name is read.
                    if (CurrentNetwork.Name.Equals(sNetWorkName))
                    {
                        foreach (ObjectId IdStruct in CurrentNetwork.GetStructureIds())
                        {
                            if (!(trans.GetObject(IdStruct, OpenMode.ForRead) is Structure Struct))//Zeiger auf Struktur
                                continue;
                            // Every structure starts with Drawing set to true.
                            sNetwork.Add(new StructureData
                            {
                                StructureDataName = Struct.Name,
                                Drawing = true,
                                Description = Struct.Description
                            });
                        }
                        break; //break loop when network is found
                    }
                }

                trans.Commit();
            }

            // OrderBy is deferred, so the list is sorted by name each time the result is
            // enumerated.
            return sNetwork.OrderBy(sd => sd.StructureDataName);
        }


        /// <summary>
        /// Returns the Network for the provided network name
        /// </summary>
        public static Network GetStructure(string sNetWorkName)
        {
            using var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            Network n = null;

            foreach (var id in CivilApplication.ActiveDocument.GetPipeNetworkIds())
            {
                if (!(trans.GetObject(id, OpenMode.ForRead) is Network structureNetwork))
                    continue;
                // Remembers the first network seen, which is returned when no name matches; null
                // comes back only when the document has no networks.
                n ??= structureNetwork;

                if (structureNetwork.Name.Equals(sNetWorkName))
                {
                    trans.Commit();
                    return structureNetwork;
                }
            }

            trans.Commit();

            return n;
        }

        public static string PickStructure(string sPrompt)
        {

            var po = new PromptEntityOptions(sPrompt);

            po.SetRejectMessage("\nSie haben kein PartObject ausgewählt.");
            // Exact matching is off, so any type derived from Part is accepted; picking another
            // entity shows the reject message and the prompt repeats.
            po.AddAllowedClass(typeof(Part), false);
            var pickResult = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor.GetEntity(po);

            // A cancelled or failed prompt yields an empty string, which the dialog handlers treat
            // as no pick.
            if (pickResult.Status != PromptStatus.OK) return string.Empty;
            

            using var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            // ObjectId.GetObject opens through the top transaction, so the transaction must be
            // started before this line.
            var result = ((Part)pickResult.ObjectId.GetObject(OpenMode.ForRead)).NetworkName;
            trans.Commit();
            return result;

        }

        public static string PickPressureLine(string sPrompt)
        {

            var po = new PromptEntityOptions(sPrompt);
            po.SetRejectMessage("\nSie haben kein PartObject ausgewählt.");
            // Same flow as PickStructure, limited to PressurePart and types derived from it.
            po.AddAllowedClass(typeof(PressurePart), false);
            var pickResult = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Editor.GetEntity(po);

            if (pickResult.Status != PromptStatus.OK) return string.Empty;

            using var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            var result = ((PressurePart)pickResult.ObjectId.GetObject(OpenMode.ForRead)).NetworkName;
            trans.Commit();
            return result;

        }

    }
}
