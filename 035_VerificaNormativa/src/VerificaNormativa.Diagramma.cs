/*
 * Provides two helpers: an interactive prompt that picks a Civil 3D profile through the m_Editor
 * field, and a reader that looks up a radius value in the design criteria XML file of the
 * m_Alignment field.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Globalization;
using System.Xml;

namespace VerificaNormativa
{
    public partial class VerificaNormativa : IExtensionApplication
    {
        /// <summary>
        /// Returns null when nothing is picked, because a cancelled prompt leaves ObjectId null,
        /// and also when a SystemException is caught.
        /// </summary>
        public Profile selDiagramma(string tipo)
        {
            Profile profile = null;
            try
            {
                var peo = new PromptEntityOptions("\n" + tipo + ": ");
                peo.SetRejectMessage("\nLa selezione deve essere un profilo:\n");
                // Passing false requires the exact Profile class, so derived entity types are
                // rejected.
                peo.AddAllowedClass(typeof(Profile), false);
                PromptEntityResult per = m_Editor.GetEntity(peo);

                if (!per.ObjectId.IsNull)
                {
                    // The profile is opened inside a transaction that is disposed on exit, so the
                    // callers open the returned profile again by its id in their own transaction.
                    using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        ObjectId AlignmentID = per.ObjectId;
                        profile = tr.GetObject(AlignmentID, OpenMode.ForRead) as Profile;
                    }
                }
            }
            catch (SystemException ex)
            {
                m_Editor.WriteMessage("Errore lettura profilo: " + ex.Message + Convert.ToChar(10));
            }
            return profile;
        }

        /// <summary>
        /// Returns 0 when no RMaxTable has a name attribute equal to the category text, when the
        /// matching table has no children, or when any exception is swallowed, such as a missing
        /// file or attribute.
        /// </summary>
        public double leggeXMLRMax(object categoria)
        {
            double speedProgettista = 0;
            try
            {
                XmlDocument docxml = new XmlDocument();
                docxml.Load(m_Alignment.CriteriaFileName);

                var maxRTableList = docxml.GetElementsByTagName("RMaxTable");

                for (int i = 0; i <= maxRTableList.Count - 1; i++)
                {
                    if (string.Equals(maxRTableList[i].Attributes["name"].InnerText, Convert.ToString(categoria)))
                    {
                        if (maxRTableList[i].HasChildNodes)
                            speedProgettista =
                                Convert.ToDouble(maxRTableList[i].ChildNodes[0].Attributes["radius"].InnerText, CultureInfo.InvariantCulture);
                        // Only the first matching table is used, even when it has no children.
                        break;
                    }

                }
            }
            catch (System.Exception)
            {

            }

            return speedProgettista;
        }

        /// <summary>
        /// Plain X/Y coordinate pair; as a struct it is copied on assignment.
        /// </summary>
        private struct SimplePoint
        {
            public double X;
            public double Y;
        }
    }
}
