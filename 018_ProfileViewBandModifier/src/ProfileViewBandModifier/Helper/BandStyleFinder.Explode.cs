using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace ProfileViewBandModifier.Helper
{
    public partial class BandStyleFinder
    {
        /// <summary>
        /// Refreshes the profile view, so it is drawn with its bands' current styles: the band items are written back
        /// (during the search no band has been found on the bottom yet, so the bottom bands).
        /// </summary>
        private void UpdatePV()
        {
            FindActualVisibiltyofBandStyle();
        }

        /// <summary>
        /// Explodes the profile view (the drawing is not changed) and tells whether a face drawn in the given colour, a
        /// band border, holds the picked label group.
        /// </summary>
        private bool ExplodeAndFindIsInsidetheBorder(Color borderColor)
        {
            bool isFound = false;
            The.Document.Use(doc => doc.TransactionManager.TopTransaction.Use(ta =>
            {
                ProfileView pv = (ProfileView)ta.GetObject(PVId, OpenMode.ForRead);
                DBObjectCollection parts = new DBObjectCollection();
                pv.Explode(parts);
                foreach (DBObject part in parts)
                {
                    if (!isFound && part is Face face && face.Color.Equals(borderColor))
                    {
                        isFound = IsInsidetheBorder(face, ta);
                    }

                    part.Dispose();
                }
            }));
            return isFound;
        }
    }
}
