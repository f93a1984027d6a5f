/*
 * Watches open drawings for finished commands. When the annotation scale (CANNOSCALEVALUE) differs
 * from the value last saved in the settings, it saves the new scale and queues the
 * ALLATTRIBUTECHANGE command in the active document. Building a DocEvents1 records the current
 * scale and hooks the CommandEnded event of each document already open. It also hooks
 * DocumentCreated, so drawings opened later are hooked as well. UnsubscribeForApplication detaches
 * the handler only from the documents open at the time it is called.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using TELNERIO.Wedge.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELNERIO.Wedge
{
    public class DocEvents1
    {
        public static void DocEvent_CommandEnded_Handler(object sender, CommandEventArgs e)
        {
            // Commands named ALLATTRIBUTECHANGE are ignored in any letter case, so the command
            // this handler queues does not run the check when it ends.
            if (!e.GlobalCommandName.ToUpper().Equals("ALLATTRIBUTECHANGE"))
            {
                double scale = (double)Application.GetSystemVariable("CANNOSCALEVALUE");
                if (!Settings.Default.CannoScale.Equals(scale))
                {
                    Settings.Default.CannoScale = (double)Application.GetSystemVariable("CANNOSCALEVALUE");
                    // The trailing newline submits the command, and it runs in MdiActiveDocument
                    // rather than in the document passed as sender.
                    Application.DocumentManager.MdiActiveDocument.SendStringToExecute("ALLATTRIBUTECHANGE\n", false, false, false);
                }
            }
        }

        public DocEvents1()
        {
            Settings.Default.CannoScale = (double)Application.GetSystemVariable("CANNOSCALEVALUE");
            SubscribeForApplication();
            Application.DocumentManager.DocumentCreated += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(this.DocumentManager_DocumentCreated);
        }

        public void SubscribeForApplication()
        {
            System.Collections.IEnumerator enumerator = Application.DocumentManager.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SubscribeToDoc(enumerator.Current as Document);
            }
        }

        public void UnsubscribeForApplication()
        {
            System.Collections.IEnumerator enumerator = Application.DocumentManager.GetEnumerator();

            while (enumerator.MoveNext())
            {
                UnsubscribeFromDoc(enumerator.Current as Document);
            }
        }

        public static void SubscribeToDoc(Document doc)
        {
            doc.CommandEnded += new CommandEventHandler(DocEvent_CommandEnded_Handler);
        }

        public static void UnsubscribeFromDoc(Document doc)
        {
            // Removal works with a freshly built delegate because delegates for the same static
            // method compare equal.
            doc.CommandEnded -= new CommandEventHandler(DocEvent_CommandEnded_Handler);
        }

        /// <summary>
        /// DocumentManager Open Event Handler
        /// </summary>
        private void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            SubscribeToDoc(e.Document);
        }
    }
}
