/*
 * Explodes a block reference and turns each hatch among the exploded pieces into solids through
 * HatchToSolid; all other exploded objects are ignored. The larger of each interfering pair of
 * solids then has the smaller one cut out of it, and the solids are gathered into a new block. All
 * the work runs in the constructor, so callers need an open transaction and a target block table
 * record, and they read the results from _Solids and BlockId3D afterwards.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.BlocksHelpers
{
    public class BlockToSolid
    {
        public ObjectId BlockId { get; set; }
        public ObjectIdCollection _Solids { get; set; }

        public ObjectId BlockId3D { get; set; }

        public BlockToSolid(ObjectId blockID, Transaction ta, BlockTableRecord blocktablerecord)
        {
            BlockId = blockID;
            _Solids = new ObjectIdCollection();
            Execute(ta, blocktablerecord);
        }

        private void Execute(Transaction ta, BlockTableRecord blocktablerecord)
        {
            var dBObjects = new DBObjectCollection();
            var blockrefrence = (BlockReference)ta.GetObject(BlockId, OpenMode.ForRead);
            // Explode fills dBObjects with transformed copies and leaves the reference itself
            // unchanged.
            blockrefrence.Explode(dBObjects);
            foreach (var dBObject in dBObjects)
            {
                if (dBObject is Hatch hatch)
                {
                    var helper = new HatchToSolid(hatch, ta, blocktablerecord);
                    // Only the ObjectIds are kept; the solids are reopened by id in
                    // PerfomBolleanOperationOnAllSolids.
                    var solids = helper._solids.Select(s => s.ObjectId);
                    foreach (var solid in solids) _Solids.Add(solid);
                }
            }


            PerfomBolleanOperationOnAllSolids(ta);

            // The new block is named after the source block with "-3D" appended and is given the
            // source reference's position.
            BlockId3D = BlockHelper.CreateABlockFromEntites(_Solids, $"{blockrefrence.Name}-3D", blockrefrence.Position);
        }

        /// <summary>
        /// Ids that do not open as Solid3d are skipped. The solids are visited largest area first,
        /// and a pair is cut only when the outer solid's area is strictly larger, so a solid never
        /// cuts itself and equal areas never cut each other. For areas 10, 6 and 3 that all
        /// interfere: the 6 and the 3 are cut from the 10, and the 3 is also cut from the 6.
        /// </summary>
        void PerfomBolleanOperationOnAllSolids(Transaction ta)
        {
            List<Solid3d> AllSolids = new List<Solid3d>();
            foreach (var solidID in _Solids)
            {
                var solid = ta.GetObject(solidID, OpenMode.ForWrite) as Solid3d;
                if (solid is not null)
                {
                    AllSolids.Add(solid);
                }
            }
            try
            {
                IEnumerable<Solid3d> newsolids = AllSolids.OrderBy(s => s.Area);
                newsolids = newsolids.Reverse();
                foreach (var bigsolid in newsolids)
                {
                    foreach (var smallsolids in newsolids)
                    {
                        if ((bigsolid.Area > smallsolids.Area) && bigsolid.CheckInterference(smallsolids))
                        {
                            // A clone is passed so that the smaller solid, which stays in the
                            // collection, is not itself altered by the Boolean operation.
                            Solid3d toRemove = smallsolids.Clone() as Solid3d;
                            try
                            {
                                // A failed subtraction is ignored and that pair stays uncut.
                                bigsolid.BooleanOperation(BooleanOperationType.BoolSubtract, toRemove);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
