/*
 * Finds or creates a Civil 3D assembly that copies a given original assembly and is resized for
 * one width and wall thickness. The constructor builds a name suffix from the two values in
 * millimetres, appends it to the original name, and at once runs PerformModification. That method
 * first searches the drawing for an assembly that already has the derived name and reuses it. It
 * copies the original only when none is found, so repeated calls with the same values share one
 * assembly. Afterwards, ModifiedAssembly holds the id of the assembly found or created. The copy
 * keeps only the first subassembly of the first group and sets its DN and WS parameters.
 */
using AutoCAD.Extensions.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace ModifyPressurePipeNetwork.Solid
{
    public partial class AssemblyModifer
    {
        public ObjectId OriginalAssembly { get; set; }
        public ObjectId ModifiedAssembly { get; set; }
        public string OriginalAssemblyName { get; set; }
        public string OriginalSubAssemblyName { get; set; }
        public string ModifiedAssemblyName { get; set; }
        public string ModifiedSubAssemblyName { get; set; }
        /// <summary>
        /// Width and thickness are metres scaled by 1000 and written with two decimals in the
        /// invariant culture. For example, 0.2 and 0.015 give "_200.00_15.00", whatever the decimal
        /// separator of the machine's locale.
        /// </summary>
        public string sufix { get; set; }
        private double Width { get; set; }
        private double Wallthickness { get; set; }
        public AssemblyModifer(double width, double thickness, string originalAssemblyName, ObjectId assemblyId)
        {
            OriginalAssembly = assemblyId;
            Width = width;
            Wallthickness = thickness;
            OriginalAssemblyName = originalAssemblyName;
            sufix = "_" + (Width * 1000.0).ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "_" + (Wallthickness * 1000.0).ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            ModifiedAssemblyName = originalAssemblyName + sufix;
            PerformModification();
        }

        public void PerformModification()
        {
            // The id is reset to null first, so a failed search followed by a failed copy leaves
            // no id from an earlier run.
            ModifiedAssembly = new ObjectId();
            if (!IsAssemblyAvailable())
            {
                CopyOriginalAssembly();
            }
        }
        /// <summary>
        /// Only the keys "DN" and "WS" are changed. DN is the width in millimetres with a floor of
        /// 50, so a width of 0.03 gives 30, which is raised to 50. WS is the wall thickness in
        /// millimetres with a floor of 10. An exception while setting one parameter is caught so
        /// that the rest of the loop still runs.
        /// </summary>
        public void ChangeSubAssemblyParameters(Subassembly subassembly2)
        {
            foreach (var item in subassembly2.ParamsDouble)
            {
                try
                {
                    if (item.Key == "DN")
                    {
                        double paravalue = Width * 1000.0;
                        if (paravalue < 50) { paravalue = 50; }
                        item.Value = paravalue;

                    }
                    if (item.Key == "WS")
                    {
                        double paravalue = Wallthickness * 1000.0;
                        if (paravalue < 10) { paravalue = 10; }
                        item.Value = paravalue;
                    }
                }
                catch { }
            }
        }

        private void CopyOriginalAssembly()
        {
            
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                doc.LockAndExecute((ta) =>
                {
                    
                    // Both values start at -1E+32 and are passed by reference to GetMaxPoint. The
                    // first value is then moved 20 units and used as the X coordinate of the new
                    // assembly's insertion point.
                    double Ordennet = -1E+32;
                    double Absisnet = -1E+32;
                    GetMaxPoint(ref Ordennet, ref Absisnet);
                    Ordennet += 20;
                    Assembly originalAssembly = ta.GetObject(OriginalAssembly, OpenMode.ForRead) as Assembly;

                    // The new assembly takes its type, style and code set style from the original.
                    // Its name is the original name plus the suffix.
                    ModifiedAssembly = CivilApplication.ActiveDocument.AssemblyCollection.Add(ModifiedAssemblyName, originalAssembly.Type, new Autodesk.AutoCAD.Geometry.Point3d(Ordennet, Absisnet, 0), originalAssembly.StyleId, originalAssembly.CodeSetStyleId);
                    Assembly modifiedAssembly = ta.GetObject(ModifiedAssembly, OpenMode.ForWrite) as Assembly;

                    modifiedAssembly.Description = originalAssembly.Description;

                    foreach (AssemblyGroup groupId in originalAssembly.Groups)
                    {
                        foreach (ObjectId subAssemblyId in groupId.GetSubassemblyIds())
                        {
                            // Each name overwrites the stored one. Because of the two breaks
                            // below, only the first subassembly of the first group is ever copied
                            // and recorded.
                            Subassembly subassembly1 = ta.GetObject(subAssemblyId, OpenMode.ForRead) as Subassembly;
                            OriginalSubAssemblyName = subassembly1.Name;
                            AssemblyGroup group2 = modifiedAssembly.CopySubassembly(subassembly1.ObjectId);
                            group2.Name = groupId.Name;
                            // The copied subassembly is taken as the first id in the group
                            // returned by CopySubassembly, and is renamed with the same suffix as
                            // the assembly.
                            Subassembly subassembly2 = group2.GetSubassemblyIds()[0].GetObject(OpenMode.ForWrite) as Subassembly;

                            subassembly2.Name = subassembly1.Name + sufix;
                            ModifiedSubAssemblyName = subassembly2.Name;

                            ChangeSubAssemblyParameters(subassembly2);
                            break;
                        }
                        break;
                    }
                });
            }
        }
        /// <summary>
        /// The comparison is an exact, case-sensitive string match, and the first matching assembly
        /// wins. On a match, the id is stored in ModifiedAssembly, so the caller can use it without
        /// making a copy.
        /// </summary>
        private bool IsAssemblyAvailable()
        {
            bool IsAvailable = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            doc.LockAndExecute((ta) =>
            {
                foreach (ObjectId assemblyId in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    var assembly = ta.GetObject(assemblyId, OpenMode.ForRead) as Assembly;

                    if (assembly.Name.Equals(ModifiedAssemblyName))
                    {
                        ModifiedAssembly = assemblyId;
                        ModifiedAssemblyName = assembly.Name;
                        IsAvailable = true;
                        break;
                    }
                }
            });

            return IsAvailable;
        }
    }
}
