/*
 * Keeps a stored annotation scale in step with the drawing's CANNOSCALEVALUE. Whenever a command
 * ends with that scale changed, it queues ALLATTRIBUTECHANGE in the active document. The
 * constructor records the current scale and hooks CommandEnded on each document open at that time.
 * It also hooks DocumentCreated, so documents opened later get the same handler. The handler is
 * static, so every instance subscribes and unsubscribes the same delegate.
 * UnsubscribeForApplication only reaches the documents open when it is called.
 */
using Autodesk.AutoCAD.ApplicationServices;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// DocEvent_CommandEnded_Handler compares the stored scale with CANNOSCALEVALUE after every
    /// command except ALLATTRIBUTECHANGE. On a difference it stores the new value first, so the
    /// next command end sees them equal. It then queues ALLATTRIBUTECHANGE, ending in a newline to
    /// run it, without activating the document or echoing the command.
    /// </summary>
    public class DocEvents1
    {
        // CommandEnded-Event-Handler, um Module nach Werte-Änderung zu vergrößern
        public static void DocEvent_CommandEnded_Handler(object sender, CommandEventArgs e)
        {
            // Umsetzen der Attribute wenn der BefehlMaßstab geändert wird
            if (!e.GlobalCommandName.ToUpper().Equals("ALLATTRIBUTECHANGE"))
            {
                // Wenn der Maßstab sich ändert
                if (!TELNERIO.StructureSketch.Properties.Settings.Default.CannoScale.Equals(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CANNOSCALEVALUE")))
                {
                    // Aktualisieren der Einstellungen
                    TELNERIO.StructureSketch.Properties.Settings.Default.CannoScale = (double)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CANNOSCALEVALUE");
                    // Module aktualisieren.
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("ALLATTRIBUTECHANGE" + "\n", false, false, false);
                }
            }
        }
        public DocEvents1()
        {
            // Seeding the setting here means the first command after loading triggers a refresh
            // only if the scale really differs from its value at construction.
            TELNERIO.StructureSketch.Properties.Settings.Default.CannoScale = (double)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CANNOSCALEVALUE");
            SubscribeForApplication();

            // Documents opened after construction are hooked here; those already open were hooked
            // by SubscribeForApplication just above.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += DocumentManager_DocumentCreated;
        }
        public void SubscribeForApplication()
        {
            System.Collections.IEnumerator docEnum = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetEnumerator();
            while (docEnum.MoveNext())
            {
                SubscribeToDoc(docEnum.Current as Document);
            }
        }
        public void UnsubscribeForApplication()
        {
            System.Collections.IEnumerator docEnum = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetEnumerator();
            while (docEnum.MoveNext())
            {
                UnsubscribeFromDoc(docEnum.Current as Document);
            }
        }
        public static void SubscribeToDoc(Document doc)
        {

            // Subscribing one document twice runs the handler twice per command, but the second
            // run finds the scale already stored and queues nothing more.
            doc.CommandEnded += DocEvent_CommandEnded_Handler;
        }
        public static void UnsubscribeFromDoc(Document doc)
        {

            doc.CommandEnded -= DocEvent_CommandEnded_Handler;
        }
        private void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {

            SubscribeToDoc(e.Document);
        }
    }
}
