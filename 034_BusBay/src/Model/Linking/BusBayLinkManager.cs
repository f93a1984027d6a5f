/*
 * Sets up the bus bay link manager, passing the document, the logger and the link name
 * "BusbayLink" to the LinkManager base.
 */
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using BusBay.Model.Common;
using NLog;


namespace BusBay.Model.Linking
{
    public partial class BusBayLinkManager : LinkManager
    {
        public BusBayLinkManager(Document document, ILogger logger) : base(document, "BusbayLink", logger)
        {
        }
    }
}
