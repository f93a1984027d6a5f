/*
 * Holds only a settable AutoCAD ObjectId named TableID, with no other state or behavior.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using System.Windows.Forms;

namespace TableExport
{
    public class TestTable
    {
        
        public Autodesk.AutoCAD.DatabaseServices.ObjectId TableID { get; set; }


    }
}
