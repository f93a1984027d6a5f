/*
 * Creates a copy of a named assembly in the active Civil document, with a width/thickness suffix
 * added to its name, and sets parameters of the copied subassembly from a ProfilData. Setting
 * OriginalAssemblyName looks up the source assembly's ID. The constructor then builds the suffix
 * and target name and calls PerformModification. That method reuses an assembly that already has
 * the target name; otherwise it copies the original and places it to the right of the drawing's
 * extents, as found by GetMaxPoint. Only the first subassembly of the first group is copied and
 * given new parameters.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public class AssemblyModifer
    {
        /// <summary>
        /// Backing field for OriginalAssemblyName; assign through the property so that
        /// OriginalAssembly is looked up.
        /// </summary>
        private string originalAssemblyName;
        public ObjectId OriginalAssembly { get; set; }
        public ObjectId ModifiedAssembly { get; set; }
        public string OriginalAssemblyName
        {
            get
            {
                return originalAssemblyName;
            }
            set
            {
                originalAssemblyName = value;
                // Resolves OriginalAssembly each time the name changes; if no assembly matches,
                // the ID held before is kept.
                GetOriginalAssemblyID();
            }
        }
        public string OriginalSubAssemblyName { get; set; }
        public string ModifiedAssemblyName { get; set; }
        public string ModifiedSubAssemblyName { get; set; }
        /// <summary>
        /// Added to both the modified assembly name and the copied subassembly name.
        /// </summary>
        public string sufix { get; set; }
        private ProfilData _data { get; set; }
        /// <summary>
        /// The name is set before PerformModification runs, so OriginalAssembly is already resolved
        /// when the copy needs it.
        /// </summary>
        public AssemblyModifer(double Width, double thickness, string originalAssemblyName, ProfilData data)
        {
            _data = data;
            this.OriginalAssemblyName = originalAssemblyName;
            // Width and thickness are scaled by 1000 and formatted in the current culture; e.g.
            // Width 0.5 and thickness 0.25 give "_500_250".
            this.sufix = "_" + (Width * 1000).ToString() + "_" + (thickness * 1000).ToString();
            // A culture with a decimal comma would give e.g. "_250,5"; the comma is replaced by a
            // dot.
            this.sufix = this.sufix.Replace(",", ".");
            this.ModifiedAssemblyName = originalAssemblyName + sufix;
            PerformModification();
        }

        

        public void PerformModification()
        {
            // Cleared first so a stale ID is not kept; IsAssemblyAvailable or CopyOriginalAssembly
            // then sets it.
            this.ModifiedAssembly = new ObjectId();
            if (!IsAssemblyAvailable())
            {
                CopyOriginalAssembly();
            }
        }



        /// <summary>
        /// Writes values from _data into the subassembly's double parameters, matching each by
        /// display name against resource strings or fixed names. Each parameter has its own try
        /// block, so a failing assignment skips only that parameter and the loop goes on.
        /// </summary>
        public void ChangeSubAssemblyParameters(Subassembly subassembly2)
        {
            foreach (ParamDouble item in subassembly2.ParamsDouble)
            {
                try
                {
                    if (item.DisplayName.Equals(Properties.Resources.Querschnitt_ParameterDM))
                    {
                        // Scaled by 1000 and held at a minimum of 50; e.g. HaltungDM 0.04 gives
                        // 40, which is raised to 50.
                        double value = this._data.HaltungDM * 1000;
                        if (value < 50)
                            value = 50;
                        item.Value = value;
                    }

                    if (item.DisplayName.Equals(Properties.Resources.Querschnitt_ParameterDicke))
                    {
                        // Same scaling, with a minimum of 10; e.g. 0.008 gives 8, which is raised
                        // to 10.
                        double value = this._data.HaltungDicke * 1000;
                        if (value < 10)
                            value = 10;
                        item.Value = value;
                    }

                    if (item.DisplayName.Equals(Properties.Resources.Bodenverbesserungsschicht))
                    {
                        // Encodes the flag as 10 when it is set and 11 when it is not.
                        double value = 10;
                        if (!_data.Bodenverbesserungsschicht)
                            value = 11;
                        item.Value = value;
                    }
                    // These layer values are copied as they are, without scaling.
                    if (item.DisplayName.Equals(Properties.Resources.Dicke_Abdeckung))
                    {
                        item.Value = _data.Dicke_Abdeckung;
                    }
                    if (item.DisplayName.Equals("Dicke Bodenverbesserungsschicht"))
                    {
                        item.Value = _data.Dicke_Bodenverbesserungsschicht;
                    }
                    if (item.DisplayName.Equals("Dicke Obere Bettungsschicht"))
                    {
                        item.Value = _data.Dicke_Obere_Bettungsschicht;
                    }

                    if (item.DisplayName.Equals("Dicke Untere Bettungsschicht"))
                    {
                        item.Value = _data.Dicke_Untere_Bettungsschicht;
                    }

                    if (item.DisplayName.Equals("Hoehe Strassenaufbau"))
                    {
                        item.Value = _data.Hoehe_Stassenaufbau;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds the largest X and Y of the bounding boxes of model-space entities, leaving out
        /// types whose names contain Attribute, MText or DBText. An entity whose Bounds has no
        /// value throws and is skipped by the catch. If no entity qualifies, both outputs stay at
        /// -1e10. Returns true in every case.
        /// </summary>
        public bool GetMaxPoint(ref double xmax, ref double ymax)
        {
            xmax = -1e+10;

            ymax = -1e+10;
            Point3d recentmax;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (DocumentLock l1 = Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)db.TransactionManager.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                BlockTableRecord modelSpace = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId entId in modelSpace)
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(entId, OpenMode.ForRead);

                        Extents3d ex = ent.Bounds.Value;
                        // Filtering is by substring of the type name, so any type whose name
                        // contains one of these strings is excluded.
                        if (ent.GetType().Name.Contains("Attribute"))
                            continue;
                        if (ent.GetType().Name.Contains("MText"))
                            continue;
                        if (ent.GetType().Name.Contains("DBText"))
                            continue;

                        recentmax = ex.MaxPoint;

                        xmax = Math.Max(xmax, recentmax.X);
                        ymax = Math.Max(ymax, recentmax.Y);
                    }
                    catch
                    {
                    }
                }
            }



            return true;
        }

        /// <summary>
        /// Takes the first assembly whose name equals OriginalAssemblyName and stops searching.
        /// </summary>
        private void GetOriginalAssemblyID()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oc in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly ass = ta.GetObject(oc, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (ass.Name.Equals(OriginalAssemblyName))
                    {
                        this.OriginalAssembly = oc;
                        break;
                    }
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// OriginalAssembly must refer to an existing assembly, because it is opened and cast
        /// without a check.
        /// </summary>
        private void CopyOriginalAssembly()
        {
            double xmax = -1e32;
            double ymax = -1e32;
            GetMaxPoint(ref xmax, ref ymax);
            // Places the new assembly 20 drawing units right of the rightmost extent; e.g. extents
            // ending at x 350 place it at 370, at the highest Y found.
            xmax += 20;
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                Autodesk.Civil.DatabaseServices.Assembly OriginalAssemblyToCopy = (Autodesk.Civil.DatabaseServices.Assembly)ta.GetObject(OriginalAssembly, OpenMode.ForRead);



                // The new assembly takes the original's type, style and code set style.
                this.ModifiedAssembly = CivilApplication.ActiveDocument.AssemblyCollection.Add(this.ModifiedAssemblyName, OriginalAssemblyToCopy.Type, new Point3d(xmax, ymax, 0), OriginalAssemblyToCopy.StyleId, OriginalAssemblyToCopy.CodeSetStyleId);
                Autodesk.Civil.DatabaseServices.Assembly modifiedAssembly = (Autodesk.Civil.DatabaseServices.Assembly)ta.GetObject(this.ModifiedAssembly, OpenMode.ForWrite);

                modifiedAssembly.Description = OriginalAssemblyToCopy.Description;

                foreach (Autodesk.Civil.DatabaseServices.AssemblyGroup ag in OriginalAssemblyToCopy.Groups)
                {
                    foreach (ObjectId subAssemblyId in ag.GetSubassemblyIds())
                    {
                        Autodesk.Civil.DatabaseServices.Subassembly subassemblyToCopy = ta.GetObject(subAssemblyId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Subassembly;
                        this.OriginalSubAssemblyName = subassemblyToCopy.Name;
                        // CopySubassembly returns a new group that holds the copy; the group gets
                        // the source group's name.
                        Autodesk.Civil.DatabaseServices.AssemblyGroup agNew = modifiedAssembly.CopySubassembly(subassemblyToCopy.ObjectId);
                        agNew.Name = ag.Name;

                        // The copy is taken as the first subassembly of the new group and renamed
                        // with the suffix.
                        Autodesk.Civil.DatabaseServices.Subassembly subassembly2 = agNew.GetSubassemblyIds()[0].GetObject(OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Subassembly;
                        subassembly2.Name = subassemblyToCopy.Name + this.sufix;
                        this.ModifiedSubAssemblyName = subassembly2.Name;
                        ChangeSubAssemblyParameters(subassembly2);
                        // Together with the outer break, this limits copying to the first
                        // subassembly of the first group; later groups and subassemblies are not
                        // copied.
                        break;
                    }
                    break;
                }
                ta.Commit();
            }

        }
        /// <summary>
        /// check if modified assemby is already defined and available in drawing
        /// </summary>
        /// <returns>true if modified assemby is already defined else fasle</returns>
        private bool IsAssemblyAvailable()
        {
            bool IsAvailable = false;
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oc in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly ass = ta.GetObject(oc, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (ass.Name.Equals(this.ModifiedAssemblyName))
                    {
                        // Records the existing assembly, so PerformModification skips the copy and
                        // ModifiedAssembly holds this ID.
                        this.ModifiedAssembly = oc;
                        this.ModifiedAssemblyName = ass.Name;
                        IsAvailable = true;
                        break;
                    }
                }
                ta.Commit();
            }
            return IsAvailable;
        }
    }
}
